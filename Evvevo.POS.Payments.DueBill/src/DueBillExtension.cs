/*
 * Registers due bills as a payment type, exposing fixed metadata and creating a new DueBillPayment
 * for each payment wrapper passed in.
 */
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Payments.DueBill.Model;
using System;
using RES = Evvevo.POS.Core.Properties.Resources;

namespace Evvevo.POS.Payments.DueBill
{
    public class DueBillExtension : PaymentExtensionBase
    {
        public override string CategoryName => "Payments";

        /// <summary>
        /// Shares its identifier with DueBillPayment.
        /// </summary>
        public override Guid UID => DueBillPayment.DueBillExtensionUID;

        public override string Name => RES.PaymentsExtension_Due_Bill;

        public override string UniqueName => "Due Bill";

        public override string Author => "Evvevo";

        public override string Description => string.Empty;

        public override object DataProvider
        {
            get
            {
                return null;
            }
        }

        public override PaymentBase BuildNew(PaymentWrapper payment)
        {
            // Each call gets a fresh 32-hex-digit identifier with no hyphens ("N" format) and the
            // localized display name rather than UniqueName.
            return new DueBillPayment(payment, Guid.NewGuid().ToString("N", System.Globalization.CultureInfo.InvariantCulture), Name);
        }
    }
}
