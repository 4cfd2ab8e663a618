/*
 * Backs a WPF loyalty-redemption tender screen. It filters the customer's loyalty programs and
 * picks a slab-based conversion factor for the selected program. It also keeps the typed redeem
 * points and redeem amount in step with each other and with the sale's outstanding balance.
 * Selecting a program, which the constructor does with the first one, runs a fixed chain: look up
 * the customer's record, validate, derive ConversionFactor, derive CurrentPoints and
 * EligibleAmount, then clear both entry boxes. The UiRedeemPoint and UiRedeemAmount setters call
 * each other, and isChangeinPoint and isChangeinAmount mark which side started the change. Results
 * go to the shared PaymentWrapper and to LoyaltyPayment.IsValidParameters, which only
 * EnterAmountCalculaton sets to true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.Payments.Loyalty.Model;
using Evvevo.POS.WPF.Shared.ViewModel;

namespace Evvevo.POS.Payments.Loyalty.WPF.ViewModel
{
    /// <summary>
    /// Represents the Loyalty view model
    /// </summary>
    public class LoyaltyPaymentConfigurationViewModel : ViewModelBase<Core.Extension.PaymentBase>
    {
        /// <summary>
        /// isChangeinAmount is true while the UiRedeemAmount setter runs, and isChangeinPoint while
        /// UiRedeemPoint runs. When one setter assigns the other, the nested setter sees the flag
        /// and only stores the text instead of recalculating and assigning back.
        /// </summary>
        private bool isChangeinAmount = false;
        private bool isChangeinPoint = false;
        private IEnumerable<LoyaltyProgram> loyaltyPrograms;
        private LoyaltyProgram selectedLoyaltyProgram;
        private string uiRedeemPoint;
        private string uiRedeemAmount;
        private LoyaltyPoint customerLoyaltyPoint;
        private string validationMessage;
        private bool showMinRedeemPoint = false;
        private bool isExpressTender;
        private bool isEnabledReedemPoint;
        /// <summary>
        /// Initial display values; UIAmountToBePaid is later replaced by a currency string and
        /// UIPointToBePaid by a rounded point count.
        /// </summary>
        private string uiAmountToBePaid = "0.00";
        private string uiPointToBePaid = "0.00";
        private double uiBalance;
        private string uiExcessAmountContent;
        private string uiExcessPointContent;
        private Visibility stillRemainingVisibility = System.Windows.Visibility.Collapsed;
        private Visibility excessAmountVisibility = System.Windows.Visibility.Collapsed;
        private Visibility excessEligibleAmountVisibility = System.Windows.Visibility.Collapsed;
        private Visibility excessPointVisibility = System.Windows.Visibility.Collapsed;
        private Visibility excessEligiblePointVisibility = System.Windows.Visibility.Collapsed;
        private string uiBalanceWithCurrency;
        private bool isCustomerAvailable = true;
        private Visibility showMinimumRedemptionPoint = System.Windows.Visibility.Collapsed;
        private IEnumerable<Evvevo.POS.CoreHelper.DataBase.Models.LoyaltySlabDetail> slabDetails;
        /// <summary>
        /// The balance label starts as the change-to-give text; BalanceCalculation switches it to
        /// the still-remaining text whenever the balance is negative.
        /// </summary>
        private string uiBalanceText = Resources.Change_to_Give;
        private double currentPoints;
        private double eligibleAmount;
        private string eligibleAmountWithCurrency;
        private int decimalPlaces;
        private bool rightToLeft;

        /// <summary>
        /// Initializes a new instance of the <see cref="LoyaltyPaymentConfigurationViewModel"/> class
        /// </summary>
        public LoyaltyPaymentConfigurationViewModel(LoyaltyPayment model = null) : base(model)
        {
            // Zero the redemption totals on the shared wrapper so nothing already on it is used
            // before a program is selected; the SelectedLoyaltyProgram setter later fills the
            // totals from the customer's record.
            this.Model.PaymentWrapper.TotalRedeemPoints = 0;
            this.Model.PaymentWrapper.TotalRedeemAmount = 0;
            this.Model.PaymentWrapper.RedeemPoints = 0;
            this.Model.PaymentWrapper.RedeemPointsInAmount = 0;
            // Falls back to 0 decimal places when ConfigurationFactory is null.
            this.DecimalPlaces = AppSettings.WebReporter.ConfigurationFactory?.RoundOffValue ?? 0;
            this.RightToLeft = ConfigFileResolver.ConfigInfo.RightToLeftNumericKeyboard;
            // The cast yields null when the wrapper's collection is not an
            // IEnumerable<LoyaltyProgram>; with a customer present, GetLoyaltyPrograms then finds
            // no programs and sets the invalid-program message.
            var programs = model.PaymentWrapper.LoyaltyPrograms as IEnumerable<LoyaltyProgram>;

            this.IsExpressTender = model.IsExpressTender;
            this.UITotal = DoubleHelper.RoundedStringWithCurrency(this.Model.PaymentWrapper.Amount);
            this.AlreadyPaid = this.Model.PaymentWrapper.AlreadyPaid;
            this.ValidationMessage = string.Empty;
            this.UIBalanceWithCurrency = DoubleHelper.RoundedStringWithCurrency(this.Model.PaymentWrapper.Amount);
            // Programs are filtered only when a customer is attached; without one LoyaltyPrograms
            // stays null, no program gets selected and the screen reports the customer as
            // unavailable.
            if (this.Model.PaymentWrapper.Customer != null)
            {
                this.IsCustomerAvailable = true;
                this.GetLoyaltyPrograms(programs);

            }
            else if (this.Model.PaymentWrapper.Customer == null)
            {
                this.IsCustomerAvailable = false;
            }
            // Initial state from the multiple-same-tenders setting; the redeem setters later
            // override it depending on whether this is an express tender.
            this.StillRemainingVisibility = AppSettings.WebReporter.AppType.AllowMultipleSameTenders ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            // Assigning the first program runs the whole SelectedLoyaltyProgram setter chain.
            // Count() gives null when LoyaltyPrograms is null, and null > 0 is false, so nothing
            // is selected then.
            if (this.LoyaltyPrograms?.Count() > 0)
            {
                this.SelectedLoyaltyProgram = this.LoyaltyPrograms?.FirstOrDefault();
            }
            // Rechecked here because the setter only ever sets this to Visible; with no program or
            // no minimum it must be collapsed. After this the payment is marked invalid whatever
            // the selection chain left, so it only becomes valid through a later entry.
            if (SelectedLoyaltyProgram is not null && SelectedLoyaltyProgram.MinimumRedeemPoint > 0)
            {
                ShowMinimumRedemptionPoint = System.Windows.Visibility.Visible;
            }
            else
            {
                ShowMinimumRedemptionPoint = System.Windows.Visibility.Collapsed;
            }
            ((LoyaltyPayment)this.Model).IsValidParameters = false;
        }

        /// <summary>
        /// Gate for both redeem setters: while false they only mark the payment invalid and
        /// re-raise the notification, leaving the stored text unchanged. EligibleValueCaluculaton
        /// sets it true once a program record is found and false when the minimum redemption is not
        /// met; it raises no change notification.
        /// </summary>
        public bool CanUserEnterAmountOrPoint { get; set; }

        #region Public Properties

        /// <summary>
        /// Gets or sets the total amount value
        /// </summary>
        public string UITotal { get; set; }

        /// <summary>
        /// Gets or sets already paid amount.
        /// </summary>
        public double AlreadyPaid { get; set; }

        /// <summary>
        /// Gets or sets the decimal places value
        /// </summary>
        public int DecimalPlaces
        {
            get { return decimalPlaces; }
            set
            {
                decimalPlaces = value;
                this.OnPropertyChanged("DecimalPlaces");
            }
        }

        /// <summary>
        /// Gets or sets RightToLeftNumericKeyboard
        /// </summary>
        public bool RightToLeft
        {
            get { return rightToLeft; }
            set
            {
                rightToLeft = value;
                this.OnPropertyChanged(nameof(RightToLeft));
            }
        }

        /// <summary>
        /// Gets or sets amount to be paid.
        /// </summary>
        public string UIAmountToBePaid
        {
            get
            {
                return uiAmountToBePaid;
            }

            set
            {
                uiAmountToBePaid = value;
                this.OnPropertyChanged("UIAmountToBePaid");
            }
        }

        /// <summary>
        /// Gets or sets point to be paid.
        /// </summary>
        public string UIPointToBePaid
        {
            get
            {
                return uiPointToBePaid;
            }

            set
            {
                uiPointToBePaid = value;
                this.OnPropertyChanged("UIPointToBePaid");
            }
        }

        /// <summary>
        /// Gets or sets the still remaining visibility.
        /// </summary>
        public Visibility StillRemainingVisibility
        {
            get
            {
                return stillRemainingVisibility;
            }

            set
            {
                stillRemainingVisibility = value;
                this.OnPropertyChanged(nameof(StillRemainingVisibility));
            }
        }

        /// <summary>
        /// Gets or sets the excess amount visibility.
        /// </summary>
        public Visibility ExcessAmountVisibility
        {
            get
            {
                return excessAmountVisibility;
            }

            set
            {
                excessAmountVisibility = value;
                this.OnPropertyChanged(nameof(ExcessAmountVisibility));
            }
        }

        /// <summary>
        /// Gets or sets the excess eligible amount visibility.
        /// </summary>
        public Visibility ExcessEligibleAmountVisibility
        {
            get
            {
                return excessEligibleAmountVisibility;
            }

            set
            {
                excessEligibleAmountVisibility = value;
                this.OnPropertyChanged(nameof(ExcessEligibleAmountVisibility));
            }
        }

        /// <summary>
        /// Gets or sets the excess point visibility.
        /// </summary>
        public Visibility ExcessPointVisibility
        {
            get
            {
                return excessPointVisibility;
            }

            set
            {
                excessPointVisibility = value;
                this.OnPropertyChanged(nameof(ExcessPointVisibility));
            }
        }

        /// <summary>
        /// Gets or sets the excess eligible point visibility.
        /// </summary>
        public Visibility ExcessEligiblePointVisibility
        {
            get
            {
                return excessEligiblePointVisibility;
            }

            set
            {
                excessEligiblePointVisibility = value;
                this.OnPropertyChanged(nameof(ExcessEligiblePointVisibility));
            }
        }

        /// <summary>
        /// Visible when the selected program has a MinimumRedeemPoint above zero; this is separate
        /// from the ShowMinRedeemPoint flag that EligibleValueCaluculaton sets.
        /// </summary>
        public Visibility ShowMinimumRedemptionPoint
        {
            get
            {
                return showMinimumRedemptionPoint;
            }

            set
            {
                showMinimumRedemptionPoint = value;
                this.OnPropertyChanged(nameof(ShowMinimumRedemptionPoint));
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
                this.OnPropertyChanged("IsExpressTender");
            }
        }

        public bool ShowMinRedeemPoint
        {
            get
            {
                return showMinRedeemPoint;
            }

            set
            {
                showMinRedeemPoint = value;
                this.OnPropertyChanged("ShowMinRedeemPoint");
            }
        }

        /// <summary>
        /// Gets or sets the loyalty program collection
        /// </summary>
        public IEnumerable<LoyaltyProgram> LoyaltyPrograms
        {
            get
            {
                return loyaltyPrograms;
            }

            set
            {
                loyaltyPrograms = value;
                this.OnPropertyChanged("LoyaltyPrograms");
            }
        }

        /// <summary>
        /// Gets or sets the selected loyalty program 
        /// </summary>
        public LoyaltyProgram SelectedLoyaltyProgram
        {
            get
            {
                return selectedLoyaltyProgram;
            }
            set
            {
                selectedLoyaltyProgram = value;
                // Finds the customer's balance record for the chosen program by matching
                // LoyaltyCode to the program Id; null when there is none, which the validation
                // below turns into the no-points message.
                this.CustomerLoyaltyPoint = (this.Model.PaymentWrapper.Customer as Customer).LoyaltyPoints?.FirstOrDefault(i => i.LoyaltyCode == value.Id);
                // Runs before EligibleValueCaluculaton below, so it tests EligibleAmount and
                // CurrentPoints as they stood before this selection recalculates them; on the
                // first selection EligibleAmount is still 0.
                this.CustomerLoyaltyPointValidations(value);
                if (CustomerLoyaltyPoint is not null)
                {
                    if (SelectedLoyaltyProgram.MinimumRedeemPoint > 0)
                    {
                        ShowMinimumRedemptionPoint = System.Windows.Visibility.Visible;

                    }
                    // The totals are set before SetConversionFactor because the program-wise
                    // setting matches the slab against them.
                    this.Model.PaymentWrapper.TotalRedeemPoints = CustomerLoyaltyPoint.LoyaltyPoints;
                    this.Model.PaymentWrapper.TotalRedeemAmount = CustomerLoyaltyPoint.LoyaltyAmount;
                    this.SetConversionFactor(value);
                }
                // Adds the invalid-slab message only if the previous check left none. A missing
                // customer record skips SetConversionFactor and leaves ConversionFactor from any
                // earlier selection, but it is reported as no points because that message already
                // exists.
                this.LoyaltySlabValidations();
                this.EligibleValueCaluculaton(value);
                // Clearing both entries goes through the redeem setters, which reset the balance
                // to zero and mark the payment invalid; when CanUserEnterAmountOrPoint is false
                // they only raise notifications and the old texts remain.
                this.UiRedeemAmount = string.Empty;
                this.UiRedeemPoint = string.Empty;
                this.SlabDetails = value?.SlabDetails;
                // Points can be typed only for points-based programs; a null program gives null ==
                // false, which is false, so point entry is disabled.
                this.IsEnabledReedemPoint = value?.IsAmountBased == false;
                this.Model.PaymentWrapper.SelectedLoyaltyProgram = value;

                this.OnPropertyChanged("SelectedLoyaltyProgram");
            }
        }

        /// <summary>
        /// Gets or sets the customer loyalty point
        /// </summary>
        public LoyaltyPoint CustomerLoyaltyPoint
        {
            get
            {
                return customerLoyaltyPoint;
            }

            set
            {
                customerLoyaltyPoint = value;
                this.OnPropertyChanged("CustomerLoyaltyPoint");
            }
        }

        /// <summary>
        /// Gets or sets the slab details of the selected loyalty program
        /// </summary>
        public IEnumerable<LoyaltySlabDetail> SlabDetails
        {
            get
            {
                return slabDetails;
            }

            set
            {
                slabDetails = value;
                this.OnPropertyChanged("SlabDetails");
            }
        }

        /// <summary>
        /// Gets or sets UI redeem point
        /// </summary>
        public string UiRedeemPoint
        {
            get { return uiRedeemPoint; }
            set
            {
                if (!this.CanUserEnterAmountOrPoint)
                {
                    ((LoyaltyPayment)this.Model).IsValidParameters = false;
                    OnPropertyChanged(nameof(UiRedeemPoint));
                    return;
                }
                // Marks this setter as the origin so the nested UiRedeemAmount call below only
                // stores the amount and runs EnterAmountCalculaton.
                isChangeinPoint = true;
                ExcessPointVisibility = System.Windows.Visibility.Collapsed;
                ExcessEligiblePointVisibility = System.Windows.Visibility.Collapsed;
                double? pointValue = DoubleHelper.ConvertDouble(value);
                // True when UiRedeemAmount is the caller: it has already validated the amount and
                // computed these points, so the text is stored as it is.
                if (isChangeinAmount)
                {
                    uiRedeemPoint = value;
                }
                else
                {
                    // A lone dot counts as an empty box, so a half-typed decimal is not treated as
                    // input; the amount is cleared and the balance reset to nothing entered.
                    if (string.IsNullOrEmpty(value) || value == ".")
                    {
                        this.UiRedeemAmount = string.Empty;
                        uiRedeemPoint = value;
                        this.BalanceCalculation(0);
                    }
                    else if (!value.Contains("-") && value.Count(x => x == '.') <= 1 && value.First() != '.' && StringHelper.CheckDigits(value) && CustomerLoyaltyPoint is not null)
                    {
                        // Reached only for text with no minus sign, at most one dot, no leading
                        // dot, passing StringHelper.CheckDigits, and only when the customer has a
                        // record for the program; other text leaves the stored points unchanged.
                        pointValue = DoubleHelper.ConvertDouble(value);
                        // After a valid number the still-remaining line is hidden for express
                        // tenders and shown otherwise.
                        StillRemainingVisibility = IsExpressTender ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;
                        if (!isChangeinAmount)
                        {
                            // Warns about exceeding the bill when the converted value tops the
                            // outstanding balance (Amount minus AlreadyPaid) or the full Amount.
                            // Otherwise it warns when the points, or their converted value, exceed
                            // CurrentPoints. Both warnings were collapsed above, so at most one
                            // shows.
                            if ((ConversionFactor * pointValue) > (this.Model.PaymentWrapper.Amount - this.Model.PaymentWrapper.AlreadyPaid) || (ConversionFactor * pointValue) > this.Model.PaymentWrapper.Amount)
                            {
                                ExcessEligiblePointVisibility = System.Windows.Visibility.Collapsed;
                                ExcessPointVisibility = System.Windows.Visibility.Visible;
                            }
                            else
                            {
                                if ((double)pointValue > this.CurrentPoints || ConversionFactor * pointValue > this.CurrentPoints)
                                {
                                    ExcessPointVisibility = System.Windows.Visibility.Collapsed;
                                    ExcessEligiblePointVisibility = System.Windows.Visibility.Visible;
                                }
                            }
                        }

                        // Accepts the points only when they are within 0..CurrentPoints and their
                        // converted value fits the outstanding balance. Example: factor 0.5,
                        // Amount 100, AlreadyPaid 20, CurrentPoints 200; typing 120 gives 60 ≤ 80,
                        // so UiRedeemAmount becomes 60. Rejected text is not stored, and the
                        // notification below pushes the previous text back to the view.
                        if (((double)pointValue >= 0 && pointValue <= CurrentPoints && ((ConversionFactor * pointValue) <= (this.Model.PaymentWrapper.Amount - this.Model.PaymentWrapper.AlreadyPaid))))
                        {
                            this.UiRedeemAmount = DoubleHelper.RoundedDouble((double)(ConversionFactor * pointValue)).ToString();
                            this.uiRedeemPoint = value;
                        }
                        else
                        {
                            ((LoyaltyPayment)this.Model).IsValidParameters = false;
                        }
                        // Shows how many points would settle the outstanding balance; with the
                        // numbers above, 80 / 0.5 = 160. ConversionFactor is a double, so a zero
                        // factor yields infinity or NaN here rather than an exception.
                        UIPointToBePaid = DoubleHelper.RoundedString((this.Model.PaymentWrapper.Amount - this.Model.PaymentWrapper.AlreadyPaid) / this.ConversionFactor);
                    }
                }
                // Written whatever branch ran above, including text that failed the checks and
                // text stored only because the amount side started the change.
                this.Model.PaymentWrapper.RedeemPoints = DoubleHelper.ConvertDouble(value);
                this.OnPropertyChanged(nameof(UiRedeemPoint));
                // When the amount side started the change, its own setter raises the amount
                // notification afterwards; otherwise the amount set by the nested call is
                // announced here.
                if (!isChangeinAmount)
                {
                    this.OnPropertyChanged(nameof(UiRedeemAmount));
                }
                isChangeinPoint = false;
            }
        }

        /// <summary>
        /// Gets or sets UI redeem amount
        /// </summary>
        public string UiRedeemAmount
        {
            get { return uiRedeemAmount; }
            set
            {
                if (!this.CanUserEnterAmountOrPoint)
                {
                    ((LoyaltyPayment)this.Model).IsValidParameters = false;
                    OnPropertyChanged(nameof(UiRedeemAmount));
                    return;
                }
                // Both amount warnings start hidden on each edit; at most one is turned back on
                // below.
                ExcessAmountVisibility = System.Windows.Visibility.Collapsed;
                ExcessEligibleAmountVisibility = System.Windows.Visibility.Collapsed;
                isChangeinAmount = true;
                // True when UiRedeemPoint is the caller and has already checked the points and
                // converted them into this amount, so only the amount text and the balance are
                // updated.
                if (isChangeinPoint)
                {
                    uiRedeemAmount = value;
                    // Clearing from the points side also clears the points text and leaves the
                    // payment invalid.
                    if (string.IsNullOrEmpty(value) || value == ".")
                    {
                        this.UiRedeemPoint = string.Empty;
                        uiRedeemAmount = value;
                        ((LoyaltyPayment)this.Model).IsValidParameters = false;

                    }
                    else
                    {
                       // Marks the payment valid and records PaidAmount with a new balance, unless
                       // the amount exceeds the outstanding balance.
                       this.EnterAmountCalculaton(value);
                    }
                }
                else
                {
                    // Empty or lone-dot input typed by the user clears the points, resets the
                    // balance to zero and invalidates the payment.
                    if (string.IsNullOrEmpty(value) || value == ".")
                    {
                        this.UiRedeemPoint = string.Empty;
                        this.BalanceCalculation(0);
                        uiRedeemAmount = value;
                        ((LoyaltyPayment)this.Model).IsValidParameters = false;
                    }
                    else if (!value.Contains("-") && value.Count(x => x == '.') <= 1 && value.First() != '.' && StringHelper.CheckDigits(value) && CustomerLoyaltyPoint is not null)
                    {
                        // Reached only for digit text with no minus, at most one dot, no leading
                        // dot, and a customer record for the program.
                        double? amountValue = DoubleHelper.ConvertDouble(value);
                        StillRemainingVisibility = IsExpressTender ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;
                        if (!isChangeinPoint)
                        {
                            // Going over the whole bill or the outstanding balance shows the
                            // excess-amount warning and hides the eligibility one.
                            if (amountValue > this.Model.PaymentWrapper.Amount || amountValue > (this.Model.PaymentWrapper.Amount - this.Model.PaymentWrapper.AlreadyPaid))
                            {
                                ExcessEligibleAmountVisibility = System.Windows.Visibility.Collapsed;
                                ExcessAmountVisibility = System.Windows.Visibility.Visible;
                            }
                            else
                            {
                                // The two halves of this test differ only in IsExpressTender, so
                                // going over EligibleAmount while staying below Amount shows the
                                // eligibility warning for both tender kinds.
                                if ((amountValue > this.EligibleAmount && amountValue < this.Model.PaymentWrapper.Amount && !IsExpressTender) || (amountValue > this.EligibleAmount && amountValue < this.Model.PaymentWrapper.Amount && IsExpressTender))
                                {
                                    ExcessAmountVisibility = System.Windows.Visibility.Collapsed;
                                    ExcessEligibleAmountVisibility = System.Windows.Visibility.Visible;
                                }
                            }
                        }
                        // The outstanding amount, Amount minus AlreadyPaid, shown with currency.
                        UIAmountToBePaid = DoubleHelper.RoundedStringWithCurrency(this.Model.PaymentWrapper.Amount - this.Model.PaymentWrapper.AlreadyPaid);
                        // Accepts amounts from 0 up to the smallest of EligibleAmount, Amount and
                        // the outstanding balance. Example: factor 0.5, EligibleAmount 100, Amount
                        // 100, AlreadyPaid 20. Typing 40 sets the points to 80, and
                        // EnterAmountCalculaton gives 40 + 20 - 100 = -40, shown as 40 still
                        // remaining.
                        if (((double)amountValue >= 0 && amountValue <= this.EligibleAmount && amountValue <= this.Model.PaymentWrapper.Amount && amountValue <= (this.Model.PaymentWrapper.Amount - this.Model.PaymentWrapper.AlreadyPaid)))
                        {
                            double? pointValue = amountValue / this.ConversionFactor;
                            // UiRedeemPoint sees isChangeinAmount set and only stores this rounded
                            // point text.
                            this.UiRedeemPoint = DoubleHelper.RoundedDouble((double)pointValue).ToString();
                            this.uiRedeemAmount = value;
                            this.EnterAmountCalculaton(value);
                        }
                        else
                        {
                            ((LoyaltyPayment)this.Model).IsValidParameters = false;
                        }
                    }
                }
                // Stored whatever branch ran, including text that failed the checks above.
                this.Model.PaymentWrapper.RedeemPointsInAmount = DoubleHelper.ConvertDouble(value);
                this.OnPropertyChanged(nameof(UiRedeemAmount));
                // Skipped while isChangeinPoint is set, because the point setter that set it
                // raises its own notification.
                if (!isChangeinPoint)
                {
                    this.OnPropertyChanged(nameof(UiRedeemPoint));
                }
                isChangeinAmount = false;
            }
        }

        /// <summary>
        /// Gets or sets the conversion factor
        /// </summary>
        public double ConversionFactor
        {
            // Currency per point, or per loyalty-amount unit, taken from the matching slab; 0 when
            // SetConversionFactor found none. As a plain auto-property it raises no change
            // notification.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the validation message
        /// </summary>
        public string ValidationMessage
        {
            get
            {
                return validationMessage;
            }

            set
            {
                validationMessage = value;
                this.OnPropertyChanged(nameof(ValidationMessage));
            }
        }
        /// <summary>
        /// Gets or sets the UI balance with currency value
        /// </summary>
        public string UIBalanceWithCurrency
        {
            get
            {
                return uiBalanceWithCurrency;
            }

            set
            {
                uiBalanceWithCurrency = value;
                this.OnPropertyChanged(nameof(UIBalanceWithCurrency));
            }
        }

        public string UIExcessAmountContent
        {
            get
            {
                return uiExcessAmountContent;
            }

            set
            {
                uiExcessAmountContent = value;
                this.OnPropertyChanged(nameof(UIExcessAmountContent));
            }
        }

        public string UIExcessPointContent
        {
            get
            {
                return uiExcessPointContent;
            }

            set
            {
                uiExcessPointContent = value;
                this.OnPropertyChanged(nameof(UIExcessPointContent));
            }
        }

        /// <summary>
        /// Gets or sets the UI balance
        /// </summary>
        public double UIBalance
        {
            get
            {
                return uiBalance;
            }

            set
            {
                // Also writes the wrapper's Balance, so the signed result reaches the payment
                // model; negative means money is still owed.
                uiBalance = value;
                this.Model.PaymentWrapper.Balance = uiBalance;
                this.OnPropertyChanged(nameof(UIBalance));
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
                this.OnPropertyChanged(nameof(UIBalanceText));
            }
        }

        public bool IsEnabledReedemPoint
        {
            get
            {
                return isEnabledReedemPoint;
            }

            set
            {
                isEnabledReedemPoint = value;
                this.OnPropertyChanged(nameof(IsEnabledReedemPoint));
            }
        }

        public bool IsCustomerAvailable
        {
            get
            {
                return isCustomerAvailable;
            }

            set
            {
                isCustomerAvailable = value;
                this.OnPropertyChanged(nameof(IsCustomerAvailable));
            }
        }

        /// <summary>
        /// The balance that the limits are checked against. GetLoyaltyPrograms sets it to a points
        /// figure, and EligibleValueCaluculaton may replace it with the selected program's points
        /// or loyalty amount.
        /// </summary>
        public double CurrentPoints
        {
            get
            {
                return currentPoints;
            }

            set
            {
                currentPoints = value;
                this.OnPropertyChanged(nameof(CurrentPoints));
            }
        }

        public string EligibleAmountWithCurrency
        {
            get
            {
                return eligibleAmountWithCurrency;
            }

            set
            {
                eligibleAmountWithCurrency = value;
                this.OnPropertyChanged(nameof(EligibleAmountWithCurrency));
            }
        }

        /// <summary>
        /// Largest amount that can be redeemed: CurrentPoints times ConversionFactor, rounded, or 0
        /// when the minimum redemption is not met. The amount setter rejects anything above it.
        /// </summary>
        public double EligibleAmount
        {
            get
            {
                return eligibleAmount;
            }

            set
            {
                eligibleAmount = value;
                this.OnPropertyChanged(nameof(EligibleAmount));
            }
        }

        #endregion Public Properties

        /// <summary>
        /// Sets the payment valid first and lets later steps revoke it. An amount above the
        /// outstanding balance is marked invalid and not recorded as PaidAmount, though the balance
        /// still reflects it. Otherwise PaidAmount is set, and BalanceCalculation may still
        /// invalidate an express tender that leaves money owing.
        /// </summary>
        private void EnterAmountCalculaton(string value)
        {

            ((LoyaltyPayment)this.Model).IsValidParameters = true;
            double valueInNumbers = DoubleHelper.ConvertDouble(value);
            if (valueInNumbers > this.Model.PaymentWrapper.Amount - this.Model.PaymentWrapper.AlreadyPaid)
            {
                ((LoyaltyPayment)this.Model).IsValidParameters = false;
                this.BalanceCalculation(DoubleHelper.ConvertDouble(value));
            }
            else if (valueInNumbers >= 0)
            {
                this.Model.PaymentWrapper.PaidAmount = DoubleHelper.ConvertDouble(value);
                this.BalanceCalculation(DoubleHelper.ConvertDouble(value));
            }
            else if (Convert.ToInt32(valueInNumbers) == 0)
            {
                // Reached only for negative values; Convert.ToInt32 rounds to nearest with ties to
                // even, so values from -0.5 up to just below 0 are recorded as zero paid, while
                // more negative ones change nothing.
                this.Model.PaymentWrapper.PaidAmount = 0;
                this.BalanceCalculation(0);
            }
        }

        /// <summary>
        /// Stores the value of one point, or one loyalty-amount unit, from the matching slab in
        /// ConversionFactor. It leaves 0 when no slab applies, which LoyaltySlabValidations reports
        /// as invalid slabs. It relies on TotalRedeemPoints and TotalRedeemAmount having just been
        /// set from the customer's record.
        /// </summary>
        private void SetConversionFactor(LoyaltyProgram selectedLoyaltyProgram)
        {
            LoyaltySlabDetail slab = null;
            // Reset first so a program with no matching slab never keeps the previous program's
            // factor.
            this.ConversionFactor = 0;
            if (!this.SelectedLoyaltyProgram.IsAmountBased)
            {
                // With several slabs it takes the one whose StartValue..EndValue range holds the
                // customer's points. A single slab is taken without that range test, though the
                // checks below still apply, and with no slabs the result is null. The type test
                // reads the SelectedLoyaltyProgram property, already assigned to this same
                // program.
                slab = selectedLoyaltyProgram.SlabDetails.Count() > 1 ? selectedLoyaltyProgram.SlabDetails.FirstOrDefault(i => i.StartValue <= this.CustomerLoyaltyPoint.LoyaltyPoints && i.EndValue >= this.CustomerLoyaltyPoint.LoyaltyPoints) : selectedLoyaltyProgram.SlabDetails.FirstOrDefault();
                // With program-wise display on, TotalRedeemPoints must lie in the slab range. If
                // that fails, CurrentPoints, still holding its value from before this selection's
                // EligibleValueCaluculaton, is tested instead. Example: a slab 0..1000 with Points
                // 100 and PointsAmount 10 and 500 points gives 10 / 100 = 0.1.
                if (AppSettings.WebReporter.CurrentBaseProduct.ShowLoyaltyProgramWiseLoyaltyPointInTender && slab is not null && this.Model.PaymentWrapper.TotalRedeemPoints >= slab.StartValue && this.Model.PaymentWrapper.TotalRedeemPoints <= slab.EndValue)
                {
                    this.ConversionFactor = slab.PointsAmount / slab.Points;
                }
                else if (slab is not null && this.CurrentPoints >= slab.StartValue && this.CurrentPoints <= slab.EndValue)
                {
                    this.ConversionFactor = slab.PointsAmount / slab.Points;
                }
            }
            else
            {
                // Amount-based programs follow the same steps, matching slabs on the customer's
                // LoyaltyAmount and using ValueAmount / Value as the factor.
                slab = selectedLoyaltyProgram.SlabDetails.Count() > 1 ? selectedLoyaltyProgram.SlabDetails.FirstOrDefault(i => i.StartValue <= this.CustomerLoyaltyPoint.LoyaltyAmount && i.EndValue >= this.CustomerLoyaltyPoint.LoyaltyAmount) : selectedLoyaltyProgram.SlabDetails.FirstOrDefault();
                if (AppSettings.WebReporter.CurrentBaseProduct.ShowLoyaltyProgramWiseLoyaltyPointInTender && slab is not null && this.Model.PaymentWrapper.TotalRedeemAmount >= slab.StartValue && this.Model.PaymentWrapper.TotalRedeemAmount <= slab.EndValue)
                {
                    this.ConversionFactor = slab.ValueAmount / slab.Value;
                }
                else if (slab is not null && this.CustomerLoyaltyPoint.LoyaltyAmount >= slab.StartValue && this.CustomerLoyaltyPoint.LoyaltyAmount <= slab.EndValue)
                {
                    this.ConversionFactor = slab.ValueAmount / slab.Value;
                }
            }
        }

        /// <summary>
        /// Compares the entered redemption with the bill; an express tender ignores AlreadyPaid,
        /// others add it. Example, not express: Amount 100, AlreadyPaid 30, entered 50 gives 50 +
        /// 30 - 100 = -20, so the label reads still remaining and the display shows 20. A result of
        /// zero or more means change to give.
        /// </summary>
        private void BalanceCalculation(double enterValue)
        {
            double balance = 0;
            // The formula uses the view model's IsExpressTender, assigned from the model in the
            // constructor, while the invalidation below reads the model's own flag.
            if (IsExpressTender)
            {
                balance = enterValue - this.Model.PaymentWrapper.Amount;
            }
            else
            {
                balance = enterValue + this.Model.PaymentWrapper.AlreadyPaid - this.Model.PaymentWrapper.Amount;
            }
            if (balance >= 0)
            {
                UIBalanceText = Resources.Change_to_Give;
            }
            else
            {
                if (this.Model.IsExpressTender)
                {
                    ((LoyaltyPayment)this.Model).IsValidParameters = false;
                }
                UIBalanceText = Resources.PaymentsExtension_Still_Remaining;
            }
            // UIBalance keeps the sign, while the currency text shows only the magnitude and the
            // label gives the direction.
            this.UIBalance = DoubleHelper.RoundedDouble(balance);
            this.UIBalanceWithCurrency = DoubleHelper.RoundedStringWithCurrency(Math.Abs(balance));
        }

        /// <summary>
        /// Sets the no-points message and invalidates the payment when the customer has no record
        /// for the program, or when the figure that matters is not positive: EligibleAmount for
        /// amount-based programs, CurrentPoints for points-based ones. Otherwise the message is
        /// cleared, which lets LoyaltySlabValidations run its check.
        /// </summary>
        private void CustomerLoyaltyPointValidations(LoyaltyProgram selectedLoyaltyProgram)
        {
             if (CustomerLoyaltyPoint == null || (EligibleAmount <= 0 && selectedLoyaltyProgram.IsAmountBased) || (CurrentPoints <= 0 && !selectedLoyaltyProgram.IsAmountBased))
            {
                ValidationMessage = Resources.Customer_No_LoyaltyPoints_Validaton;
                ((LoyaltyPayment)this.Model).IsValidParameters = false;

            }
            else
            {
                ValidationMessage = string.Empty;
            }
        }

        /// <summary>
        /// Runs after the factor is set and only while no message exists, so the no-points message
        /// takes precedence; a ConversionFactor of exactly 0 means no slab matched the customer's
        /// balance.
        /// </summary>
        private void LoyaltySlabValidations()
        {
            if (string.IsNullOrEmpty(ValidationMessage))
            {
                if (ConversionFactor == 0)
                {
                    ValidationMessage = Resources.Customer_Invalid_LoyaltySlabs;
                    ((LoyaltyPayment)this.Model).IsValidParameters = false;
                  
                }
                else
                {
                    ValidationMessage = string.Empty;
                }
            }
        }

        /// <summary>
        /// Derives CurrentPoints and EligibleAmount for the selected program and decides whether
        /// the redeem boxes accept input. EligibleAmount is zeroed first, so a missing customer or
        /// record leaves it 0 and CanUserEnterAmountOrPoint keeps its earlier value.
        /// </summary>
        private void EligibleValueCaluculaton(LoyaltyProgram loyaltyProgram)
        {
            this.EligibleAmount = 0;
            if (this.Model.PaymentWrapper.Customer is not null)
            {
                if (CustomerLoyaltyPoint is not null && loyaltyProgram is not null)
                {
                    // With the "ACTIVLOY" setting or program-wise display, CurrentPoints becomes
                    // this program's own balance: LoyaltyAmount for amount-based programs,
                    // LoyaltyPoints otherwise. Without either, it keeps the figure
                    // GetLoyaltyPrograms computed.
                    if (AppSettings.WebReporter.GetConfigBoolValues("ACTIVLOY") || AppSettings.WebReporter.CurrentBaseProduct.ShowLoyaltyProgramWiseLoyaltyPointInTender )
                    {
                        CurrentPoints = 0;
                        CurrentPoints = loyaltyProgram.IsAmountBased ? CustomerLoyaltyPoint.LoyaltyAmount : CustomerLoyaltyPoint.LoyaltyPoints;
                    }
                    // Balance times the slab factor, for example 500 points × 0.1 = 50 in
                    // currency.
                    EligibleAmount = DoubleHelper.RoundedDouble(CurrentPoints * ConversionFactor);
                    EligibleAmountWithCurrency = DoubleHelper.RoundedStringWithCurrency(CurrentPoints * ConversionFactor);
                    CanUserEnterAmountOrPoint = true;

                    if(SelectedLoyaltyProgram.MinimumRedeemPoint > 0)
                    {
                        ShowMinRedeemPoint = true;
                    }

                    // Below a positive MinimumRedeemPoint nothing may be redeemed: EligibleAmount
                    // drops to 0, entry is locked and the message gets the threshold in
                    // parentheses. For example, a minimum of 1000 with 500 points locks entry.
                    if (SelectedLoyaltyProgram.MinimumRedeemPoint > 0 && CurrentPoints < SelectedLoyaltyProgram.MinimumRedeemPoint)
                    {
                        EligibleAmount = 0;
                        CanUserEnterAmountOrPoint = false;
                        ValidationMessage = Resources.Extension_Insufficient_Redemption + $"({SelectedLoyaltyProgram.MinimumRedeemPoint})";
                    }
                }
            }            
        }

        /// <summary>
        /// Narrows the supplied programs to those the customer can redeem against and sets
        /// CurrentPoints. A program is kept when the customer has a record with its Id as
        /// LoyaltyCode and a positive balance of the program's kind. Without program-wise display
        /// the program must also be active.
        /// </summary>
        private void GetLoyaltyPrograms(IEnumerable<LoyaltyProgram> loyaltyPrograms)
        {

            var loyaltyPoints = (this.Model.PaymentWrapper.Customer as Customer).LoyaltyPoints;
            if (loyaltyPoints is not null && loyaltyPoints.Count > 0 && loyaltyPrograms?.Count() > 0)
            {
                if (AppSettings.WebReporter.CurrentBaseProduct.ShowLoyaltyProgramWiseLoyaltyPointInTender)
                {
                    // Where is deferred, so LoyaltyPrograms holds a query that is re-run against
                    // these lists each time it is counted or enumerated.
                    LoyaltyPrograms = loyaltyPrograms.Where(x => loyaltyPoints.Any(y => (y.LoyaltyCode == x.Id && ((x.IsAmountBased && y.LoyaltyAmount > 0) || (!x.IsAmountBased && y.LoyaltyPoints > 0)))));
                }
                else
                {
                    LoyaltyPrograms = loyaltyPrograms.Where(x => loyaltyPoints.Any(y => (y.LoyaltyCode == x.Id && ((x.IsAmountBased && y.LoyaltyAmount > 0) || (!x.IsAmountBased && y.LoyaltyPoints > 0)))) && x.IsActive);

                }
                // Without "ACTIVLOY", CurrentPoints sums LoyaltyPoints over records matching any
                // supplied program, including programs the filter above dropped. With it, the test
                // does not look at the record, so the first record's LoyaltyPoints is used
                // whenever any supplied program is active.
                if (!AppSettings.WebReporter.GetConfigBoolValues("ACTIVLOY"))
                {
                    CurrentPoints = loyaltyPoints.Where(x => loyaltyPrograms.Any(y => y.Id == x.LoyaltyCode)).Sum(y => y.LoyaltyPoints);
                }
                else
                {
                    CurrentPoints = loyaltyPoints.Where(x => loyaltyPrograms.Any(y => y.IsActive)).FirstOrDefault().LoyaltyPoints;
                }
            }

            // Also reached when the customer has no records or no programs were supplied, which
            // leaves LoyaltyPrograms null; in each case the invalid-program message is shown and
            // the payment invalidated.
            if (LoyaltyPrograms == null || LoyaltyPrograms.Count() == 0)
            {
                ValidationMessage = Resources.Customer_Invalid_LoyaltyProgram;
                ((LoyaltyPayment)this.Model).IsValidParameters = false;
            }
        }
    }
}
