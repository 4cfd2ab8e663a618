using System;
using System.Globalization;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Payments.Cash.Model;

namespace Evvevo.POS.Payments.Cash
{
    /// <summary>
    /// Cash tender extension; the base of CashPaymentWPF. It has no part of its own, so it is
    /// built with the cash payment model.
    /// </summary>
    public class CashExtension : PaymentExtensionBase
    {
        public override string CategoryName
        {
            get { return "Payments"; }
        }

        public override Guid UID
        {
            get { return CashPayment.CashExtensionUID; }
        }

        public override string Name
        {
            get { return Evvevo.POS.Core.Properties.Resources.PaymentsExtension_Cash; }
        }

        public override string UniqueName
        {
            get { return "Cash"; }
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

        public override PaymentBase BuildNew(PaymentWrapper payment)
        {
            return new CashPayment(payment, Guid.NewGuid().ToString("N", CultureInfo.InvariantCulture), Name);
        }
    }
}
