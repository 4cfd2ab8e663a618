/*
 * Backs the amount entry for a third-party finance tender. Text typed into UIEnterAmount is
 * filtered, stored as the wrapper's PaidAmount and compared with its Amount to give a signed
 * balance, label and BalanceVerifier flag. IsValidParameters on the model is the shared gate: the
 * constructor, the setter and BalanceCalculation switch it on or off.
 */
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.WPF.Shared;
using Evvevo.POS.WPF.Shared.ViewModel;
using System.Linq;
using Evvevo.POS.Payments.ThirdPartyFinance.Model;

namespace Evvevo.POS.Payments.ThirdPartyFinance.WPF.ViewModel
{
    public class ThirdPartyFinancePaymentConfigurationViewModel : ViewModelBase<PaymentBase>
    {
        private bool isExpressTender;
        private int decimalPlaces;
        private string uiEnterAmount = string.Empty;
        private double uiBalance = 0;
        private string uiBalanceText = Core.Properties.Resources.Change_to_Give;
        private bool balanceVerifier = false;

        public double zeroValue { get; set; } = 0;

        public ThirdPartyFinancePaymentConfigurationViewModel(ThirdPartyFinancePayment model = null)
           : base(model)
        {
            // DecimalPlaces falls back to 0 when ConfigurationFactory is null.
            DecimalPlaces = AppSettings.WebReporter.ConfigurationFactory?.RoundOffValue ?? 0;
            IsExpressTender = model.IsExpressTender;
            
            if (AppSettings.WebReporter.ConfigurationFactory?.ShouldPreLoadTenderAmount == true && IsExpressTender)
            {
                // Preloading writes the field, not the property, so PaidAmount and the balance are
                // not computed here and IsValidParameters keeps its earlier value.
                uiEnterAmount = DoubleHelper.RoundedString(Model.PayableAmount);
            }
            else
            {
                uiEnterAmount = string.Empty;
                ((ThirdPartyFinancePayment)Model).IsValidParameters = false;
            }
            UITotal = Model.PaymentWrapper.Amount;
            AlreadyPaid = Model.PaymentWrapper.AlreadyPaid;
        }

        public double UITotal { get; set; }
        public double AlreadyPaid { get; set; }
        public string UIBalanceText
        {
            get { return uiBalanceText; }
            set
            {
                uiBalanceText = value;
                base.OnPropertyChanged("UIBalanceText");
            }
        }

        public int DecimalPlaces
        {
            get
            {
                return decimalPlaces;
            }
            set
            {
                decimalPlaces = value;
                OnPropertyChanged("DecimalPlaces");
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
            get
            {
                return balanceVerifier;
            }
            set
            {
                balanceVerifier = value;
                OnPropertyChanged("BalanceVerifier");
            }
        }

        public string UIEnterAmount
        {
            get
            {
                return uiEnterAmount;
            }
            set
            {
                // Empty input recomputes the balance as if nothing was entered. For example, a
                // total of 100 with 30 already paid gives -70.
                if (string.IsNullOrEmpty(value))
                {
                    uiEnterAmount = value;
                    BalanceCalculation(0);
                    ((ThirdPartyFinancePayment)Model).IsValidParameters = false;
                }
                else if (value == "." || DoubleHelper.ConvertDouble(value) == 0)
                {
                    // A lone dot or a zero value is kept so typing can continue, but it leaves
                    // PaidAmount and the balance untouched.
                    uiEnterAmount = value;
                    ((ThirdPartyFinancePayment)Model).IsValidParameters = false;
                }
                else if (!value.Contains("-") && value.Count(x => x == '.') <= 1 && value.First() != '.' && StringHelper.CheckDigits(value))
                {
                    // Only text with no minus sign, at most one dot, no leading dot and passing
                    // CheckDigits gets here. Other text keeps the old value, and the change
                    // notification below pushes that value back to the binding.
                    uiEnterAmount = value;
                    ((ThirdPartyFinancePayment)Model).IsValidParameters = true;
                    double enteredAmount = DoubleHelper.ConvertDouble(value);
                    if (enteredAmount > 0)
                    {
                        Model.PaymentWrapper.PaidAmount = DoubleHelper.ConvertDouble(value);
                        BalanceCalculation(DoubleHelper.ConvertDouble(value));
                    }
                }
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
                // The balance is also stored on the payment wrapper, so the result of
                // BalanceCalculation reaches the model through this setter.
                Model.PaymentWrapper.Balance = uiBalance;
                OnPropertyChanged("UIBalance");
            }
        }


        /// <summary>
        /// Express tenders ignore AlreadyPaid. For example, entering 50 with 30 paid and a total of
        /// 100 gives -20 normally (-50 for an express tender), so the label shows the remaining
        /// text.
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
                UIBalanceText = Core.Properties.Resources.Change_to_Give;
                BalanceVerifier = false;
            }
            else
            {
                // A shortfall marks an express tender invalid, while a partial non-express payment
                // keeps IsValidParameters true.
                if (Model.IsExpressTender)
                {
                    ((ThirdPartyFinancePayment)Model).IsValidParameters = false;
                }
                UIBalanceText = Core.Properties.Resources.PaymentsExtension_Still_Remaining;
                BalanceVerifier = true;
            }
            UIBalance = balance;
        }

    }
}
