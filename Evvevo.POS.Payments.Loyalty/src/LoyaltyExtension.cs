/*
 * Registers loyalty as a payment extension in the Payments category, with fixed identity strings
 * and a LoyaltyPayment built for each payment wrapper it receives.
 */
using System;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Payments.Loyalty.Model;
using Evvevo.POS.Core.Properties;
using System.Globalization;

namespace Evvevo.POS.Payments.Loyalty
{
    public class LoyaltyExtension : PaymentExtensionBase
    {
        public override string CategoryName
        {
            get { return "Payments"; }
        }

        public override Guid UID
        {
            get
            {
                // Reuses the identifier defined on LoyaltyPayment instead of keeping a separate
                // one here.
                return LoyaltyPayment.LoyaltyExtensionUID;
            }
        }

        public override string Name
        {
            get { return Resources.PaymentExtension_Loyalty; }
        }

        public override string UniqueName
        {
            get { return "Loyalty"; }
        }

        public override string Author
        {
            get { return "Evvevo"; }
        }

        public override string Description
        {
            get { return string.Empty; }
        }

        public override object DataProvider
        {
            get { return null; }
        }

        public override POS.Core.Extension.PaymentBase BuildNew(POS.Core.Domain.Models.PaymentWrapper payment)
        {
            // Each call makes a new GUID, written in N format as 32 hex digits without hyphens;
            // the localized Name is passed along.
            return new LoyaltyPayment(payment, Guid.NewGuid().ToString("N", CultureInfo.InvariantCulture), Name);
        }
    }
}
