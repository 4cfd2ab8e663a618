/*
 * Backs the screen where the EFT tender amount is entered. The constructor reads app settings, may
 * preload the payable amount, formats the totals, computes the first balance and builds a list of
 * suggested round amounts from the total. All later amount entry, whether typed or picked from a
 * denomination, goes through the UIEnterAmount setter. That setter checks the text, sets the
 * model's IsValidParameters and PaidAmount, and calls BalanceCalculation. BalanceCalculation
 * updates the balance text and amount and writes the balance back to the model's PaymentWrapper.
 * With AutoLoadAmount on, the amount is fixed to what remains to be paid and user input is
 * ignored.
 */
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Payments.EFT.Model;
using Evvevo.POS.WPF.Shared.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Settings;

namespace Evvevo.POS.Payments.EFT.WPF.ViewModel
{
    public class EFTConfigurationViewModel : ViewModelBase<Core.Extension.PaymentBase>
    {

        private bool isExpressTender;
        private bool isPaymentPage;
        private string uiBalanceAmount;
        private int decimalPlaces;

        #region Constructor

        string number;
        ICommand denominationClickCommand;
        private bool autoLoadAmount;

        public double zeroValue { get; set; } = 0.0;

        public EFTConfigurationViewModel(Model.EFT model = null) : base(model)
        {
            AutoLoadAmount = AppSettings.WebReporter.AppType.AutoLoadEFT;
            DecimalPlaces = AppSettings.WebReporter.ConfigurationFactory?.RoundOffValue ?? 0;
            IsExpressTender = model.IsExpressTender;
            IsPaymentPage = model.IsPaymentPage;
            // An express tender can start with the payable amount already entered. This writes the
            // backing field directly, so the setter's checks and notification are skipped.
            // Otherwise the model is marked invalid until an amount is entered.
            if (IsExpressTender && (AppSettings.WebReporter.ConfigurationFactory?.ShouldPreLoadTenderAmount == true || AppSettings.WebReporter.AppType.IsCustomPaymentGroup))
            {
                uiEnterAmount = DoubleHelper.RoundedString(((Model.EFT)Model).PayableAmount);
            }
            else
            {
                ((Model.EFT)Model).IsValidParameters = false;
            }
            UITotal = DoubleHelper.RoundedStringWithCurrency(((Model.EFT)Model).PaymentWrapper.Amount);
            AlreadyPaid = DoubleHelper.RoundedStringWithCurrency(((Model.EFT)Model).PaymentWrapper.AlreadyPaid);
            StillRemainingVisibility = AppSettings.WebReporter.AppType.AllowMultipleSameTenders ? Visibility.Visible : Visibility.Collapsed;
            UIBalanceAmount = DoubleHelper.RoundedStringWithCurrency(UIBalance);
            // Sets the first balance display from the preloaded amount, if any. This fills
            // UIBalanceText, BalanceVerifier, UIBalance and UIBalanceAmount, and replaces what the
            // previous line put in UIBalanceAmount.
            BalanceCalculation(DoubleHelper.ConvertDouble(uiEnterAmount));
            // Suggestions are based on the full total (Amount), not on what remains after
            // AlreadyPaid.
            DenominationList = CalculateCashDenomination(((Model.EFT)Model).PaymentWrapper.Amount);
            // Auto-load enters the remaining amount, for example Amount 50 and AlreadyPaid 20 give
            // "30.00" and PaidAmount 30. From then on the UIEnterAmount setter swaps any incoming
            // text for this stored value, so the amount cannot be changed.
            if (AutoLoadAmount)
            {
                isCallFromConstructor = true;
                uiEnterAmount = DoubleHelper.RoundedString((((Model.EFT)Model).PaymentWrapper.Amount) - ((Model.EFT)Model).PaymentWrapper.AlreadyPaid);
                ((Model.EFT)Model).PaymentWrapper.PaidAmount = DoubleHelper.ConvertDouble(uiEnterAmount);
                BalanceCalculation(DoubleHelper.ConvertDouble(uiEnterAmount));
                isCallFromConstructor = false;
                ((Model.EFT)Model).IsValidParameters = true;
            }
        }

        #endregion

        #region Properties

        public string UITotal { get; set; }

        public string AlreadyPaid { get; set; }

        public List<Denomination> DenominationList { get; set; }

        public ICommand DenominationClickCommand
        {
            get
            {
                // Created once on first access and reused. Each click passes the chosen
                // Denomination to BindDenominationValue.
                return denominationClickCommand ?? (denominationClickCommand = new RelayCommand<Denomination>(BindDenominationValue));
            }
        }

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

        public bool IsExpressTender
        {
            get { return isExpressTender; }
            set
            {
                isExpressTender = value;
                OnPropertyChanged("IsExpressTender");
            }
        }


        public bool AutoLoadAmount
        {
            get { return autoLoadAmount; }
            set
            {
                autoLoadAmount = value;
                OnPropertyChanged("AutoLoadAmount");
            }
        }


        public bool IsPaymentPage
        {
            get
            {
                return isPaymentPage;
            }
            set
            {
                isPaymentPage = value;
                OnPropertyChanged("IsPaymentPage");
            }
        }

        string uiAmountToBePaid = "0.00";

        public string UIAmountToBePaid
        {
            get { return uiAmountToBePaid; }
            set
            {
                uiAmountToBePaid = value;
                OnPropertyChanged("UIAmountToBePaid");
            }
        }

        bool isEnteredAmountExceeded = false;

        public bool IsEnteredAmountExceeded
        {
            get { return isEnteredAmountExceeded; }
            set
            {
                isEnteredAmountExceeded = value;
                OnPropertyChanged("IsEnteredAmountExceeded");
            }
        }

        Visibility stillRemainingVisibility = Visibility.Collapsed;
        public Visibility StillRemainingVisibility
        {
            get { return stillRemainingVisibility; }
            set
            {
                stillRemainingVisibility = value;
                OnPropertyChanged("StillRemainingVisibility");
            }
        }

        Visibility showExcessAmountWarning = Visibility.Collapsed;
        public Visibility ShowExcessAmountWarning
        {
            get { return showExcessAmountWarning; }
            set
            {
                showExcessAmountWarning = value;
                OnPropertyChanged("ShowExcessAmountWarning");
            }
        }

        Visibility showLessAmountWarning = Visibility.Collapsed;
        public Visibility ShowLessAmountWarning
        {
            get { return showLessAmountWarning; }
            set
            {
                showLessAmountWarning = value;
                OnPropertyChanged("ShowLessAmountWarning");
            }
        }

        bool balanceVerifier = false;
        /// <summary>
        /// True when BalanceCalculation finds money still owed (negative balance), false when the
        /// entry covers the total or gives change.
        /// </summary>
        public bool BalanceVerifier
        {
            get { return balanceVerifier; }
            set
            {
                balanceVerifier = value;
                OnPropertyChanged("BalanceVerifier");
            }
        }

        string uiEnterAmount = string.Empty;
        public string UIEnterAmount
        {
            get
            {
                return uiEnterAmount;
            }
            set
            {
                // With auto-load, the incoming text is thrown away and the stored amount is
                // re-checked through the branches below, so the model stays valid.
                if (AutoLoadAmount)
                {
                    value = uiEnterAmount;
                    ((Model.EFT)Model).IsValidParameters = true;
                }
                // Cleared input is handled as if 0 were entered for the balance, and it leaves the
                // model invalid.
                if (string.IsNullOrEmpty(value))
                {
                    uiEnterAmount = value;
                    BalanceCalculation(0.0);
                    ((Model.EFT)Model).IsValidParameters = false;
                }
                else if (value == "." || DoubleHelper.ConvertDouble(value) == 0.0)
                {
                    uiEnterAmount = value;
                    ((Model.EFT)Model).IsValidParameters = false;
                }
                else if (!value.Contains("-") && value.Count(x => x == '.') <= 1 && value.First() != '.' && StringHelper.CheckDigits(value, false))
                {
                    uiEnterAmount = value;
                    ((Model.EFT)Model).IsValidParameters = true;
                    var amount = DoubleHelper.ConvertDouble(value);
                    // The entry may not exceed the rounded remaining amount. For example, with
                    // Amount 100 and AlreadyPaid 40, an entry of 70 is over 60, so the model is
                    // invalid and, on the payment page, UIAmountToBePaid shows 60. PaidAmount is
                    // not updated here and keeps the last accepted value.
                    if (amount > DoubleHelper.RoundedDouble(((Model.EFT)Model).PaymentWrapper.Amount - ((Model.EFT)Model).PaymentWrapper.AlreadyPaid))
                    {
                        ((Model.EFT)Model).IsValidParameters = false;
                        if (IsPaymentPage)
                        {
                            UIAmountToBePaid = DoubleHelper.RoundedStringWithCurrency(
                                ((Model.EFT)Model).PaymentWrapper.Amount -
                                ((Model.EFT)Model).PaymentWrapper.AlreadyPaid);
                            ShowExcessAmountWarning = Visibility.Visible;
                            IsEnteredAmountExceeded = true;
                        }
                        BalanceCalculation(DoubleHelper.ConvertDouble(value));
                    }
                    else if (amount > 0)
                    {
                        // An entry within range clears the excess warning and becomes PaidAmount.
                        // BalanceCalculation may still mark an express tender invalid if money
                        // remains owed.
                        ShowExcessAmountWarning = Visibility.Collapsed;
                        IsEnteredAmountExceeded = false;
                        ((Model.EFT)Model).PaymentWrapper.PaidAmount = DoubleHelper.ConvertDouble(value);
                        BalanceCalculation(DoubleHelper.ConvertDouble(value));
                    }
                }


                OnPropertyChanged("UIEnterAmount");
            }
        }

        double uiBalance = 0.0;
        /// <summary>
        /// The setter copies each balance into PaymentWrapper.Balance, so the model always holds
        /// the balance that is displayed.
        /// </summary>
        public double UIBalance
        {
            get { return uiBalance; }
            set
            {
                uiBalance = value;
                ((Model.EFT)Model).PaymentWrapper.Balance = uiBalance;
                OnPropertyChanged("UIBalance");
            }
        }

        public string UIBalanceAmount
        {
            get { return uiBalanceAmount; }
            set
            {
                uiBalanceAmount = value;
                OnPropertyChanged("UIBalanceAmount");
            }
        }

        /// <summary>
        /// Starts with the Change_to_Give text. BalanceCalculation later replaces it with one of
        /// the Extension_ resources.
        /// </summary>
        string uiBalanceText = Core.Properties.Resources.Change_to_Give;
        bool isCallFromConstructor = false;
        #endregion

        #region Private Methods
        /// <summary>
        /// Calculating the Balance/Change
        /// <para>First checks the payment mode and get the total value from Payment model based on payment type</para> 
        /// </summary>
        /// <param name="enterValue"></param>
        private void BalanceCalculation(double enterValue)
        {
            // An express tender ignores AlreadyPaid: balance = entered − Amount. Otherwise balance
            // = entered + AlreadyPaid − Amount. For example, Amount 100, AlreadyPaid 40 and entry
            // 50 give −10: the "balance to be paid" text, BalanceVerifier true and UIBalanceAmount
            // showing 10. An entry of 70 gives +10: the change text, but UIBalanceAmount shows 0.
            double balance = 0;
            if (IsExpressTender)
            {
                balance = enterValue - ((Model.EFT)Model).PaymentWrapper.Amount;
            }
            else
            {
                balance = (enterValue + ((Model.EFT)Model).PaymentWrapper.AlreadyPaid) - ((Model.EFT)Model).PaymentWrapper.Amount;
            }
            if (balance < 0)
            {
                // Reads the model's own express flag. An express tender that does not cover the
                // total is marked invalid.
                if (Model.IsExpressTender)
                {
                    ((Model.EFT)Model).IsValidParameters = false;
                }
                UIBalanceText = Core.Properties.Resources.Extension_BalanceToBePaid;
                BalanceVerifier = true;
            }
            else
            {
                UIBalanceText = Core.Properties.Resources.Extension_Change_to_Give;
                BalanceVerifier = false;
            }
            // Rounded first, so the owed amount and the stored balance use the same rounded value.
            // Only a negative (owed) balance is shown in UIBalanceAmount, and it is shown as a
            // positive number.
            UIBalance = DoubleHelper.RoundedDouble(balance);
            double owedAmount = UIBalance < 0 ? UIBalance : 0.0;
            UIBalanceAmount = DoubleHelper.RoundedStringWithCurrency(Math.Abs(owedAmount));
        }

        /// <summary>
        /// Builds the list of quick-pick amounts from the total rounded up to a whole number. The
        /// list is neither sorted nor de-duplicated. For example, a total of 37.20 gives value 38
        /// and the list 38, 40, 39, 40, 40, 50, 40, 100, 500, 2000.
        /// </summary>
        private List<Denomination> CalculateCashDenomination(double totalAmount)
        {
            int value = IntHelper.ConvertInt(Math.Ceiling(totalAmount).ToString());
            List<Denomination> lstDenomination = new List<Denomination>();
            lstDenomination.Add(GetDenominationValues(value));
            List<int> availableValue = new List<int>() { 1, 2, 5, 10, 20, 50, 100, 500, 2000};
            for (int i = 0; i < availableValue.Count; i++)
            {
                // If value is not a multiple of this denomination, it is rounded up to the next
                // multiple, for example 38 with 5 gives 40. Exact multiples add nothing.
                int remainder = value % availableValue[i];
                if (remainder != 0)
                {
                    lstDenomination.Add(GetDenominationValues((value + availableValue[i]) - remainder));
                }
                if (i != 0)
                {
                    int previousElement = availableValue[i - 1];
                    int previousRemainder = remainder % previousElement;
                    // Applies only when this denomination is not a multiple of the previous one,
                    // such as 5 after 2 or 50 after 20. Value is then rounded up using the
                    // previous denomination and the current remainder. For example, 38 with 5
                    // gives a remainder of 3; 3 % 2 = 1, so 38 + 2 − 1 = 39 is added.
                    if (previousRemainder != 0 && availableValue[i] % previousElement != 0)
                    {
                        int newNumber = (value + previousElement) - previousRemainder;
                        if (newNumber > value)
                        {
                            lstDenomination.Add(GetDenominationValues(newNumber));
                        }
                    }
                }
            }
            return lstDenomination;
        }

        /// <summary>
        /// Pairs the whole-number amount that will be entered with its currency-formatted display
        /// text.
        /// </summary>
        private Denomination GetDenominationValues(int denomnationValue)
        {
            return new Denomination()
            {
                DenominationValue = denomnationValue,
                Currency = DoubleHelper.RoundedStringWithCurrency(denomnationValue)
            };
        }

        /// <summary>
        /// With AutoLoadAmount on, the setter keeps the loaded amount, so a click changes nothing.
        /// </summary>
        private void BindDenominationValue(Denomination denomination)
        {
            // Goes through the UIEnterAmount setter, so the entry checks and balance
            // recalculation run.
            UIEnterAmount = denomination.DenominationValue.ToString();
        }
        #endregion
    }

    /// <summary>
    /// One suggested tender amount. DenominationValue becomes the entered amount, and Currency is
    /// the text shown for it.
    /// </summary>
    public class Denomination
    {
        public int DenominationValue { get; set; }
        public string Currency { get; set; }
    }
}
