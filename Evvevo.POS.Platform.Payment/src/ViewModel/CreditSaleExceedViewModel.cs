/*
 * Builds the figures for a warning shown when a credit sale pushes a customer past their credit
 * limit. Everything is computed once in the constructor from the PaymentLibViewModel's cart
 * customer and sale amount. The results are stored as strings formatted through DoubleHelper in
 * notifying properties. Nothing recomputes them afterwards, so a different amount or customer
 * needs a new instance.
 */
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.WPF.Shared.ViewModel;
using System.Windows;

namespace Evvevo.POS.Platform.Payment.ViewModel
{
    public class CreditSaleExceedViewModel : OkCancelViewModel<PaymentLibViewModel>
    {
        private string outstandingReceivables;
        private string currentCreditSaleAmount;
        private string totalOutstandingReceivables;
        private Visibility isPaymentPage = Visibility.Collapsed;

        public CreditSaleExceedViewModel(PaymentLibViewModel model)
            : base(model)
        {
            // The cart customer must be a Customer; with any other type the as-cast yields null
            // and the first read of customer below throws.
            var customer = model.CartSegment.Customer as Customer;
            OutstandingReceivables = DoubleHelper.RoundedStringWithCurrency(customer.Outstanding);
            CurrentCreditSaleAmount = DoubleHelper.RoundedStringWithCurrency(model.Amount);
            // Example: Outstanding 800 and Amount 300 give a total of 1100.
            TotalOutstandingReceivables = DoubleHelper.RoundedStringWithCurrency(customer.Outstanding + model.Amount);
            // Prefixed with a minus sign, matching its role in the next line, where the limit is
            // subtracted from the total.
            CustomerCreditLimit = "-" + DoubleHelper.RoundedStringWithCurrency(customer.CreditLimit);
            // Total minus limit: with the numbers above and a limit of 1000 this is 100. Nothing
            // here checks that the limit was really passed, so a total within the limit yields
            // zero or a negative figure.
            ExceededAmount = DoubleHelper.RoundedStringWithCurrency(customer.Outstanding + model.Amount - customer.CreditLimit);
            // Both messages append the already formatted ExceededAmount, so ExceededAmount must be
            // assigned before these two lines.
            ExceededAmountWarningMsg = Resources.Credit_Exceed_Warning + " " + ExceededAmount;
            ExceededAmountErrorMsg = Resources.Credit_Exceed_Error_Msg + " " + ExceededAmount;
            // Turns the model's boolean IsPaymentPage into a Visibility; until this runs the field
            // holds Collapsed.
            IsPaymentPage = model.IsPaymentPage ? Visibility.Visible : Visibility.Collapsed;
        }

        public string OutstandingReceivables
        {
            get => outstandingReceivables; set
            {
                outstandingReceivables = value; OnPropertyChanged(nameof(OutstandingReceivables));
            }
        }
        public string CurrentCreditSaleAmount
        {
            get => currentCreditSaleAmount; set
            {
                currentCreditSaleAmount = value; OnPropertyChanged(nameof(CurrentCreditSaleAmount));
            }
        }
        public string TotalOutstandingReceivables
        {
            get => totalOutstandingReceivables; set
            {
                totalOutstandingReceivables = value; OnPropertyChanged(nameof(TotalOutstandingReceivables));
            }
        }

        private string customerCreditLimit;
        public string CustomerCreditLimit
        {
            get => customerCreditLimit; set
            {
                customerCreditLimit = value; OnPropertyChanged(nameof(CustomerCreditLimit));
            }
        }
        private string exceededAmount;
        public string ExceededAmount
        {
            get => exceededAmount; set
            {
                exceededAmount = value; OnPropertyChanged(nameof(ExceededAmount));
            }
        }

        private string exceededAmountWarningMsg;
        public string ExceededAmountWarningMsg
        {
            get => exceededAmountWarningMsg; set
            {
                exceededAmountWarningMsg = value; OnPropertyChanged(nameof(ExceededAmountWarningMsg));
            }
        }
        private string exceededAmountErrorMsg;
        public string ExceededAmountErrorMsg
        {
            get => exceededAmountErrorMsg; set
            {
                exceededAmountErrorMsg = value; OnPropertyChanged(nameof(ExceededAmountErrorMsg));
            }
        }

        public Visibility IsPaymentPage
        {
            get => isPaymentPage; set
            {
                isPaymentPage = value;
                OnPropertyChanged(nameof(IsPaymentPage));
            }
        }
    }
}
