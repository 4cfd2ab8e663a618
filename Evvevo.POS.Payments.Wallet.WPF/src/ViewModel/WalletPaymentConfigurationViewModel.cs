/*
 * Backs the wallet tender screen: the view model reads the rounding and keypad settings,
 * optionally preloads the payable amount for express tenders, and recomputes the change or
 * remaining balance whenever the typed amount changes. Typed text passes UIEnterAmount's checks,
 * goes into PaymentWrapper.PaidAmount, and then goes to BalanceCalculation. That method writes the
 * balance back to PaymentWrapper and sets the display text and the BalanceVerifier flag. The
 * WalletPayment IsValidParameters flag is changed by both the setter and the balance step, so the
 * order of those calls decides its final value.
 */
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.Payments.Wallet.Model;
using Evvevo.POS.WPF.Shared.ViewModel;
using System;
using System.Linq;

namespace Evvevo.POS.Payments.Wallet.WPF.ViewModel
{
    public class WalletPaymentConfigurationViewModel : ViewModelBase<PaymentBase>
    {
        private bool isExpressTender;
        private string uiBalanceAmount;
        private int decimalPlaces;
        private string referenceNumber;
        private bool rightToLeft;
        private string uiEnterAmount = string.Empty;
        private double uiBalance = 0;
        private string uiBalanceText = Resources.Change_to_Give;
        /// <summary>
        /// True while the entered amount leaves part of the total unpaid; only BalanceCalculation
        /// sets it.
        /// </summary>
        private bool balanceVerifier = false;

        public double zeroValue { get; set; } = 0;

        public WalletPaymentConfigurationViewModel(WalletPayment model = null): base(model)
        {
            DecimalPlaces = AppSettings.WebReporter.ConfigurationFactory?.RoundOffValue ?? 0;
            RightToLeft = ConfigFileResolver.ConfigInfo.RightToLeftNumericKeyboard;
            IsExpressTender = model.IsExpressTender;
            // Preloading needs both the configuration switch and an express tender; otherwise the
            // field starts empty and the payment stays invalid until a usable amount is typed.
            if (AppSettings.WebReporter.ConfigurationFactory?.ShouldPreLoadTenderAmount == true && IsExpressTender)
            {
                uiEnterAmount = DoubleHelper.RoundedString(Model.PayableAmount);
            }
            else
            {
                uiEnterAmount = string.Empty;
                ((WalletPayment)Model).IsValidParameters = false;
            }
            UITotal = Model.PaymentWrapper.Amount;
            AlreadyPaid = Model.PaymentWrapper.AlreadyPaid;
            // Formats the still-zero balance first; the BalanceCalculation call below replaces it
            // with the figure for the preloaded or empty amount.
            UIBalanceAmount = DoubleHelper.RoundedStringWithCurrency(UIBalance);
            BalanceCalculation(DoubleHelper.ConvertDouble(uiEnterAmount));           
        }

        public double UITotal { get; set; }

        public double AlreadyPaid { get; set; }

        public string UIBalanceText
        {
            get { return uiBalanceText; }
            set
            {
                uiBalanceText = value;
                OnPropertyChanged("UIBalanceText");
            }
        }

        public int DecimalPlaces
        {
            get { return decimalPlaces; }
            set
            {
                decimalPlaces = value;
                OnPropertyChanged("DecimalPlaces");
            }
        }

        public bool RightToLeft
        {
            get { return rightToLeft; }
            set
            {
                rightToLeft = value;
                OnPropertyChanged("RightToLeft");
            }
        }

        public bool IsExpressTender
        {
            get { return isExpressTender; }
            set
            {
                isExpressTender = value;
                OnPropertyChanged("IsExpressTender");
            }
        }

        public bool BalanceVerifier
        {
            get { return balanceVerifier; }
            set
            {
                balanceVerifier = value;
                OnPropertyChanged("BalanceVerifier");
            }
        }

        public string ReferenceNumber
        {
            get { return referenceNumber; }
            set
            {
                referenceNumber = value;
                Model.PaymentWrapper.WalletReferenceNumber = value;
                OnPropertyChanged("ReferenceNumber");
            }
        }

        public string UIEnterAmount
        {
            get { return uiEnterAmount; }
            set
            {
                // Clearing the field resets the balance as if nothing was paid and marks the
                // payment invalid.
                if (string.IsNullOrEmpty(value))
                {
                    uiEnterAmount = value;
                    BalanceCalculation(0);
                    ((WalletPayment)Model).IsValidParameters = false;
                }
                else if (value == "." || DoubleHelper.ConvertDouble(value) == 0)
                {
                    uiEnterAmount = value;
                    ((WalletPayment)Model).IsValidParameters = false;
                }
                else if (!value.Contains('-') && value.Count(x => x == '.') <= 1 && value.First() != '.' && value.CheckDigits(false, 0) && EnteredAmountValidations(value))
                {
                    uiEnterAmount = value;
                    ((WalletPayment)Model).IsValidParameters = true;
                    double enterValue = DoubleHelper.ConvertDouble(value);
                    if (enterValue > 0)
                    {
                        Model.PaymentWrapper.PaidAmount = DoubleHelper.ConvertDouble(value);
                        BalanceCalculation(DoubleHelper.ConvertDouble(value));
                    }
                }
                // Raised on every branch, rejected input included, so the bound view re-reads the
                // stored value.
                OnPropertyChanged("UIEnterAmount");
            }
        }

        public double UIBalance
        {
            get
            {
                return uiBalance;
            }
            set
            {
                uiBalance = value;
                // Keeps the payment wrapper's balance in step with the displayed one.
                Model.PaymentWrapper.Balance = uiBalance;
                OnPropertyChanged("UIBalance");
            }
        }

        public string UIBalanceAmount
        {
            get
            {
                return uiBalanceAmount;
            }
            set
            {
                uiBalanceAmount = value;
                OnPropertyChanged("UIBalanceAmount");
            }
        }

        /// <summary>
        /// Express tenders ignore earlier payments. Example: Amount 100, AlreadyPaid 30, entered 50
        /// gives -20 for a normal tender, so the text reads still remaining, BalanceVerifier is
        /// true and 20 is shown.
        /// </summary>
        private void BalanceCalculation(double enterValue)
        {
            double balance = 0;
            if (IsExpressTender)
            {
                balance = enterValue - Model.PaymentWrapper.Amount;
            }
            else
            {
                balance = enterValue + Model.PaymentWrapper.AlreadyPaid - Model.PaymentWrapper.Amount;
            }
            if (balance >= 0)
            {
                UIBalanceText = Resources.Change_to_Give;
                BalanceVerifier = false;
            }
            else
            {
                if (base.Model.IsExpressTender == true)
                {
                    ((WalletPayment)Model).IsValidParameters = false;
                }
                UIBalanceText = Resources.PaymentsExtension_Still_Remaining;
                BalanceVerifier = true;
            }
            UIBalance = DoubleHelper.RoundedDouble(balance);
            // Shows only the magnitude; UIBalanceText carries whether it is change or a shortfall.
            UIBalanceAmount = DoubleHelper.RoundedStringWithCurrency(Math.Abs(UIBalance));
        }

        private bool EnteredAmountValidations(string uiEnteredAmount)
        {
            double enteredAmount = DoubleHelper.ConvertDouble(uiEnteredAmount);
            // Without excess allowed, the amount may not pass what is left: with total 100 and 30
            // already paid, 70 passes and 80 is rejected.
            if (!Model.AllowExcessAmount && enteredAmount > (UITotal-AlreadyPaid))
            {
                return false;
            }
            return true;
        }
    }
}
