/*
 * Describes an RRN payment extension in the Payments category, sharing its UID with RRNPayment,
 * and creates a new RRNPayment around each supplied payment wrapper.
 */
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Payments.RRN.Model;
using System;
using System.Globalization;

namespace Evvevo.POS.Payments.RRN
{
    public class RRNExtension : PaymentExtensionBase
    {
        public override string CategoryName => "Payments";
        public override Guid UID => RRNPayment.RRNExtensionUID;
        public override string Name => "RRN";
        public override string UniqueName => "RRN";
        public override string Author => "Evvevo";
        public override string Description => string.Empty;
        public override object DataProvider => null;

        public override PaymentBase BuildNew(PaymentWrapper paymentWrapper)
        {
            // Each call gets a fresh GUID in "N" format, 32 hex digits with no hyphens, and the
            // extension's Name, "RRN".
            return new RRNPayment(paymentWrapper,
          Guid.NewGuid().ToString("N", CultureInfo.InvariantCulture), Name);
        }
    }
}
