/*
 * Backs the cheque payment screen: it checks the typed amount, cheque number, bank and date, and
 * writes accepted values into Model.PaymentWrapper. The constructor seeds each property from the
 * wrapper, and it must set CurrentDate before SelectedChequeDate because that setter refuses dates
 * earlier than CurrentDate. Two flags on the ChequePayment model gate the payment:
 * IsValidParameters follows the amount, and IsValidCartNumberParameters follows the number and
 * bank. MobInvoiceitem carts need a bank with Id above zero and a non-empty number. Other carts
 * accept any number without a dot. Each accepted or empty amount reruns BalanceCalculation, which
 * sets UIBalance and its caption.
 */
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Payments.Cheque.Model;
using Evvevo.POS.WPF.Shared.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using CartType = Evvevo.POS.Core.Domain.Models.CartType;

namespace Evvevo.POS.Payments.Cheque.WPF.ViewModel
{
    public class ChequePaymentConfigurationViewModel : ViewModelBase<PaymentBase>
    {
        public string UITotal { get; set; }

        private string uiEnterAmount = "0.00";
        public double AlreadyPaid { get; set; }

        private int decimalPlaces;
        public int DecimalPlaces
        {
            get { return decimalPlaces; }
            set
            {
                decimalPlaces = value;
                OnPropertyChanged();
            }
        }

        private bool rightToLeft;
        public bool RightToLeft
        {
            get { return rightToLeft; }
            set
            {
                rightToLeft = value;
                OnPropertyChanged();
            }
        }

        private double uiBalance = 0;
        private string uiBalanceText = Evvevo.POS.Core.Properties.Resources.Change_to_Give;

        private string name;
        private string number;
        private bool isExpressTender;
        private bool showAdditionalDetails;
        private bool showBankNameCheckBox = false;

        public ChequePaymentConfigurationViewModel(ChequePayment model = null) : base(model)
        {
            // A missing configuration factory falls back to zero decimal places.
            DecimalPlaces = AppSettings.WebReporter.ConfigurationFactory?.RoundOffValue ?? 0;
            RightToLeft = ConfigFileResolver.ConfigInfo.RightToLeftNumericKeyboard;
            IsExpressTender = model.IsExpressTender;
            // Express tender pre-fills the payable amount, so the amount setter validates it at
            // once. Otherwise the box starts empty, which marks the amount invalid and shows the
            // balance for a zero entry.
            UIEnterAmount = IsExpressTender ? DoubleHelper.RoundedString(Model.PayableAmount) : string.Empty;
            var banksDetails = model.PaymentWrapper.BankDetails as IEnumerable<Banks>;
            Banks = new ObservableCollection<Banks>(banksDetails.ToList());
            UITotal = DoubleHelper.RoundedStringWithCurrency(Model.PaymentWrapper.Amount);
            AlreadyPaid = Model.PaymentWrapper.AlreadyPaid;
            // MobInvoiceitem carts allow cheque dates from 90 days back; other carts start at
            // today. The date setter checks only this lower bound, and EndDate is exposed for
            // binding.
            CurrentDate = Model.CartType != CartType.MobInvoiceitem ? DateTime.Now.Date : DateTime.Now.Date.AddDays(-90);
            EndDate = DateTime.Now.Date.AddDays(90);
            Name = Model.PaymentWrapper.ChequeBankName;
            Number = Model.PaymentWrapper.ChequeNumber;

            // A saved date is reused only when it differs from CurrentDate and is not
            // default(DateTime), so a wrapper that never had a date falls back to today.
            if (Model.PaymentWrapper.ChequeDate.Date != CurrentDate.Date && Model.PaymentWrapper.ChequeDate.Date != new DateTime().Date)
            {
                SelectedChequeDate = Model.PaymentWrapper.ChequeDate;
            }
            else
            {
                SelectedChequeDate = DateTime.Now.Date;

            }
            if (Model.CartType == CartType.MobInvoiceitem)
            {
                // The SelectedBank setter treats the Id 0 entry as no bank, so the cart number
                // stays invalid until a real bank is picked.
                SelectedBank = Banks.FirstOrDefault(i => i.Id == 0);
                ShowBankNameCheckBox = true;
                ((ChequePayment)Model).IsValidCartNumberParameters = false;
            }
            ShowAdditionalDetails = true;

        }

        public bool ShowBankNameCheckBox
        {
            get { return showBankNameCheckBox; }
            set { showBankNameCheckBox = value; OnPropertyChanged(); }
        }

        public string UIBalanceText
        {
            get { return uiBalanceText; }
            set
            {
                uiBalanceText = value;
                OnPropertyChanged();
            }
        }

        public bool IsExpressTender
        {
            get
            {
                return isExpressTender;
            }
            set
            {
                isExpressTender = value;
                OnPropertyChanged();
            }
        }

        public bool ShowAdditionalDetails
        {
            get
            {
                return showAdditionalDetails;
            }
            set
            {
                showAdditionalDetails = value;
                OnPropertyChanged();
            }
        }


        private IEnumerable<Banks> banks;
        public IEnumerable<Banks> Banks
        {
            get { return banks; }
            set { banks = value; OnPropertyChanged(); }
        }

        private Banks selectedBank;
        public Banks SelectedBank
        {
            get
            {
                return selectedBank;
            }
            set
            {
                selectedBank = value;
                // Only MobInvoiceitem carts copy the bank details into the wrapper and revalidate;
                // for other carts the choice is only stored.
                if (Model.CartType == CartType.MobInvoiceitem)
                {
                    if (value.Id == 0)
                    {
                        ((ChequePayment)Model).IsValidCartNumberParameters = false;
                    }
                    else
                    {
                        Model.PaymentWrapper.ChequeBankName = value.Name;
                        Model.PaymentWrapper.ChequeBranch = value.Branch;
                        Model.PaymentWrapper.ChequeBankShortName = value.ShortName;
                        Model.PaymentWrapper.ChequeBsrCode = value.BsrCode;
                        // The number counts as valid only when a real bank and a non-empty number
                        // are both present. The Number setter checks the same pair from its side.
                        if (string.IsNullOrEmpty(Number))
                        {
                            ((ChequePayment)Model).IsValidCartNumberParameters = false;
                        }
                        else
                        {
                            ((ChequePayment)Model).IsValidCartNumberParameters = true;
                        }
                    }
                }
                OnPropertyChanged();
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
                // Empty text shows the balance for a zero entry and invalidates the amount. Text
                // that is "." or parses to zero is stored and invalid, but leaves the balance
                // unchanged.
                if (string.IsNullOrEmpty(value))
                {
                    uiEnterAmount = value;
                    BalanceCalculation(0);
                    ((ChequePayment)Model).IsValidParameters = false;
                }
                else if (value == "." || DoubleHelper.ConvertDouble(value) == 0)
                {
                    uiEnterAmount = value;
                    ((ChequePayment)Model).IsValidParameters = false;
                }
                else if (!(value.Contains("-") || value.Count(x => x == '.') > 1
                    || value.First() == '.') && value.CheckDigits())
                {
                    // This branch is reached only for text with no minus sign, at most one dot, no
                    // leading dot, and passing CheckDigits. Any other text is dropped, and the
                    // previous value stays.
                    uiEnterAmount = value;
                    ((ChequePayment)Model).IsValidParameters = true;
                    var doubleValue = DoubleHelper.ConvertDouble(value);

                    // The cap is the rounded outstanding amount. Example: Amount 100, AlreadyPaid
                    // 40, entry 70 exceeds 60, so it is invalid and PaidAmount is not updated. The
                    // balance still shows 70+40-100 = +10 when the tender is not express.
                    if (doubleValue > DoubleHelper.RoundedDouble(Model.PaymentWrapper.Amount - Model.PaymentWrapper.AlreadyPaid))
                    {
                        ((ChequePayment)Model).IsValidParameters = false;
                        BalanceCalculation(DoubleHelper.ConvertDouble(value));
                    }
                    else if (doubleValue > 0)
                    {
                        // With the same totals, entry 50 sets PaidAmount to 50, and the balance
                        // 50+40-100 = -10 shows as still remaining.
                        Model.PaymentWrapper.PaidAmount = DoubleHelper.ConvertDouble(value);
                        BalanceCalculation(DoubleHelper.ConvertDouble(value));
                    }
                }
                OnPropertyChanged();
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
                // Every balance change is copied into the wrapper's Balance.
                Model.PaymentWrapper.Balance = uiBalance;
                OnPropertyChanged();
            }
        }

        public string Name
        {
            get { return name; }
            set
            {
                // The typed bank name goes straight into the wrapper for every cart type.
                name = value; Model.PaymentWrapper.ChequeBankName = value; OnPropertyChanged();
            }
        }

        public string Number
        {
            get { return number; }
            set
            {
                // A dot invalidates the number and keeps the old text. For non-MobInvoiceitem
                // carts the inner condition is always true, so even an empty number is written and
                // counts as valid. For MobInvoiceitem an empty number is not written and is
                // invalid.
                if (value.Contains(".") == false)
                {
                    number = value;
                    if (value.Length > 0 || (Model.CartType != CartType.MobInvoiceitem && (value.Length == 0 || string.IsNullOrEmpty(value))))
                    {
                        Model.PaymentWrapper.ChequeNumber = number;
                        if (Model.CartType == CartType.MobInvoiceitem && (SelectedBank == null || (SelectedBank != null && !(SelectedBank.Id > 0))))
                        {
                            ((ChequePayment)Model).IsValidCartNumberParameters = false;
                        }
                        else
                        {
                            ((ChequePayment)Model).IsValidCartNumberParameters = true;
                        }
                    }
                    else
                    {
                        ((ChequePayment)Model).IsValidCartNumberParameters = false;
                    }
                }
                else
                {
                    ((ChequePayment)Model).IsValidCartNumberParameters = false;
                }
                OnPropertyChanged();
            }
        }

        private DateTime selectedChequeDate;
        public DateTime SelectedChequeDate
        {
            get { return selectedChequeDate; }
            set
            {
                // Earlier dates are ignored and the previous date stays, though OnPropertyChanged
                // still fires.
                if (value.Date >= CurrentDate)
                {
                    selectedChequeDate = value;
                    Model.PaymentWrapper.ChequeDate = selectedChequeDate;
                }
                OnPropertyChanged();
            }
        }

        private DateTime currentDate;
        public DateTime CurrentDate
        {
            get { return currentDate; }
            set { currentDate = value; OnPropertyChanged(); }
        }

        private DateTime endDate;
        public DateTime EndDate
        {
            get { return endDate; }
            set { endDate = value; OnPropertyChanged(); }
        }

        void BalanceCalculation(double enterValue)
        {
            double result = 0;
            // Express tender ignores AlreadyPaid: with Amount 100 and entry 120 the balance is
            // +20. Otherwise AlreadyPaid counts toward the total.
            if (IsExpressTender)
            {
                result = enterValue - Model.PaymentWrapper.Amount;
            }
            else
            {
                result = enterValue + Model.PaymentWrapper.AlreadyPaid - Model.PaymentWrapper.Amount;
            }

            // A zero result counts as change to give, not as a shortfall.
            if (result >= 0)
            {
                UIBalanceText = Evvevo.POS.Core.Properties.Resources.Change_to_Give;
            }
            else
            {
                // A shortfall invalidates an express-tender amount, while a part payment that is
                // not express keeps its validity.
                if (Model.IsExpressTender)
                {
                    ((ChequePayment)Model).IsValidParameters = false;
                }
                UIBalanceText = Evvevo.POS.Core.Properties.Resources.PaymentsExtension_Still_Remaining;
            }
            UIBalance = result;
        }
    }
}
