using System.Linq;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.WPF.Shared.ViewModel;

namespace Evvevo.POS.Payments.IntegratedPayment.WPF.ViewModel
{
    /// <summary>
    /// The amount to send to the QR, terminal or payment link: what is still owed (the wrapper's
    /// PaidAmount, as the payment screen sets it), which the cashier may lower for a part payment.
    /// </summary>
    public class IntegratedPaymentConfigurationViewModel : ViewModelBase<Core.Extension.PaymentBase>
    {
        private string uiEnterAmount;

        public IntegratedPaymentConfigurationViewModel(Model.IntegratedPayment model) : base(model)
        {
            UITotal = DoubleHelper.RoundedStringWithCurrency(model.PaymentWrapper.Amount);
            AlreadyPaid = DoubleHelper.RoundedStringWithCurrency(model.PaymentWrapper.AlreadyPaid);
            uiEnterAmount = DoubleHelper.RoundedString(model.PaymentWrapper.PaidAmount);
            model.IsValidParameters = model.PaymentWrapper.PaidAmount > 0;
        }

        public string UITotal { get; set; }

        public string AlreadyPaid { get; set; }

        /// <summary>
        /// A positive amount up to what is still owed becomes the amount paid; anything else
        /// leaves the payment invalid.
        /// </summary>
        public string UIEnterAmount
        {
            get
            {
                return uiEnterAmount;
            }
            set
            {
                uiEnterAmount = value;
                var payment = (Model.IntegratedPayment)Model;
                double owed = DoubleHelper.RoundedDouble(payment.PaymentWrapper.Amount - payment.PaymentWrapper.AlreadyPaid);
                double amount = DoubleHelper.ConvertDouble(value);
                payment.IsValidParameters = !string.IsNullOrEmpty(value) && !value.Contains("-") && value.Count(x => x == '.') <= 1 && amount > 0 && amount <= owed;
                if (payment.IsValidParameters)
                {
                    payment.PaymentWrapper.PaidAmount = amount;
                }
                OnPropertyChanged("UIEnterAmount");
            }
        }
    }
}
