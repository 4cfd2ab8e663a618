/*
 * Backs the voucher payment screen: the cashier picks a voucher type, types serial numbers, and
 * each match is checked and added to a redeemed list that is settled against the sale. The
 * constructor copies totals from Model.PaymentWrapper and runs Calculate once. Adding or removing
 * an entry also runs Calculate, which sums the redeemed values, recomputes the balance and writes
 * PaidAmount, Balance and RedeemedVoucherList back to the wrapper. IsValidParameters on the model
 * and RestrictAdding here are both rewritten on every recalculation, so they always follow the
 * latest redeemed list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.Payments.Voucher.Model;
using Evvevo.POS.WPF.Shared.Helpers;
using Evvevo.POS.WPF.Shared.ViewModel;

namespace Evvevo.POS.Payments.Voucher.WPF.ViewModel
{
    public class VoucherPaymentConfigurationViewModel : ViewModelBase<PaymentBase>
    {
        /// <summary>
        /// With a null model nothing is initialised and every total stays at its default; the
        /// commands can still be created.
        /// </summary>
        public VoucherPaymentConfigurationViewModel(VoucherPayment model = null) : base(model)
        {
            if (null != model)
            {
                ((VoucherPayment)Model).IsValidParameters = false;
                // Falls back to 0 places when there is no configuration factory or it yields no
                // value.
                DecimalPlaces = AppSettings.WebReporter.ConfigurationFactory?.RoundOffValue ?? 0;
                IsExpressTender = Model.IsExpressTender;
                IsPaymentPage = Model.IsPaymentPage;
                this.UITotal = DoubleHelper.RoundedStringWithCurrency(Model.PaymentWrapper.Amount);
                this.AlreadyPaid = DoubleHelper.RoundedStringWithCurrency(Model.PaymentWrapper.AlreadyPaid);
                // The initial balance is positive (amount still owed), but Calculate at the end
                // replaces it with the signed form, which is negative while money is owed, for
                // example 100 - 30 = 70 here, then -70 after Calculate.
                this.UIBalance = Model.PaymentWrapper.Amount - Model.PaymentWrapper.AlreadyPaid;
                this.UIBalanceAmount = DoubleHelper.RoundedStringWithCurrency(this.UIBalance);
                // VoucherTotal is still 0 here, so this shows a zero amount until a voucher is
                // added.
                this.VoucherTotalAmount = DoubleHelper.RoundedStringWithCurrency(this.VoucherTotal);
                // The `as` cast gives null when the wrapper's list is not of this type; the
                // null-conditional count check below then skips selecting a default.
                this.GiftVouchers = model.PaymentWrapper.GiftVouchers as IEnumerable<GiftVoucher>;

                if(this.IsPaymentPage)
                    this.VoucherGridWidth = 630;
                else
                    this.VoucherGridWidth = 590;

                // The first voucher type is preselected so its serial details are loaded before
                // the cashier types a number.
                if(this.GiftVouchers?.Count() > 0)
                    this.SelectedGiftVoucher = this.GiftVouchers?.FirstOrDefault();

                ((VoucherPayment)Model).IsValidParameters = false;
                this.RestrictAdding = false;

                // Runs the balance pass with an empty redeemed list, which sets IsValidParameters
                // false and RestrictAdding false.
                Calculate();
            }
        }

        private IEnumerable<GiftVoucher> giftVouchers;
        private GiftVoucher selectedGiftVoucher;
        private List<GiftVoucherDetail> giftVoucherDetails;
        private ObservableCollection<SaleGiftVoucherDetail> redemedGiftVoucherDetails;
        private int decimalPlaces;
        private bool isExpressTender;
        private bool isPaymentPage;
        private bool balanceVerifier;
        private double voucherTotal = 0;
        private bool isEnabledAddButton = false;
        private double uiBalance;
        private string uiBalanceAmount;
        private ICommand enterClickCommand;
        private ICommand removeClickCommand;
        private string serialNumber;
        private double voucherGridWidth;
        private bool restrictAdding;
        public string UITotal { get; set; }
        public string AlreadyPaid { get; set; }

        public bool RestrictAdding
        {
            get => restrictAdding;
            set
            {
                restrictAdding = value;
                OnPropertyChanged("RestrictAdding");
            }
        }

        string voucherTotalAmount;
        bool shouldShowDataGridLabelContent;

        public ICommand EnterClickCommand => enterClickCommand ??
                      (enterClickCommand = new RelayCommand(ExecuteEnterCommand));

        public ICommand RemoveClickCommand => removeClickCommand ?? (removeClickCommand =
                                                  new RelayCommand<SaleGiftVoucherDetail>(RemoveCommand));

        public bool IsEnabledAddButton
        {
            get => isEnabledAddButton;
            set
            {
                isEnabledAddButton = value;
                OnPropertyChanged("IsEnabledAddButton");
            }
        }

        public bool IsPaymentPage
        {
            get => isPaymentPage;
            set
            {
                isPaymentPage = value;
                OnPropertyChanged("IsPaymentPage");
            }
        }

        public int DecimalPlaces
        {
            get => decimalPlaces;
            set
            {
                decimalPlaces = value;
                OnPropertyChanged("DecimalPlaces");
            }
        }

        public bool IsExpressTender
        {
            get => isExpressTender;
            set
            {
                isExpressTender = value;
                OnPropertyChanged("IsExpressTender");
            }
        }

        public bool BalanceVerifier
        {
            get => balanceVerifier;
            set
            {
                balanceVerifier = value;
                OnPropertyChanged("BalanceVerifier");
            }
        }

        public IEnumerable<GiftVoucher> GiftVouchers
        {
            get => giftVouchers;
            set
            {
                giftVouchers = value;
                OnPropertyChanged("GiftVouchers");
            }
        }

        /// <summary>
        /// The setter reads value.GiftVoucherDetails, so a null value cannot be assigned; the
        /// detail list it loads is what serial numbers are matched against.
        /// </summary>
        public GiftVoucher SelectedGiftVoucher
        {
            get => selectedGiftVoucher;
            set
            {
                selectedGiftVoucher = value;
                GiftVoucherDetails = value.GiftVoucherDetails;
                OnPropertyChanged("SelectedGiftVoucher");
            }
        }

        public List<GiftVoucherDetail> GiftVoucherDetails
        {
            get => giftVoucherDetails;
            set
            {
                giftVoucherDetails = value;
                OnPropertyChanged("GiftVoucherDetails");
            }
        }

        /// <summary>
        /// Besides storing the collection, the setter pushes it to the wrapper and tells the view
        /// to re-evaluate the empty-grid label.
        /// </summary>
        public ObservableCollection<SaleGiftVoucherDetail> RedemedGiftVoucherDetails 
        { 
            get => redemedGiftVoucherDetails; 
            set
            { 
                redemedGiftVoucherDetails = value; 
                SetRedemedVoucherList(value);
                OnPropertyChanged("RedemedGiftVoucherDetails");
                OnPropertyChanged("ShouldShowDataGridLabelContent");
            }
        }

        /// <summary>
        /// The add button is enabled only while some text is entered; clearing the number after
        /// each attempt disables it again.
        /// </summary>
        public string SerialNumber
        {
            get => serialNumber;
            set
            {
                serialNumber = value;
                if (!string.IsNullOrEmpty(serialNumber))
                {
                    this.IsEnabledAddButton = true;
                }
                else
                {
                    this.IsEnabledAddButton = false;
                }
                OnPropertyChanged("SerialNumber");
            }
        }

        public double VoucherGridWidth
        {
            get => voucherGridWidth;
            set
            {
                voucherGridWidth = value;
                OnPropertyChanged("VoucherGridWidth");
            }
        }

        /// <summary>
        /// Every assignment is mirrored into Model.PaymentWrapper.Balance, so the wrapper always
        /// holds the last rounded balance.
        /// </summary>
        public double UIBalance
        {
            get => uiBalance;
            set
            {
                uiBalance = value;
                Model.PaymentWrapper.Balance = uiBalance;
                OnPropertyChanged("UIBalance");
            }
        }

        public string VoucherTotalAmount
        {
            get => voucherTotalAmount;
            set
            {
                voucherTotalAmount = value;
                OnPropertyChanged("VoucherTotalAmount");
            }
        }

        public double VoucherTotal
        {
            get => voucherTotal;
            set
            {
                voucherTotal = value;
                OnPropertyChanged("VoucherTotal");
            }
        }

        public string UIBalanceAmount
        {
            get => uiBalanceAmount;
            set
            {
                uiBalanceAmount = value;
                OnPropertyChanged("UIBalanceAmount");
            }
        }

        public bool ShouldShowDataGridLabelContent
        {
            get => shouldShowDataGridLabelContent;
            set
            {
                shouldShowDataGridLabelContent = value;
                OnPropertyChanged("ShouldShowDataGridLabelContent");
            }
        }
        /// <summary>
        /// A null or empty collection leaves the wrapper's RedeemedVoucherList as it was, since
        /// only non-empty lists are copied.
        /// </summary>
        void SetRedemedVoucherList(ObservableCollection<SaleGiftVoucherDetail> value)
        {
            if (!ListHelper.IsNullOrEmpty(value))
            {
                Model.PaymentWrapper.RedeemedVoucherList = value.ToList();
            }
        }

        /// <summary>
        /// Calculate runs before the totals are refreshed; it reads the list directly, so the
        /// balance is already correct when VoucherTotal is recomputed from the remaining entries.
        /// </summary>
        void RemoveCommand(SaleGiftVoucherDetail selectedItem)
        {
            if (selectedItem != null && this.RedemedGiftVoucherDetails.Contains(selectedItem))
            {
                this.RedemedGiftVoucherDetails.Remove(selectedItem);
            }

            Calculate();

            this.VoucherTotal = this.RedemedGiftVoucherDetails.Sum(i => i.Value);
            this.VoucherTotalAmount = DoubleHelper.RoundedStringWithCurrency(this.VoucherTotal);
        }

        void RefreshVisibility()
        {
            // True when there are no redeemed entries, whether the collection is null or just
            // empty.
            this.ShouldShowDataGridLabelContent = (this.RedemedGiftVoucherDetails == null || 
                                                    (this.RedemedGiftVoucherDetails != null 
                                                    && this.RedemedGiftVoucherDetails.Count == 0));
            OnPropertyChanged("RedemedGiftVoucherDetails");
            OnPropertyChanged("UIBalanceText");
        }

        /// <summary>
        /// Dispatches a typed serial number: adding is refused once RestrictAdding is set, and a
        /// match is attempted only when the selected voucher type has sold details. The serial box
        /// is cleared afterwards in every branch.
        /// </summary>
        void ExecuteEnterCommand()
        {
            if (!string.IsNullOrEmpty(SerialNumber))
            {
                if (this.RestrictAdding)
                {
                    ShowInformation("Enough amount already redeemed.");
                }
                else if (!string.IsNullOrEmpty(SerialNumber) && GiftVoucherDetails != null && GiftVoucherDetails.Count > 0)
                {
                    AddNewVoucherEntry();
                    // Recalculation follows the add so that RestrictAdding and the balance reflect
                    // the new entry before the next serial is entered.
                    Calculate();
                }
                else if(this.GiftVoucherDetails == null || this.GiftVoucherDetails?.Count == 0)
                {
                    ShowInformation(Resources.GiftVoucher_No_Voucher_Sold);
                }
                else
                {
                    ShowInformation("Please enter a valid voucher number.");
                }

                this.SerialNumber = string.Empty;
            }
        }
        /// <summary>
        /// Looks up the serial in the selected type's details, rejects unknown, expired or
        /// duplicate vouchers, and otherwise adds an entry whose value is capped at the amount
        /// still outstanding.
        /// </summary>
        void AddNewVoucherEntry()
        {
            // Creating the collection here guarantees the duplicate check and Add below never see
            // null.
            if (ListHelper.IsNullOrEmpty(RedemedGiftVoucherDetails))
            {
                RedemedGiftVoucherDetails = new ObservableCollection<SaleGiftVoucherDetail>();
            }

            if(null == this.SelectedGiftVoucher)
            {
                ShowInformation("Please select voucher before entering details.");
                return;
            }

            // A voucher may carry up to five serial numbers; any of them matches, ignoring case.
            var giftVoucherDetail = GiftVoucherDetails.FirstOrDefault(i => SerialNumber.Equals(i.SerialNo1, StringComparison.OrdinalIgnoreCase) ||
                                                                           SerialNumber.Equals(i.SerialNo2, StringComparison.OrdinalIgnoreCase) ||
                                                                           SerialNumber.Equals(i.SerialNo3, StringComparison.OrdinalIgnoreCase) ||
                                                                           SerialNumber.Equals(i.SerialNo4, StringComparison.OrdinalIgnoreCase) ||
                                                                           SerialNumber.Equals(i.SerialNo5, StringComparison.OrdinalIgnoreCase));
            if (null == giftVoucherDetail)
            {
                ShowInformation("The searched voucher number is not issued/sold.");
                return;
            }

            // Because && binds before ||, this passes when the list is empty or when no redeemed
            // entry has the same SerialAid, so one voucher cannot be added twice under different
            // serial numbers.
            if (giftVoucherDetail != null && this.RedemedGiftVoucherDetails.Count <= 0 
                || !this.RedemedGiftVoucherDetails.Any(i => i.SerialAid == giftVoucherDetail.SerialAid))
            {
                // A ValidUpto equal to the sentinel date in the code is treated as having no
                // expiry; any other date before today rejects the voucher.
                if (giftVoucherDetail.ValidUpto.Date != new DateTime(1900, 1, 1).Date 
                    && giftVoucherDetail.ValidUpto.Date < DateTime.Now.Date)
                {
                    ShowInformation("The searched voucher number is expired.");
                    return;
                }

                // The balance is taken as an absolute value and the entry is worth the smaller of
                // that and the voucher's face value. Example: amount 100, already paid 30, balance
                // -70; a 50 voucher adds 50, then balance -20, so a second 50 voucher adds only
                // 20.
                double voucherBalance = 0, balanceConvert = 0;
                if (this.UIBalance > 0)
                {
                    balanceConvert = this.UIBalance;
                }
                else
                {
                    balanceConvert = this.UIBalance * -1;
                }

                if (balanceConvert >= giftVoucherDetail.Value)
                {
                    voucherBalance = giftVoucherDetail.Value;
                }
                else
                {
                    voucherBalance = balanceConvert;
                }

                this.RedemedGiftVoucherDetails.Add(new SaleGiftVoucherDetail()
                {
                    GiftVoucherId = this.SelectedGiftVoucher.Id,
                    SerialAid = giftVoucherDetail.SerialAid,
                    SerialNo = SerialNumber.ToUpper(CultureInfo.InvariantCulture),
                    VoucherType = this.SelectedGiftVoucher.Name,
                    ValueWithCurrency = DoubleHelper.RoundedStringWithCurrency(voucherBalance),
                    Value = voucherBalance,
                });

                this.VoucherTotal = this.RedemedGiftVoucherDetails.Sum(i => i.Value);
                this.VoucherTotalAmount = DoubleHelper.RoundedStringWithCurrency(this.VoucherTotal);
            }
            else
            {
                ShowInformation("The searched voucher number is already added.");
            }
        }

        /// <summary>
        /// Central recalculation: sums redeemed values (0 when none), updates balance and validity,
        /// copies the list to the wrapper and refreshes the empty-grid label.
        /// </summary>
        private void Calculate()
        {
            var enterValue = 0.00D;

            if (!ListHelper.IsNullOrEmpty(RedemedGiftVoucherDetails))
                enterValue = RedemedGiftVoucherDetails.Sum(i => i.Value);

            BalanceCalculation(enterValue);

            SetRedemedVoucherList(RedemedGiftVoucherDetails);

            RefreshVisibility();
        }

        /// <summary>
        /// Balance is paid minus due, negative while money is still owed. Express tender ignores
        /// AlreadyPaid, so it compares the vouchers with the whole amount.
        /// </summary>
        private void BalanceCalculation(double enterValue)
        {
            var balance = 0.0D;

            if(this.IsExpressTender)
            {
                balance = enterValue - Model.PaymentWrapper.Amount;
            }
            else
            {
                balance = (enterValue + Model.PaymentWrapper.AlreadyPaid) -
                              Model.PaymentWrapper.Amount;
            }

            // With nothing redeemed the payment is invalid and adding stays open; PaidAmount is
            // left untouched in this case.
            if (enterValue <= 0.00D)
            {
                ((VoucherPayment)Model).IsValidParameters = false;
                this.RestrictAdding = false;
            }
            else if (balance >= 0)
            {
                this.RestrictAdding = true;
                ((VoucherPayment)Model).IsValidParameters = true;
                Model.PaymentWrapper.PaidAmount = enterValue;
                Model.PaymentWrapper.Balance = balance;
                this.BalanceVerifier = false;
            }
            else
            {
                this.RestrictAdding = false;
                if (Model.IsExpressTender)
                {
                    ((VoucherPayment)Model).IsValidParameters = false;
                }
                else
                {
                    Model.PaymentWrapper.PaidAmount = enterValue;
                    ((VoucherPayment)Model).IsValidParameters = true;
                }
                this.BalanceVerifier = true;
            }

            this.UIBalance = DoubleHelper.RoundedDouble(balance);
            // The text drops the sign, so BalanceVerifier is what tells the view whether the shown
            // amount is still owed or is change.
            this.UIBalanceAmount = DoubleHelper.RoundedStringWithCurrency(Math.Abs(this.UIBalance));
        }

        /// <summary>
        /// Shows a modal information box with one OK button; okButtonText optionally relabels it.
        /// </summary>
        DialogResult ShowInformation(string text, string okButtonText = "")
        {
            return ShowWindowHelper.ShowMessage(Resources.Information, text, System.Windows.MessageBoxImage.Information,
                System.Windows.MessageBoxButton.OK, okButtonText, "", "", false, true, false, false, false);
        }
    }
}
