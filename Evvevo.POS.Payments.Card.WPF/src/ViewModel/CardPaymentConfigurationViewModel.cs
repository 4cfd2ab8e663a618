/*
 * Backs the card payment entry screen. It copies the payment wrapper's totals, service charge and
 * bank list into bindable text and visibility values, and writes the cashier's input back onto the
 * same wrapper. The constructor fills everything from the model and app settings, then runs
 * BalanceCalculation once on the starting entered amount. After that, UIEnterAmount drives the
 * flow: each edit checks the text, sets IsValidParameters on the CardPayment, updates PaidAmount
 * when the amount fits, recomputes the service charge and calls BalanceCalculation.
 * BalanceCalculation stores the signed balance through UIBalance into the wrapper. Name, Number
 * and SelectedBank write the card name and number to the wrapper as they change.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Payments.Card.Model;
using Evvevo.POS.WPF.Shared.ViewModel;

namespace Evvevo.POS.Payments.Card.WPF.ViewModel
{
    public class CardPaymentConfigurationViewModel : ViewModelBase<PaymentBase>
    {
        #region Variable

        string number;

        bool isPaymentPage;

        bool isExpressTender;

        bool balanceVerifier;
        
        string uiEnterAmount = "0.00";

        string uiBalanceAmount;

        int decimalPlaces;

        string name;

        string uiAmountToBePaid = "0.00";

        IEnumerable<Banks> banks;

        double uiBalance  = 0;

        string uiBalanceText = Resources.Change_to_Give;

        string uiCardNumber;

        bool rightToLeft;

        double serviceChargePercentage;

        string serviceChargeAmount;

        string uiTotalToBePaid;

        Banks selectedBank;

        Visibility serviceChargeVisibility = Visibility.Collapsed;

        Visibility totalBillAmountVisibility = Visibility.Collapsed;

        /// <summary>
        /// Only toggled on the payment page, together with ShowExcessAmountWarning, when the
        /// entered amount goes over or back under what is still due.
        /// </summary>
        bool isEnteredAmountExceeded = false;

        Visibility showExcessAmountWarning = Visibility.Collapsed;

        Visibility stillRemainingVisibility = Visibility.Collapsed;

        Visibility showBankComboBox = Visibility.Collapsed;

        Visibility showBankTextBox = Visibility.Collapsed;
        #endregion

        /// <summary>
        /// IsExpressTender, IsPaymentPage and ServiceChargePercentage are assigned before
        /// UIEnterAmount because the UIEnterAmount setter reads all three. With express tender the
        /// entry is prefilled with the full payable amount and the bill total is shown. Otherwise
        /// the entry starts empty, which takes the setter's empty-input path and leaves
        /// IsValidParameters false.
        /// </summary>
        public CardPaymentConfigurationViewModel(CardPayment model = null)
            : base(model)
        {
            DecimalPlaces = AppSettings.WebReporter.ConfigurationFactory?.RoundOffValue??0;
            UICardNumber = AppSettings.WebReporter.AppType.CardNumberText;
            IsExpressTender = model.IsExpressTender;
            IsPaymentPage = model.IsPaymentPage;
            TotalBillAmountVisibility = IsExpressTender ? Visibility.Visible : Visibility.Collapsed;
            ServiceChargePercentage = Model.PaymentWrapper.ServiceCharge;
            UIEnterAmount = IsExpressTender ? DoubleHelper.RoundedString(Model.PayableAmount) : string.Empty;
            UITotal = DoubleHelper.RoundedStringWithCurrency(Model.PaymentWrapper.Amount);

            // With express tender the charge is taken on the whole bill and written to the
            // wrapper. For example, an Amount of 200 at 2.5 percent gives 5 before
            // RoundUpperDouble, and the total to be paid is 205. Without express tender the charge
            // is worked out later from each entered amount in the UIEnterAmount setter.
            if (serviceChargePercentage > 0 && IsExpressTender)
            {
                double amountWithCharge = Model.PaymentWrapper.Amount;
                ServiceChargeVisibility = Visibility.Visible;

                double serviceChargeValue = DoubleHelper.RoundUpperDouble(amountWithCharge * (ServiceChargePercentage / 100));
                model.PaymentWrapper.ServiceChargeAmount = serviceChargeValue;
                ServiceChargeAmount = DoubleHelper.RoundedStringWithCurrency(serviceChargeValue);

                UiTotalToBePaid = DoubleHelper.RoundedStringWithCurrency(amountWithCharge + serviceChargeValue);
            }

            AlreadyPaid = DoubleHelper.RoundedStringWithCurrency(Model.PaymentWrapper.AlreadyPaid);
            // UIBalance still holds its field default of 0 at this point. The BalanceCalculation
            // call below overwrites both the number and this text.
            UIBalanceAmount = DoubleHelper.RoundedStringWithCurrency(UIBalance);
            StillRemainingVisibility = AppSettings.WebReporter.AppType.AllowMultipleSameTenders ? Visibility.Visible : Visibility.Collapsed;
            Name = Model.PaymentWrapper.CardName;
            Number = Model.PaymentWrapper.CardNumber;
            // Recomputes the balance from whatever uiEnterAmount now holds, so the label and the
            // wrapper's Balance match the prefilled or empty entry.
            BalanceCalculation(DoubleHelper.ConvertDouble(uiEnterAmount));
            RightToLeft = ConfigFileResolver.ConfigInfo.RightToLeftNumericKeyboard;
            IEnumerable<Banks> banksObj = model.PaymentWrapper.BankDetails as IEnumerable<Banks>;
            Banks = new ObservableCollection<Banks>(banksObj.ToList());
            // With more than one bank, a combo box is shown and the entry with Id 0 is
            // preselected. Its setter then overwrites the CardName that Name just wrote. With one
            // bank or none, a free text box is shown instead and CardName keeps the wrapper's own
            // value.
            if (Banks?.Count() > 1)
            {
                SelectedBank = Banks.FirstOrDefault(i => i.Id == 0);
                ShowBankComboBox = Visibility.Visible;
                ShowBankTextBox = Visibility.Collapsed;
            }
            else
            {
                ShowBankComboBox = Visibility.Collapsed;
                ShowBankTextBox = Visibility.Visible;
            }
        }

        #region Properties

        public string UITotal { get; set; }
        
        public string AlreadyPaid { get; set; }

        /// <summary>
        /// The wrapper's CardName follows whichever of Name or SelectedBank was set last.
        /// </summary>
        public Banks SelectedBank
        {
            get =>  selectedBank; 
            set
            { 
                selectedBank = value; 
                // Picking the placeholder entry named "Select Bank" clears the card name, so no
                // bank name is stored until a real bank is chosen.
                Model.PaymentWrapper.CardName = value.Name == "Select Bank" ? string.Empty : selectedBank.Name;
                OnPropertyChanged("SelectedBank");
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

        public string UICardNumber
        {
            get { return uiCardNumber; }
            set
            {
                uiCardNumber = value;
                OnPropertyChanged("UICardNumber");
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

        public string UIBalanceAmount
        {
            get { return uiBalanceAmount; }
            set
            {
                uiBalanceAmount = value;
                OnPropertyChanged("UIBalanceAmount");
            }
        }

        public string ServiceChargeAmount
        {
            get { return serviceChargeAmount; }
            set
            {
                serviceChargeAmount = value;
                OnPropertyChanged("ServiceChargeAmount");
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

        public string UiTotalToBePaid
        {
            get { return uiTotalToBePaid; }
            set
            {
                uiTotalToBePaid = value;
                OnPropertyChanged("UiTotalToBePaid");
            }

        }

        public Visibility StillRemainingVisibility
        {
            get { return stillRemainingVisibility; }
            set
            {
                stillRemainingVisibility = value;
                OnPropertyChanged("StillRemainingVisibility");
            }
        }

        public Visibility ShowExcessAmountWarning
        {
            get { return showExcessAmountWarning; }
            set
            {
                showExcessAmountWarning = value;
                OnPropertyChanged("ShowExcessAmountWarning");
            }
        }

        public bool IsEnteredAmountExceeded
        {
            get { return isEnteredAmountExceeded; }
            set
            {
                isEnteredAmountExceeded = value;
                OnPropertyChanged("IsEnteredAmountExceeded");
            }
        }

        public string UIAmountToBePaid
        {
            get { return uiAmountToBePaid; }
            set
            {
                uiAmountToBePaid = value;
                OnPropertyChanged("UIAmountToBePaid");
            }
        }

        public Visibility ServiceChargeVisibility
        {
            get { return serviceChargeVisibility; }
            set
            {
                serviceChargeVisibility = value;
                OnPropertyChanged("ServiceChargeVisibility");
            }
        }

        public Visibility TotalBillAmountVisibility
        {
            get { return totalBillAmountVisibility; }
            set
            {
                totalBillAmountVisibility = value;
                OnPropertyChanged("TotalBillAmountVisibility");
            }
        }
        public Visibility ShowBankComboBox
        {
            get { return showBankComboBox; }
            set
            {
                showBankComboBox = value;
                OnPropertyChanged("ShowBankComboBox");
            }
        }

        public Visibility ShowBankTextBox
        {
            get { return showBankTextBox; }
            set
            {
                showBankTextBox = value;
                OnPropertyChanged("ShowBankTextBox");
            }
        }
        public double ServiceChargePercentage
        {
            get { return serviceChargePercentage; }
            set
            {
                serviceChargePercentage = value;
                OnPropertyChanged("ServiceChargePercentage");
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

        /// <summary>
        /// Each edit from the view passes through one of two checks below. Text that fits neither,
        /// such as text with a minus sign, two dots, a leading dot or characters refused by
        /// CheckDigits, is not stored. The change notice at the end still fires, letting the bound
        /// control show the kept value again.
        /// </summary>
        public string UIEnterAmount
        {
            get { return uiEnterAmount; }
            set
            {
                // Empty text, a lone dot or a zero amount is stored as typed so the cashier can
                // keep typing. The balance is computed as if nothing was entered and the payment
                // is marked invalid. Without express tender, a configured service charge and its
                // total are reset to zero.
                if (string.IsNullOrEmpty(value) || (value == "." || DoubleHelper.ConvertDouble(value) == 0))
                {
                    uiEnterAmount = value;
                    BalanceCalculation(0);
                    ((CardPayment)Model).IsValidParameters = false;

                    if (serviceChargePercentage > 0 && !IsExpressTender)
                    {
                        ServiceChargeVisibility = Visibility.Visible;

                        double serviceChargeValue = 0;

                        Model.PaymentWrapper.ServiceChargeAmount = serviceChargeValue;
                        ServiceChargeAmount = DoubleHelper.RoundedStringWithCurrency(serviceChargeValue);

                        UiTotalToBePaid = DoubleHelper.RoundedStringWithCurrency(serviceChargeValue);
                    }
                }
                else if (!value.Contains("-") && value.Count(x => x == '.') <= 1 && value.First() != '.' && StringHelper.CheckDigits(value))
                {
                    // The still-remaining line is hidden for express tender and shown for any
                    // other partial card payment.
                    StillRemainingVisibility = IsExpressTender ? Visibility.Collapsed : Visibility.Visible;
                    uiEnterAmount = value;
                    ((CardPayment)Model).IsValidParameters = true;
                    double enterValue = DoubleHelper.ConvertDouble(value);
                    // The limit is the rounded amount still due. For example, with an Amount of
                    // 100 and 40 already paid the limit is 60. Entering 70 marks the payment
                    // invalid, leaves PaidAmount unchanged and, on the payment page, shows 60 as
                    // the amount to be paid with the excess warning.
                    if (enterValue > DoubleHelper.RoundedDouble(Model.PaymentWrapper.Amount - Model.PaymentWrapper.AlreadyPaid))
                    {
                        ((CardPayment)Model).IsValidParameters = false;
                        if (IsPaymentPage)
                        {
                            UIAmountToBePaid =
                                DoubleHelper.RoundedStringWithCurrency(Model.PaymentWrapper.Amount -
                                                                       Model.PaymentWrapper.AlreadyPaid);
                            ShowExcessAmountWarning = Visibility.Visible;
                            IsEnteredAmountExceeded = true;
                        }
                        BalanceCalculation(DoubleHelper.ConvertDouble(value));
                    }
                    else if (enterValue > 0)
                    {
                        Model.PaymentWrapper.PaidAmount = DoubleHelper.ConvertDouble(value);
                        if (IsPaymentPage)
                        {
                            ShowExcessAmountWarning = Visibility.Collapsed;
                            IsEnteredAmountExceeded = false;
                        }
                        BalanceCalculation(DoubleHelper.ConvertDouble(value));
                    }

                    // This step also runs when the amount is over the limit, so the charge shown
                    // always matches what was typed. For example, entering 60 at 2.5 percent gives
                    // 1.5 before RoundUpperDouble, and the total to be paid is 61.5.
                    if (serviceChargePercentage > 0 && !IsExpressTender)
                    {
                        ServiceChargeVisibility = Visibility.Visible;

                        var amount = DoubleHelper.ConvertDouble(uiEnterAmount);
                        double serviceChargeValue = DoubleHelper.RoundUpperDouble(amount * (ServiceChargePercentage / 100));
                        Model.PaymentWrapper.ServiceChargeAmount = serviceChargeValue;
                        ServiceChargeAmount = DoubleHelper.RoundedStringWithCurrency(serviceChargeValue);

                        UiTotalToBePaid = DoubleHelper.RoundedStringWithCurrency(amount + serviceChargeValue);
                    }
                }
                OnPropertyChanged("UIEnterAmount");
            }
        }

        public bool IsPaymentPage
        {
            get { return isPaymentPage; }
            set
            {
                isPaymentPage = value;
                OnPropertyChanged("IsPaymentPage");
            }
        }

        /// <summary>
        /// Every change is also copied into the wrapper's Balance. The value keeps its sign, so a
        /// negative number means money is still owed and a positive one means change is due.
        /// </summary>
        public double UIBalance
        {
            get { return uiBalance; }
            set
            {
                uiBalance = value;
                Model.PaymentWrapper.Balance = uiBalance;
                OnPropertyChanged("UIBalance");
            }
        }

        /// <summary>
        /// Writes straight through to the wrapper's CardName, the same field SelectedBank writes,
        /// so the later of the two wins.
        /// </summary>
        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                Model.PaymentWrapper.CardName = name;
                OnPropertyChanged("Name");
            }
        }

        public IEnumerable<Banks> Banks
        {
            get { return banks; }
            set
            {
                banks = value;
                OnPropertyChanged("Banks");
            }
        }

        /// <summary>
        /// Text without a dot is stored, marked valid in IsValidCartNumberParameters and copied to
        /// the wrapper's CardNumber. Text with a dot is marked invalid and not stored, but the
        /// change notice still fires.
        /// </summary>
        public string Number
        {
            get { return number; }
            set
            {
                if (!value.Contains("."))
                {
                    number = value;
                    if ((value.Length > 0 || value.Length == 0) || string.IsNullOrEmpty(value))
                    {
                        ((CardPayment)Model).IsValidCartNumberParameters = true;
                        Model.PaymentWrapper.CardNumber = number;
                    }
                    else
                    {
                        ((CardPayment)Model).IsValidCartNumberParameters = false;
                    }
                }
                else
                {
                    ((CardPayment)Model).IsValidCartNumberParameters = false;
                }
                OnPropertyChanged("Number");
            }
        }

        /// <summary>
        /// Express tender compares the entered amount with the full Amount and ignores AlreadyPaid.
        /// Other payments add AlreadyPaid first. For example, with an Amount of 100 and 40 already
        /// paid, entering 50 gives -10 (10 still to pay) and entering 70 gives +10 (change to
        /// give).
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
           
            // A positive balance means change is due, and BalanceVerifier is false. A zero or
            // negative balance shows the amount still to be paid and sets BalanceVerifier true.
            if (balance > 0)
            {
                UIBalanceText = Resources.Extension_Change_to_Give;
                BalanceVerifier = false;
            }
            else
            {
                // An express tender payment must match the bill exactly, so any shortfall marks it
                // invalid. A balance of exactly zero leaves validity as the caller set it.
                if (Model.IsExpressTender && balance != 0)
                {
                    ((CardPayment)Model).IsValidParameters = false;
                }
                UIBalanceText = Resources.Extension_BalanceToBePaid;
                BalanceVerifier = true;
            }

            // The stored balance keeps its sign for the wrapper, while the shown amount is its
            // absolute value. The label text set above tells the cashier which way the money goes.
            UIBalance = DoubleHelper.RoundedDouble(balance);
            UIBalanceAmount = DoubleHelper.RoundedStringWithCurrency(Math.Abs(UIBalance));
        }
        #endregion
    }
}
