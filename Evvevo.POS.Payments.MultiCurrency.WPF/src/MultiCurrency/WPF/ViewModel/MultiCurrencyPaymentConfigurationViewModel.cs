/*
 * Drives the screen where a cashier pays in a foreign currency. It takes the amount typed in that
 * currency, converts it to base currency with the selected exchange rate, and writes the paid
 * amount, currency amount, balance, chosen currency and rate back to the model's PaymentWrapper.
 * The constructor either restores a saved currency and amount or picks the first currency, and it
 * may preload the amount for an express tender. Setting UIEnterAmount, UiExchangeRate or
 * SelectedCurrencyGroupMaster leads to BalanceCalculation, which refreshes the change-or-remaining
 * text, the balance and the difference shown in the foreign currency. Input that cannot be paid
 * clears IsValidParameters on the model.
 */
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Payments.MultiCurrency.Model;
using Evvevo.POS.WPF.Shared.ViewModel;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Evvevo.POS.Payments.MultiCurrency.WPF.ViewModel
{
    public class MultiCurrencyPaymentConfigurationViewModel : ViewModelBase<Core.Extension.PaymentBase>
    {
        private string uiEnterAmount = string.Empty;
        private double uiBalance = 0;
        private string uiBalanceText = Resources.Change_to_Give;
        private string uiCurrencyValueBasedTotal = "0";
        /// <summary>
        /// True while the converted amount falls short of what is due. It is set only by
        /// BalanceCalculation.
        /// </summary>
        private bool balanceVerifier = false;
        private bool isExpressTender;
        private string uiBalanceAmount;
        private string selectedCurrencySymbol;
        private int decimalPlaces;
        private IEnumerable<CurrencyMaster> currencyGroupMaster;
        private CurrencyMaster selectedCurrencyGroupMaster;
        private ExchangeRateMaster selectedExchangeRateMaster;
        private bool dynamicExchangeRate;
        private double exchangeRate;
        private string uiExchangeRate;
        private string uiBalanceTextInExchangeRate;
        private string currencySymbol;
        private bool rightToLeft;

        public double zeroValue { get; set; } = 0;

        /// <summary>
        /// DynamicExchangeRate and IsExpressTender are set before any currency or rate, because the
        /// UiExchangeRate and SelectedCurrencyGroupMaster setters read both of them.
        /// </summary>
        public MultiCurrencyPaymentConfigurationViewModel(MultiCurrencyPayment model = null) : base(model)
        {
            double enterAmount = Model.PaymentWrapper.CurrencyAmount;
            double exchangeRate = Model.PaymentWrapper.ExchangeRate;

            this.DecimalPlaces = AppSettings.WebReporter.CurrentBaseProduct?.MultiCurrecyRoundOffValue ?? 0;
            this.RightToLeft = ConfigFileResolver.ConfigInfo.RightToLeftNumericKeyboard;
            this.DynamicExchangeRate = AppSettings.WebReporter.CurrentBaseProduct?.ConsiderDynamicExchangeRate ?? false;
            this.IsExpressTender = model.IsExpressTender;
            IEnumerable<CurrencyMaster> currencyMaster = Model.PaymentWrapper.CurrencyMasters as IEnumerable<CurrencyMaster>;

            this.CurrencyGroupMaster = currencyMaster;
            // No currency is selected yet at this point. If the rate text passes the setter's
            // checks, it therefore only stores ExchangeRate, and the SelectedCurrencyGroupMaster
            // setter below builds the currency's rate entry from that value.
            if (this.DynamicExchangeRate)
            {
                if (!this.IsExpressTender && exchangeRate > 0)
                {
                    this.UiExchangeRate = exchangeRate.ToString(CultureInfo.InvariantCulture);
                }
                else
                {
                    this.UiExchangeRate = "1";
                }
            }
            // A non-express tender with a saved currency reopens on that currency, matched by Id.
            // Its saved foreign amount is set after the currency so that the conversion uses that
            // currency's rate.
            if (!this.IsExpressTender && Model.PaymentWrapper.SelectedCurrencyMaster != null)
            {
                var savedCurrency = Model.PaymentWrapper.SelectedCurrencyMaster as CurrencyMaster;
                this.SelectedCurrencyGroupMaster = this.CurrencyGroupMaster.FirstOrDefault(i => i.Id == savedCurrency.Id);
                this.UIEnterAmount = enterAmount.ToString(CultureInfo.InvariantCulture);
            }
            else
            {
                // Otherwise the first currency is preselected. A null currency list leaves nothing
                // selected.
                this.SelectedCurrencyGroupMaster = this.CurrencyGroupMaster?.FirstOrDefault();
            }
            // A missing rate, or a rate of zero or less, falls back to 1 so that the divisions
            // below never divide by zero.
            var rate = this.SelectedExchangeRateMaster != null && this.SelectedExchangeRateMaster.ExchangeRate > 0 ? this.SelectedExchangeRateMaster.ExchangeRate : 1;
            

            // For an express tender with preloading on, the whole payable amount is offered in the
            // foreign currency. For example, PayableAmount 100 at rate 4 gives 25, which is
            // rounded to MultiCurrecyRoundOffValue places (2 when unset) and stored as positive
            // text.
            if (AppSettings.WebReporter.ConfigurationFactory.ShouldPreLoadTenderAmount && this.IsExpressTender)
            {
                var balanceAmount = (Model.PayableAmount) / rate;
                var roundedAmount = AppSettings.WebReporter.CurrentBaseProduct.MultiCurrencyRound(Math.Abs(balanceAmount), AppSettings.WebReporter.CurrentBaseProduct?.MultiCurrecyRoundOffValue ?? 2);
                this.UIEnterAmount = Math.Abs(roundedAmount).ToString();
                
            }
            else if (string.IsNullOrEmpty(this.UIEnterAmount))
            {
                // With no amount restored above, the amount stays empty and the payment stays
                // invalid until a positive amount is typed.
                this.UIEnterAmount = string.Empty;
                ((MultiCurrencyPayment)this.Model).IsValidParameters = false;
            }

            this.UITotal = DoubleHelper.RoundedStringWithCurrency(Model.PaymentWrapper.Amount);
            this.AlreadyPaid = DoubleHelper.RoundedStringWithCurrency(Model.PaymentWrapper.AlreadyPaid);
            
            // UIBalance was already filled by BalanceCalculation, which ran from the currency or
            // amount setters above.
            this.UIBalanceAmount = DoubleHelper.RoundedStringWithCurrency(Math.Abs(UIBalance));

            // The amount still due, expressed in the foreign currency. For example, Amount 120,
            // AlreadyPaid 20 and rate 4 give |100 / 4| = 25.
            var dueInCurrency = AppSettings.WebReporter.CurrentBaseProduct.MultiCurrencyRound(Math.Abs((this.Model.PaymentWrapper.Amount - this.Model.PaymentWrapper.AlreadyPaid) / rate), AppSettings.WebReporter.CurrentBaseProduct?.MultiCurrecyRoundOffValue ?? 2);
           
            var difference = Math.Abs(this.UIEnterAmount.ConvertDouble() - dueInCurrency);
           
            var roundedDifference = AppSettings.WebReporter.CurrentBaseProduct.MultiCurrencyRound(Math.Abs(difference), AppSettings.WebReporter.CurrentBaseProduct?.MultiCurrecyRoundOffValue ?? 2);
            // The symbol comes before the number. With "30" typed against 25 due, the difference
            // is 5, so the text reads "(symbol5)".
            this.UIBalanceTextInExchangeRate = string.Format("({1}{0})", roundedDifference, this.CurrencySymbol);
        }

        public string UITotal { get; set; }

        public string AlreadyPaid { get; set; }

        public bool DynamicExchangeRate
        {
            get => this.dynamicExchangeRate;
            set
            {
                this.dynamicExchangeRate = value;
                this.OnPropertyChanged("DynamicExchangeRate");
            }
        }
        public string UIBalanceText
        {
            get
            {
                return uiBalanceText;
            }
            set
            {
                uiBalanceText = value;
                this.OnPropertyChanged("UIBalanceText");
            }
        }

        /// <summary>
        /// Holds the rounded gap between the typed amount and the amount due, both in the foreign
        /// currency, in parentheses after the currency symbol.
        /// </summary>
        public string UIBalanceTextInExchangeRate
        {
            get
            {
                return uiBalanceTextInExchangeRate;
            }
            set
            {
                uiBalanceTextInExchangeRate = value;
                this.OnPropertyChanged("UIBalanceTextInExchangeRate");
            }
        }

        /// <summary>
        /// Holds the symbol wrapped in parentheses, while CurrencySymbol holds the bare symbol used
        /// in the difference text.
        /// </summary>
        public string SelectedCurrencySymbol
        {
            get
            {
                return selectedCurrencySymbol;
            }
            set
            {
                selectedCurrencySymbol = value;
                this.OnPropertyChanged("SelectedCurrencySymbol");
            }
        }

        public string CurrencySymbol
        {
            get
            {
                return currencySymbol;
            }
            set
            {
                currencySymbol = value;
                this.OnPropertyChanged("CurrencySymbol");
            }
        }

        /// <summary>
        /// Holds the amount due in the selected currency, as positive text, recomputed each time a
        /// currency is chosen.
        /// </summary>
        public string UICurrencyValueBasedTotal
        {
            get
            {
                return uiCurrencyValueBasedTotal;
            }
            set
            {
                uiCurrencyValueBasedTotal = value;
                this.OnPropertyChanged("UICurrencyValueBasedTotal");
            }
        }

        public IEnumerable<CurrencyMaster> CurrencyGroupMaster
        {
            get
            {
                return this.currencyGroupMaster;
            }
            set
            {
                this.currencyGroupMaster = value;
                this.OnPropertyChanged("CurrencyGroupMaster");
            }
        }

        public CurrencyMaster SelectedCurrencyGroupMaster
        {
            get
            {
                return this.selectedCurrencyGroupMaster;
            }
            set
            {
                // Changing currency resets the typed amount to "0" through the property, so the
                // payment is checked and recalculated again.
                if(this.selectedCurrencyGroupMaster != null && value != null && this.selectedCurrencyGroupMaster.Id != value.Id)
                {
                    this.UIEnterAmount = "0";
                }
                this.selectedCurrencyGroupMaster = value;
                // With dynamic rates, the chosen currency's rate list is replaced by a single
                // entry built from ExchangeRate, so the rate the cashier typed overrides any
                // stored rates. This changes the CurrencyMaster object held in CurrencyGroupMaster
                // itself.
                if (this.DynamicExchangeRate && value != null)
                {
                    value.ExchangeRateMasters = new List<ExchangeRateMaster> { new ExchangeRateMaster { CurrencyId = value.Id, StartDate = DateTime.Now, ValidUpTo = DateTime.Now, ExchangeRate = this.ExchangeRate, Id = 1, CompanyId = value.CompanyId, BaseCurrencyId = 0 } };
                }
                this.SelectedExchangeRateMaster = value?.ExchangeRateMasters?.FirstOrDefault();
                this.SelectedCurrencySymbol = $"({value?.Symbol})";
                this.CurrencySymbol = value?.Symbol;
                var selectedValue = 0d;

                 // A rate of zero or less, or no rate at all, counts as 1, the same rule
                 // BalanceCalculation uses.
                 var rate = this.SelectedExchangeRateMaster != null && this.SelectedExchangeRateMaster.ExchangeRate > 0 ? this.SelectedExchangeRateMaster.ExchangeRate : 1;
               
                if (this.IsExpressTender)
                {
                    // An express tender pays the full amount. A normal tender pays what remains:
                    // for example, (20 - 120) / 4 = -25, which Math.Abs below turns into 25.
                    selectedValue = Model.PaymentWrapper.Amount / rate;
                }
                else
                {
                    selectedValue = (Model.PaymentWrapper.AlreadyPaid - Model.PaymentWrapper.Amount) / rate;
                }

                selectedValue = AppSettings.WebReporter.CurrentBaseProduct.MultiCurrencyRound(Math.Abs(selectedValue), AppSettings.WebReporter.CurrentBaseProduct?.MultiCurrecyRoundOffValue ?? 2);
                this.UICurrencyValueBasedTotal = Math.Abs(selectedValue).ToString();
                 // Text that does not parse counts as 0 paid, so the balance is still refreshed
                 // for the new currency.
                 var isValid = double.TryParse(this.UIEnterAmount, out double number);

                this.BalanceCalculation(isValid ? number : 0);
                // The change notice comes last, after every value that depends on the currency has
                // been updated.
                this.OnPropertyChanged("SelectedCurrencyGroupMaster");
            }
        }

        public ExchangeRateMaster SelectedExchangeRateMaster
        {
            get
            {
                return this.selectedExchangeRateMaster;
            }
            set
            {
                this.selectedExchangeRateMaster = value;
                this.OnPropertyChanged("SelectedExchangeRateMaster");
            }
        }

        public int DecimalPlaces
        {
            get
            {
                return this.decimalPlaces;
            }
            set
            {
                this.decimalPlaces = value;
                this.OnPropertyChanged("DecimalPlaces");
            }
        }

        public bool RightToLeft
        {
            get
            {
                return this.rightToLeft;
            }
            set
            {
                this.rightToLeft = value;
                this.OnPropertyChanged("RightToLeft");
            }
        }

        public bool IsExpressTender
        {
            get
            {
                return this.isExpressTender;
            }
            set
            {
                this.isExpressTender = value;
                this.OnPropertyChanged("IsExpressTender");
            }
        }

        public bool BalanceVerifier
        {
            get
            {
                return this.balanceVerifier;
            }
            set
            {
                this.balanceVerifier = value;
                this.OnPropertyChanged("BalanceVerifier");
            }
        }

        public string UiExchangeRate
        {
            get
            {
                return this.uiExchangeRate;
            }
            set
            {
                // An empty rate is treated as 1 and makes the payment invalid until a rate is
                // typed.
                if (string.IsNullOrEmpty(value))
                {
                    this.uiExchangeRate = value;
                    this.ExchangeRate = 1;
                    this.SetExchangeRateValue(1);
                    ((MultiCurrencyPayment)this.Model).IsValidParameters = false;
                }
                else if (value == ".")
                {
                    // A lone "." is kept as partial input, but the payment stays invalid.
                    this.uiExchangeRate = value;
                    ((MultiCurrencyPayment)this.Model).IsValidParameters = false;
                }
                else if (!value.Contains("-") && value.Count(x => x == '.') <= 1 && value.First() != '.' && StringHelper.CheckDigits(value, true, AppSettings.WebReporter.CurrentBaseProduct?.MultiCurrecyRoundOffValue ?? 0))
                {
                    this.uiExchangeRate = value;
                    var exchangeRate = value.ConvertDouble();
                    // A zero rate is shown as typed, but ExchangeRate and the currency's rate
                    // entry keep their previous values.
                    if (exchangeRate <= 0)
                    {
                        ((MultiCurrencyPayment)this.Model).IsValidParameters = false;
                    }
                    else
                    {
                        this.ExchangeRate = exchangeRate;
                        // This rebuilds the currency's rate entry and reassigns the currency,
                        // which recalculates the balance. The paid amount is updated here because
                        // the currency setter does not write it.
                        this.SetExchangeRateValue(exchangeRate);
                        // The amount already typed is converted again at the new rate.
                        this.Model.PaymentWrapper.PaidAmount = this.Model.PaymentWrapper.CurrencyAmount * (this.SelectedExchangeRateMaster?.ExchangeRate ?? 1);
                    }                   
                }
                this.OnPropertyChanged("UiExchangeRate");
            }
        }

        /// <summary>
        /// Holds the last positive rate typed. With DynamicExchangeRate on, the
        /// SelectedCurrencyGroupMaster setter builds the rate entry from it.
        /// </summary>
        public double ExchangeRate
        {
            get; set;
        }

        public string UIEnterAmount
        {
            get
            {
                return uiEnterAmount;
            }
            set
            {
                // Empty input recalculates the balance as if nothing were paid and marks the
                // payment invalid.
                if (string.IsNullOrEmpty(value))
                {
                    uiEnterAmount = value;
                    BalanceCalculation(0);
                    ((MultiCurrencyPayment)this.Model).IsValidParameters = false;
                }
                else if (value == "." || value.ConvertDouble() == 0)
                {
                    uiEnterAmount = value;
                    ((MultiCurrencyPayment)this.Model).IsValidParameters = false;
                }
                else if (!value.Contains("-") && value.Count(x => x == '.') <= 1 && value.First() != '.' && StringHelper.CheckDigits(value, true, AppSettings.WebReporter.CurrentBaseProduct?.MultiCurrecyRoundOffValue ?? 0))
                {
                    uiEnterAmount = value;
                    ((MultiCurrencyPayment)this.Model).IsValidParameters = true;
                    var number = value.ConvertDouble();
                    var selectedExchangeValue = this.SelectedExchangeRateMaster?.ExchangeRate ?? 1;
                    if (number > 0)
                    {
                        // PaidAmount is in base currency and CurrencyAmount in the foreign one.
                        // For example, "25" at rate 4 gives PaidAmount 100 and CurrencyAmount 25.
                        this.Model.PaymentWrapper.PaidAmount = value.ConvertDouble() * selectedExchangeValue;
                        this.Model.PaymentWrapper.CurrencyAmount = value.ConvertDouble();
                        BalanceCalculation(value.ConvertDouble());
                    }
                }
                this.OnPropertyChanged("UIEnterAmount");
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
                // Every balance change is mirrored into the wrapper so the payment model sees it.
                this.Model.PaymentWrapper.Balance = uiBalance;
                OnPropertyChanged("UIBalance");
            }
        }

        public string UIBalanceAmount
        {
            get
            {
                return this.uiBalanceAmount;
            }
            set
            {
                this.uiBalanceAmount = value;
                this.OnPropertyChanged("UIBalanceAmount");
            }
        }

        /// <summary>
        /// Replaces the selected currency's rate list with a single entry at the given value, then
        /// assigns the currency to itself so its setter runs again. Because the Id is the same, the
        /// typed amount is not reset; the setter picks the new rate and recalculates the balance.
        /// </summary>
        private void SetExchangeRateValue(double value)
        {
            if (this.SelectedCurrencyGroupMaster != null)
            {
                var exchangeRate = new ExchangeRateMaster { CurrencyId = this.SelectedCurrencyGroupMaster.Id, StartDate = DateTime.Now, ValidUpTo = DateTime.Now, ExchangeRate = value, Id = 1, CompanyId = this.SelectedCurrencyGroupMaster.CompanyId, BaseCurrencyId = 0 };
                this.SelectedCurrencyGroupMaster.ExchangeRateMasters = new List<ExchangeRateMaster> { exchangeRate };
                this.SelectedCurrencyGroupMaster = this.SelectedCurrencyGroupMaster;
            }
        }

        /// <summary>
        /// Computes the balance in base currency as entered × rate + AlreadyPaid − Amount, where an
        /// express tender ignores AlreadyPaid. With Amount 120, AlreadyPaid 20 and rate 4, entering
        /// 30 gives 20 of change, while entering 20 gives −20, which means still remaining.
        /// </summary>
        private void BalanceCalculation(double enterValue)
        {
            var selectedValue = 0d;
            var rate = this.SelectedExchangeRateMaster != null && this.SelectedExchangeRateMaster.ExchangeRate > 0 ? this.SelectedExchangeRateMaster.ExchangeRate : 1;
            if (this.IsExpressTender)
            {
                selectedValue = enterValue * rate - Model.PaymentWrapper.Amount;
            }
            else
            {
                selectedValue = enterValue * rate + Model.PaymentWrapper.AlreadyPaid - Model.PaymentWrapper.Amount;
            }

            if (selectedValue >= 0)
            {
                this.UIBalanceText = Resources.Change_to_Give;
                this.BalanceVerifier = false;
            }
            else
            {
                // An express tender must cover the whole amount, so a shortfall marks it invalid.
                // A normal tender may be partial and stays valid.
                if (base.Model.IsExpressTender)
                {
                    ((MultiCurrencyPayment)this.Model).IsValidParameters = false;
                }
                this.UIBalanceText = Resources.PaymentsExtension_Still_Remaining;
                this.BalanceVerifier = true;
            }

            this.UIBalance = DoubleHelper.RoundedDouble(selectedValue);
            // The chosen currency and the rate actually used are stored with each recalculation,
            // so the constructor can restore them when the payment is reopened.
            this.Model.PaymentWrapper.SelectedCurrencyMaster = SelectedCurrencyGroupMaster;
            this.Model.PaymentWrapper.ExchangeRate = this.SelectedExchangeRateMaster?.ExchangeRate ?? 1;
            this.UIBalanceAmount = DoubleHelper.RoundedStringWithCurrency(Math.Abs(UIBalance));

            // Repeats the constructor's difference calculation for the new amount: the due amount
            // is converted with the same fallback rate and rounded to the configured places.
            var dueInCurrency = AppSettings.WebReporter.CurrentBaseProduct.MultiCurrencyRound(Math.Abs((this.Model.PaymentWrapper.Amount - this.Model.PaymentWrapper.AlreadyPaid) / rate), AppSettings.WebReporter.CurrentBaseProduct?.MultiCurrecyRoundOffValue ?? 2);
            var difference = Math.Abs(enterValue - dueInCurrency );
            var roundedDifference = AppSettings.WebReporter.CurrentBaseProduct.MultiCurrencyRound(Math.Abs(difference), AppSettings.WebReporter.CurrentBaseProduct?.MultiCurrecyRoundOffValue ?? 2);
            this.UIBalanceTextInExchangeRate = string.Format("({1}{0})", roundedDifference, this.CurrencySymbol);
        }

        /// <summary>
        /// Rounds toward positive infinity at the given number of decimals. For example, 2.341 with
        /// 2 places becomes ceiling(234.1) / 100 = 2.35, and −2.349 becomes −2.34.
        /// </summary>
        public double RoundUp(double input, int places)
        {
            double multiplier = Math.Pow(10, places);
            return Math.Ceiling(input * multiplier) / multiplier;
        }
    }
}
