/*
 * Drives the credit-sale tender screen, checking the amount a cashier types against what is still
 * owed on the sale. The constructor reads the rounding and keyboard settings, copies the
 * express-tender and payment-page flags from the model, formats the total and already-paid
 * amounts, and may pre-fill the entered amount. Each change to UIEnterAmount checks the text and
 * sets IsValidParameters on the model, then calls BalanceCalculation. BalanceCalculation derives
 * the signed balance, its label and the shown amount, and writes the balance back to the model's
 * PaymentWrapper through UIBalance.
 */
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.Payments.CreditSale.Model;
using Evvevo.POS.WPF.Shared.ViewModel;
using System;
using System.Linq;
using System.Windows;

namespace Evvevo.POS.Payments.CreditSale.WPF.ViewModel
{
    public class CreditSalePaymentConfigurationViewModel : ViewModelBase<PaymentBase>
    {
        private string uiEnterAmount = "0.00";
        private string uiAmountToBePaid = "0.00";
        private double uiBalance = 0.0;
        private string uiBalanceText = Resources.Change_to_Give;
        private bool isPaymentPage;
        private bool isExpressTender;
        private bool balanceVerifier;
        private string uiBalanceAmount;
        private bool isEnteredAmountExceeded = false;
        private Visibility showExcessAmountWarning = Visibility.Collapsed;
        private Visibility stillRemainingVisibility = Visibility.Collapsed;
        private int decimalPlaces;
        private bool rightToLeft;

        public CreditSalePaymentConfigurationViewModel(CreditSalePayment model = null) : base(model)
        {
            // Falls back to zero decimal places when no configuration factory is present.
            DecimalPlaces = AppSettings.WebReporter.ConfigurationFactory?.RoundOffValue ?? 0;

            RightToLeft = ConfigFileResolver.ConfigInfo.RightToLeftNumericKeyboard;

            // The model must not be null, because its flags are read directly here.
            // IsExpressTender has to be set before UIEnterAmount below, since the setter's balance
            // calculation branches on it.
            IsExpressTender = model.IsExpressTender;

            IsPaymentPage = model.IsPaymentPage;

            UITotal = DoubleHelper.RoundedStringWithCurrency(Model.PaymentWrapper.Amount);

            AlreadyPaid = DoubleHelper.RoundedStringWithCurrency(Model.PaymentWrapper.AlreadyPaid);

            // The still-remaining area starts hidden unless multiple tenders of the same kind are
            // allowed. Any later valid entry also makes it visible.
            StillRemainingVisibility = AppSettings.WebReporter.AppType.AllowMultipleSameTenders ? Visibility.Visible : Visibility.Collapsed;

            if (AppSettings.WebReporter.AppType.IsCustomPaymentGroup || IsExpressTender)
            {
                // For custom payment groups or express tender, the remaining amount is pre-filled.
                // Assigning it goes through the setter, so checks and balance run at once; for
                // example, 50 total with 20 paid pre-fills 30.
                UIEnterAmount = (Model.PaymentWrapper.Amount - Model.PaymentWrapper.AlreadyPaid).ToString();
            }
            else
            {
                UIEnterAmount = string.Empty;
            }

            // This formatted value is replaced by the BalanceCalculation call that follows.
            UIBalanceAmount = DoubleHelper.RoundedStringWithCurrency(UIBalance);

            BalanceCalculation(DoubleHelper.ConvertDouble(uiEnterAmount));
        }

        public string UITotal { get; set; }
        public string AlreadyPaid { get; set; }

        public int DecimalPlaces
        {
            get { return decimalPlaces; }
            set { decimalPlaces = value; OnPropertyChanged(); }
        }

        public bool RightToLeft
        {
            get { return rightToLeft; }
            set { rightToLeft = value; OnPropertyChanged(); }
        }

        public string UIBalanceText
        {
            get { return uiBalanceText; }
            set { uiBalanceText = value; OnPropertyChanged(nameof(UIBalanceText)); }
        }

        public string UIBalanceAmount
        {
            get { return uiBalanceAmount; }
            set { uiBalanceAmount = value; OnPropertyChanged(); }
        }

        public bool IsExpressTender
        {
            get { return isExpressTender; }
            set { isExpressTender = value; OnPropertyChanged(); }
        }

        public bool BalanceVerifier
        {
            get { return balanceVerifier; }
            set { balanceVerifier = value; OnPropertyChanged(); }
        }

        public bool IsPaymentPage
        {
            get { return isPaymentPage; }
            set { isPaymentPage = value; OnPropertyChanged(); }
        }

        public Visibility ShowExcessAmountWarning
        {
            get { return showExcessAmountWarning; }
            set { showExcessAmountWarning = value; OnPropertyChanged(); }
        }

        public Visibility StillRemainingVisibility
        {
            get { return stillRemainingVisibility; }
            set { stillRemainingVisibility = value; OnPropertyChanged(); }
        }


        public bool IsEnteredAmountExceeded
        {
            get { return isEnteredAmountExceeded; }
            set { isEnteredAmountExceeded = value; OnPropertyChanged(); }
        }

        public string UIAmountToBePaid
        {
            get { return uiAmountToBePaid; }
            set { uiAmountToBePaid = value; OnPropertyChanged(); }
        }
        public string UIEnterAmount
        {
            get { return uiEnterAmount; }
            set
            {
                // Empty text is stored and the balance is worked out as if zero were entered. The
                // payment is marked invalid.
                if (string.IsNullOrEmpty(value))
                {
                    uiEnterAmount = value;
                    BalanceCalculation(0);
                    ((CreditSalePayment)Model).IsValidParameters = false;
                }
                else if (value == "." || DoubleHelper.ConvertDouble(value) == 0)
                {
                    uiEnterAmount = value;
                    BalanceCalculation(0);
                    ((CreditSalePayment)Model).IsValidParameters = false;
                }
                else if (!value.Contains("-")
                              && value.Count(x => x == '.') <= 1
                              && value.First() != '.'
                              && StringHelper.CheckDigits(value))
                {
                    StillRemainingVisibility = Visibility.Visible;

                    uiEnterAmount = value;
                    ((CreditSalePayment)Model).IsValidParameters = true;

                    double enteredAmount = DoubleHelper.ConvertDouble(value);

                    // Compares the entry with the rounded remaining amount. Example: total 50,
                    // already paid 20, so 30 remains; typing 35 marks the payment invalid and does
                    // not update PaidAmount. The warning and the amount to be paid appear only on
                    // the payment page.
                    if (enteredAmount > DoubleHelper.RoundedDouble((Model.PaymentWrapper.Amount - Model.PaymentWrapper.AlreadyPaid)))
                    {

                        ((CreditSalePayment)Model).IsValidParameters = false;
                        if (IsPaymentPage)
                        {
                            UIAmountToBePaid = DoubleHelper.RoundedStringWithCurrency(Model.PaymentWrapper.Amount - Model.PaymentWrapper.AlreadyPaid);
                            ShowExcessAmountWarning = Visibility.Visible;
                            IsEnteredAmountExceeded = true;
                        }
                        BalanceCalculation(DoubleHelper.ConvertDouble(value));
                    }
                    else if (enteredAmount > 0)
                    {
                        ShowExcessAmountWarning = Visibility.Collapsed;
                        IsEnteredAmountExceeded = false;
                        // PaidAmount is updated only for entries within the remaining amount.
                        Model.PaymentWrapper.PaidAmount = DoubleHelper.ConvertDouble(value);
                        BalanceCalculation(DoubleHelper.ConvertDouble(value));
                    }
                }
                OnPropertyChanged();
            }
        }

        public double UIBalance
        {
            get { return uiBalance; }
            set
            {
                uiBalance = value;
                // Keeps the model's balance in step with the rounded value shown.
                Model.PaymentWrapper.Balance = uiBalance;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// The balance is negative while money is still owed. Example: total 50, already paid 20,
        /// entry 25 gives -5, the balance-to-be-paid label, and 5 shown. An entry of 35 gives 5
        /// with the change label.
        /// </summary>
        private void BalanceCalculation(double enterValue)
        {
            double balance = 0;

            if (IsExpressTender)
            {
                // Express tender ignores AlreadyPaid, so the entry alone must cover the whole
                // amount.
                balance = enterValue - Model.PaymentWrapper.Amount;
            }
            else
            {
                balance = enterValue + Model.PaymentWrapper.AlreadyPaid - Model.PaymentWrapper.Amount;
            }

            if (balance >= 0)
            {
                UIBalanceText = Resources.Extension_Change_to_Give;
                BalanceVerifier = false;
            }
            else
            {
                // A shortfall on an express tender also invalidates the payment. This check reads
                // the model's flag rather than the view model property.
                if (Model.IsExpressTender)
                {
                    ((CreditSalePayment)Model).IsValidParameters = false;
                }

                UIBalanceText = Resources.Extension_BalanceToBePaid;
                BalanceVerifier = true;
            }

            UIBalance = DoubleHelper.RoundedDouble(balance);

            // Only a shortfall is shown as an amount; change to give is shown as zero.
            var calculatedBalance = UIBalance < 0 ? UIBalance : 0;

            UIBalanceAmount = DoubleHelper.RoundedStringWithCurrency(Math.Abs(calculatedBalance));
        }
    }
}
