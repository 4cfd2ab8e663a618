/*
 * Exposes credit sale as a payment extension in the "Payments" category, giving fixed identity
 * strings and a UID taken from CreditSalePayment. BuildNew turns each PaymentWrapper into a new
 * CreditSalePayment with a fresh identifier.
 */
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Payments.CreditSale.Model;
using System;

namespace Evvevo.POS.Payments.CreditSale
{
    public class CreditSaleExtension : PaymentExtensionBase
    {
        public override string CategoryName
        {
            get { return "Payments"; }
        }

        public override Guid UID
        {
            get { return CreditSalePayment.CreditSaleExtensionUID; }
        }

        public override string Name
        {
            get { return Evvevo.POS.Core.Properties.Resources.PaymentsExtension_Credit_Sale; }
        }

        public override string UniqueName
        {
            // Unlike Name, which is read from resources, this is a fixed literal.
            get { return "Credit Sale"; }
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

        public override Evvevo.POS.Core.Extension.PaymentBase BuildNew(Evvevo.POS.Core.Domain.Models.PaymentWrapper payment)
        {
            // Each call makes a new Guid formatted with "N", giving 32 hex digits without hyphens,
            // so no two built payments share an id; this extension's Name is passed along too.
            return new CreditSalePayment(payment, System.Guid.NewGuid().ToString("N", global::System.Globalization.CultureInfo.InvariantCulture), this.Name);
        }
    }
}
