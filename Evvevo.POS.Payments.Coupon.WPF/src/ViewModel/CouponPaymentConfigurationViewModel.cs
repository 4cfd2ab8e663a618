/*
 * Backs the coupon payment configuration screen for one CouponPayment: it keeps only coupon-type
 * payments, picks a coupon master and a payment, and tracks the entered amount, the balance and a
 * list of denomination rows. Most setters write their value back into Model.PaymentWrapper, so the
 * wrapper is the state shared with the caller. The model's IsValidParameters flag is set by the
 * entered-amount setter and then may be cleared by the balance, limit and over-payment checks that
 * run after it. The constructor runs with OnLoad true so that selecting the payment does not wipe
 * restored denomination rows.
 */
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Payments.Coupon.Model;
using Evvevo.POS.WPF.Shared.ViewModel;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;

namespace Evvevo.POS.Payments.Coupon.WPF.ViewModel
{
    /// <summary>
    /// Model is typed as PaymentBase, so members cast it to CouponPayment to reach
    /// IsValidParameters and PayableAmount.
    /// </summary>
    public class CouponPaymentConfigurationViewModel : ViewModelBase<PaymentBase>
    {
        private bool isExpressTender = false;
        private bool balanceVerifier = false;
        /// <summary>
        /// Filled from the reporter configuration's RoundOffValue in the constructor.
        /// </summary>
        private int decimalPlaces = 0;

        private List<Payment> payments;
        private List<CouponMaster> couponMasters;
        private Payment selectedPayment;

        private CouponMaster selectedCouponMaster;
        private IList<CouponDenomination> posDenominations;
        private CouponDenomination selectedCouponDenomination;
        private ICommand addDenominationCommand;
        private ICommand deleteCloseCommand;
        private IEnumerable<DenominationHelper> denominationItems;
        private bool enableAdd = false;
        private bool showPOSDenominations = false;
        private bool allowDenominations = false;

        private string uiEnterAmount = "0.00";
        private double uiBalance = 0;
        private string uiDenomination = "0";
        private string uiQty = "0";
        /// <summary>
        /// Starting text only; BalanceCalculation replaces it with a resource string on the first
        /// amount change.
        /// </summary>
        private string uiBalanceText = "Change to give";
        public double zeroValue { get; set; } = 0;

        public CouponPaymentConfigurationViewModel(CouponPayment model = null) : base(model)
        {
            // While OnLoad is true, the SelectedPayment setter skips clearing the denomination
            // rows and entry fields.
            OnLoad = true;
            EnableAdd = false;
            DenominationItems = model.PaymentWrapper.DenominationHelpers;
            UIDenomination = "0";
            // Falls back to 0 places when no configuration factory is present.
            DecimalPlaces = AppSettings.WebReporter.ConfigurationFactory?.RoundOffValue ?? 0;
            
            // This must be set before UIEnterAmount, because that setter runs BalanceCalculation,
            // which picks its formula from IsExpressTender.
            IsExpressTender = model.IsExpressTender;

            if (IsExpressTender)
            {
                // uiBalance is still 0 at this point, so express tender starts from a zero amount.
                UIEnterAmount = DoubleHelper.RoundedString(uiBalance);
            }
            else
            {
                // Restores the amount from saved rows; for example, rows totalling 50 and 20 give
                // "70". At this point AllowDenominations is still false, so the no-denomination
                // limit check in BalanceCalculation also runs.
                UIEnterAmount = DenominationItems?.Sum(i=>i.TotalValue).ToString() ?? DoubleHelper.RoundedString(uiBalance);
            }
            // These are plain snapshots without change notification; later changes to the wrapper
            // do not update them.
            UITotal = Model.PaymentWrapper.Amount;          
            AlreadyPaid = Model.PaymentWrapper.AlreadyPaid;

            if (model.PaymentWrapper != null && (object)model.PaymentWrapper.Payments != null && model.PaymentWrapper.Payments is IEnumerable<Payment> pays)
            {
                // Keeps only payments whose Type is COUPON, compared case-insensitively.
                Payments = pays.Where(i=>i.Type.Equals("COUPON", StringComparison.OrdinalIgnoreCase)).ToList();
            }

            // Masters are adopted only when the wrapper holds an actual List<CouponMaster>.
            if ((object)model.PaymentWrapper.CouponMasters != null && model.PaymentWrapper.CouponMasters is List<CouponMaster> denominations)
            {
                CouponMasters = denominations;
            }

            // Coupon master is set before payment so POSDenominations is filled when
            // SelectedPayment decides ShowPOSDenominations.
            if (model.PaymentWrapper.SelectedCouponMaster is null && CouponMasters?.Count() > 0)
            {
                SelectedCouponMaster = CouponMasters?.FirstOrDefault();
            }
            else if ((object)model.PaymentWrapper.SelectedCouponMaster != null && model.PaymentWrapper.SelectedCouponMaster is CouponMaster selectedCouponMasters)
            {
                SelectedCouponMaster = selectedCouponMasters;
            }

            // Defaults to the first coupon payment unless the wrapper already has one selected.
            if (model.PaymentWrapper.SelectedPayment is null && this.Payments?.Count() > 0)
            {
                SelectedPayment = this.Payments?.FirstOrDefault();
            }
            else if((object)model.PaymentWrapper.SelectedPayment != null && model.PaymentWrapper.SelectedPayment is Payment selectedPayments)
            {
                SelectedPayment = selectedPayments;
            }
            // From here on, every change of SelectedPayment clears the entered denominations and
            // amounts.
            OnLoad = false;
        }

        /// <summary>
        /// Commands are created on first access and then reused; Add runs DenominationCalculation,
        /// and Delete receives the row to remove.
        /// </summary>
        public ICommand AddDenominationCommand => addDenominationCommand ?? (addDenominationCommand = new RelayCommand(DenominationCalculation));
        public ICommand DeleteCloseCommand => deleteCloseCommand ?? (deleteCloseCommand = new RelayCommand<DenominationHelper>(DeleteDonimation));

        /// <summary>
        /// This has no change notification, so it reflects CouponMasters only when it is read.
        /// </summary>
        public bool ShowCouponMasters
        {
            get
            {
                return CouponMasters != null && CouponMasters.Count > 0;
            }
        }
        public bool OnLoad { get; set; }
        public List<Payment> Payments
        {
            get { return payments; }
            set
            {
                payments = value;
                OnPropertyChanged(nameof(Payments));
            }
        }

        public List<CouponMaster> CouponMasters
        {
            get { return couponMasters; }
            set
            {
                couponMasters = value;
                OnPropertyChanged(nameof(CouponMasters));
            }
        }

        public Payment SelectedPayment
        {
            get
            {
                return selectedPayment;
            }
            set
            {
                selectedPayment = value;
                // Reads value.Name and other members, so the setter expects a non-null payment.
                Model.PaymentWrapper.PaymentTypeName = value.Name;
                // The picker list is shown only when the payment asks for it and the current
                // master has at least one denomination.
                ShowPOSDenominations = value.ShowPosDenominations && POSDenominations != null && POSDenominations.Any();
                AllowDenominations = value.AllowDenominations;
                if (!OnLoad)
                {
                    // Setting UIEnterAmount to "0" below also zeroes PaidAmount and marks the
                    // model invalid.
                    DenominationItems = new List<DenominationHelper>();
                    UIDenomination = "0";
                    UIQty = "0";
                    UIEnterAmount = "0";
                }
                Model.PaymentWrapper.SelectedPayment = value;
                OnPropertyChanged(nameof(SelectedPayment));
            }
        }

        public CouponMaster SelectedCouponMaster
        {
            get
            {
                return selectedCouponMaster;
            }
            set
            {
                selectedCouponMaster = value;
                // The POSDenominations setter also selects that list's first denomination.
                POSDenominations = value.Denominations;
                // This is recomputed here because a new master can bring an empty or null
                // denomination list.
                ShowPOSDenominations = SelectedPayment != null && SelectedPayment.ShowPosDenominations && POSDenominations != null && POSDenominations.Any();
                Model.PaymentWrapper.SelectedCouponMaster = value;
                OnPropertyChanged(nameof(SelectedCouponMaster));
            }
        }

        public IList<CouponDenomination> POSDenominations
        {
            get
            {
                return posDenominations;
            }
            set
            {
                posDenominations = value;
                // Auto-selects the first entry, or null when the list is null or empty.
                SelectedPOSDenominations = value != null ? value.FirstOrDefault() : null;
                OnPropertyChanged(nameof(POSDenominations));
            }
        }

        public CouponDenomination SelectedPOSDenominations
        {
            get
            {
                return selectedCouponDenomination;
            }
            set
            {
                selectedCouponDenomination = value;                
                OnPropertyChanged(nameof(SelectedPOSDenominations));
            }
        }

        public bool ShowPOSDenominations
        {
            get
            {
                return showPOSDenominations;
            }
            set
            {
                showPOSDenominations = value;
                OnPropertyChanged(nameof(ShowPOSDenominations));
            }
        }

        public bool AllowDenominations
        {
            get
            {
                return allowDenominations;
            }
            set
            {
                allowDenominations = value;
                OnPropertyChanged(nameof(AllowDenominations));
            }
        }

        public double UITotal
        {
            get; set;
        }
        public double AlreadyPaid
        {
            get; set;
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
                OnPropertyChanged(nameof(UIBalanceText));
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
                OnPropertyChanged(nameof(DecimalPlaces));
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
                OnPropertyChanged(nameof(IsExpressTender));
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
                OnPropertyChanged(nameof(BalanceVerifier));
            }
        }

        /// <summary>
        /// To change user entered value
        /// </summary>
        public string UIEnterAmount
        {
            get
            {
                return uiEnterAmount;
            }
            set
            {
                // Empty text is stored and the balance is recalculated as 0, but PaidAmount keeps
                // its last value.
                if (string.IsNullOrEmpty(value))
                {
                    uiEnterAmount = value;
                    BalanceCalculation(0.00);
                    ((CouponPayment)Model).IsValidParameters = false;
                }
                else if (value == "." || DoubleHelper.ConvertDouble(value) == 0.00)
                {
                    uiEnterAmount = value;
                    Model.PaymentWrapper.PaidAmount = 0;
                    BalanceCalculation(0.00);
                    ((CouponPayment)Model).IsValidParameters = false;
                }
                else if (!value.Contains("-") && value.Count(x => x == '.') <= 1 && value.First() != '.' && StringHelper.CheckDigits(value, false, 0))
                {
                    uiEnterAmount = value;
                    ((CouponPayment)Model).IsValidParameters = true;
                    var convertAmount = DoubleHelper.ConvertDouble(value);
                    if (convertAmount > 0)
                    {
                        Model.PaymentWrapper.PaidAmount = DoubleHelper.ConvertDouble(value);
                        BalanceCalculation(DoubleHelper.ConvertDouble(value));
                    }
                }
                OnPropertyChanged(nameof(UIEnterAmount));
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
                // Mirrors the balance into the wrapper so the caller sees the same value.
                Model.PaymentWrapper.Balance = uiBalance;
                OnPropertyChanged(nameof(UIBalance));
            }
        }

        public string UIDenomination
        {
            get
            {
                return uiDenomination;
            }
            set
            {
                // Add is disabled on every edit and enabled again only when CheckEnable passes
                // below.
                EnableAdd = false;
                if (string.IsNullOrEmpty(value))
                {
                    uiDenomination = value;
                }
                // Text containing '-' or '.' is not stored. Other non-numeric text is stored but
                // fails the parse below.
                if (!string.IsNullOrEmpty(value) && !value.Contains("-") && !value.Contains("."))
                {
                    uiDenomination = value;
                }

                // Denomination changes only for a positive integer, so typing "0" leaves the
                // previous Denomination in place. CheckEnable reads the field that was just
                // updated.
                if (!string.IsNullOrEmpty(value) && int.TryParse(value, out int denomination) && denomination > 0)
                {
                    CheckEnable();
                    Denomination = denomination;                    
                }
                OnPropertyChanged(nameof(UIDenomination));
            }
        }

        public string UIQty
        {
            get
            {
                return uiQty;
            }
            set
            {
                EnableAdd = false;
                if (string.IsNullOrEmpty(value))
                {
                    uiQty = value;
                }
                if (!string.IsNullOrEmpty(value) && !value.Contains("-") && !value.Contains("."))
                {
                    uiQty = value;
                }

                // Same rule as UIDenomination: DenominationQty keeps its previous value unless the
                // text is a positive integer.
                if (!string.IsNullOrEmpty(value) && int.TryParse(value, out int qty) && qty > 0)
                {
                    CheckEnable();
                    DenominationQty = qty;
                }
                OnPropertyChanged(nameof(UIQty));
            }
        }

        public int Denomination { get; set; }

        public int DenominationQty { get; set; }

        public IEnumerable<DenominationHelper> DenominationItems
        {
            get
            {
                return denominationItems;
            }
            set
            {
                denominationItems = value;
                // Stores a new list copy in the wrapper, or null when the value is null.
                Model.PaymentWrapper.DenominationHelpers = value?.ToList();
                OnPropertyChanged(nameof(DenominationItems));
            }
        }

        public bool EnableAdd
        {
            get
            {
                return enableAdd;
            }
            set
            {
                enableAdd = value;
                OnPropertyChanged(nameof(EnableAdd));
            }
        }

        /// <summary>
        /// Enables Add when the quantity is a positive integer and a denomination is available,
        /// either chosen from the shown picker list or typed as a positive integer. It never sets
        /// EnableAdd to false; the UIQty and UIDenomination setters reset it before calling here.
        /// </summary>
        private void CheckEnable()
        {
            var hasQuantity = false;
            var hasDenomination = false;

            if (!string.IsNullOrEmpty(UIQty) && int.TryParse(UIQty, out int qty) && qty > 0)
            {
                hasQuantity = true;
            }
            if (ShowPOSDenominations || (!string.IsNullOrEmpty(UIDenomination) && int.TryParse(UIDenomination, out int denomination) && denomination > 0))
            {
                hasDenomination = true;
            }
            if (hasQuantity && hasDenomination)
            {
                EnableAdd = true;
            }

        }

        /// <summary>
        /// Balance is the entered value minus the amount, plus AlreadyPaid outside express tender.
        /// For example, entering 30 with 50 already paid on 100 gives -20, so the text shows the
        /// balance to be paid and BalanceVerifier turns true.
        /// </summary>
        private void BalanceCalculation(double enterValue)
        {
            var balance = 0.00;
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
                UIBalanceText = Resources.Extension_Change_to_Give;
                BalanceVerifier = false;
            }
            else
            {
                if (Model.IsExpressTender)
                {
                    ((CouponPayment)Model).IsValidParameters = false;
                }
                UIBalanceText = Resources.Extension_BalanceToBePaid;
                BalanceVerifier = true;
            }

            // Without denominations, the entered value must be above 0 and no more than what
            // remains. For example, with an amount of 100 and 40 already paid, entering 70 exceeds
            // the rounded 60 and invalidates the payment.
            if (!AllowDenominations)
            {
                var values = 0.00;
                if (IsExpressTender)
                {
                    values = Model.PaymentWrapper.Amount;
                }
                else
                {
                    values = Model.PaymentWrapper.Amount - Model.PaymentWrapper.AlreadyPaid;
                }

                values = DoubleHelper.RoundedDouble(values);
                if (enterValue > values || enterValue <= 0)
                {
                    ((CouponPayment)Model).IsValidParameters = false;
                }
            }
            // The rounded balance reaches the wrapper through the UIBalance setter.
            UIBalance = DoubleHelper.RoundedDouble(balance);
        }

        /// <summary>
        /// Adds one row from the current entry. For example, a typed denomination of 20 with
        /// quantity 3 gives Value 20 and TotalValue 60.
        /// </summary>
        private void DenominationCalculation()
        {
            var item = new DenominationHelper()
            {
                Count = DenominationQty
            };
            // When the picker list is shown, SelectedPOSDenominations supplies the value and must
            // be set.
            item.Value = ShowPOSDenominations ? SelectedPOSDenominations.Value : Denomination;
            item.TotalValue = (ShowPOSDenominations ? SelectedPOSDenominations.Value : Denomination) * DenominationQty;
            item.PaymentId = SelectedPayment.Id;
            // The coupon id comes from the picked denomination, otherwise from the selected
            // master, and is 0 when neither exists.
            item.CouponId = ShowPOSDenominations ? SelectedPOSDenominations.CouponId : SelectedCouponMaster?.Id ?? 0;

            var items = DenominationItems?.ToList() ?? new List<DenominationHelper>();
            items.Add(item);
            DenominationItems = items;

            var newValue = DenominationItems?.Sum(i => i.TotalValue) ?? 0;
            // Routing the new total through UIEnterAmount revalidates it and recalculates the
            // balance. The over-payment checks run after it so they can clear the flag it may have
            // set true.
            UIEnterAmount = Convert.ToString(DenominationItems.Sum(i => i.TotalValue));

            // In express tender, the total may not exceed the model's PayableAmount.
            if (newValue > ((CouponPayment)Model).PayableAmount && IsExpressTender)
            {
                ((CouponPayment)Model).IsValidParameters = false;
            }
            // Otherwise, AlreadyPaid plus the total may not exceed the wrapper Amount; for
            // example, 40 paid plus 70 on an amount of 100 invalidates the payment.
            if (!IsExpressTender && (Model.PaymentWrapper.AlreadyPaid + newValue) > Model.PaymentWrapper.Amount)
            {
                ((CouponPayment)Model).IsValidParameters = false;
            }

            // Resetting both entries to "0" leaves Add disabled until new positive values are
            // entered.
            UIDenomination = "0";
            UIQty = "0";
        }

        private void DeleteDonimation(DenominationHelper denominationHelper)
        {
            var items = DenominationItems?.ToList();
            // List.Remove drops the first row that equals the given helper; the list is unchanged
            // if none matches.
            items.Remove(denominationHelper);

            DenominationItems = items;
            var newValue = DenominationItems.Sum(i => i.TotalValue);
            // If the last row is removed, the sum is 0 and the amount setter marks the payment
            // invalid.
            UIEnterAmount = Convert.ToString(DenominationItems.Sum(i => i.TotalValue));

            // These are the same over-payment checks as in DenominationCalculation, applied to the
            // reduced total.
            if (newValue > ((CouponPayment)Model).PayableAmount && IsExpressTender)
            {
                ((CouponPayment)Model).IsValidParameters = false;
            }
            if (!IsExpressTender && (Model.PaymentWrapper.AlreadyPaid + newValue) > Model.PaymentWrapper.Amount)
            {
                ((CouponPayment)Model).IsValidParameters = false;
            }


        }
    }
}
