using System;
using System.Globalization;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Extension;

namespace Evvevo.POS.Payments.IntegratedPayment
{
    /// <summary>
    /// Registers the integrated payment (QR, gateway terminal and payment link of add-on 933)
    /// under the payments category. PaymentHelper makes its tender from the active payment type of
    /// add-on 933 and the payment screen compares the tender's Name and UniqueName with
    /// "IntegratedPayment".
    /// </summary>
    public class IntegratedPaymentExtension : PaymentExtensionBase
    {
        public override string CategoryName => "Payments";
        public override Guid UID => Model.IntegratedPayment.IntegratedPaymentExtensionUID;
        public override string Name => "IntegratedPayment";
        public override string UniqueName => "IntegratedPayment";
        public override string Author => "Evvevo";
        public override string Description => string.Empty;
        public override Object DataProvider => null;

        public override PaymentBase BuildNew(PaymentWrapper payment)
        {
            return new Model.IntegratedPayment(payment,
                       Guid.NewGuid().ToString("N", CultureInfo.InvariantCulture),
                       Name);
        }
    }
}
