/*
 * Turns the typed bill discount text into a checked BillDiscount, in either percentage or amount
 * mode, and enables OK only while that text passes. The constructor reads configuration to decide
 * which modes are offered, then starts from the cart's current mode and value. Every mode change
 * assigns UIBillDiscount to itself, so the current text is checked again against the new limit.
 * Limits come from ConfigurationFactory (global and user-wise maximum percentages and an optional
 * fixed amount cap) and from the cart totals. CanValidate reads the flag that the UIBillDiscount
 * setter leaves behind.
 */
using System.Linq;
using System;
using System.Windows;
using System.Windows.Input;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.DataAccess.Helpers;
using Evvevo.POS.WPF.Shared.ViewModel;

namespace Evvevo.POS.Platform.SalesCustomization.ViewModel
{
    public class BillDiscountViewModel : OkCancelViewModel<SalesCustomizationViewModel>
    {
        private string? maxDiscountInfoMessage = default;
        private int decimalPlaces;
        private bool isPercentage;
        private DiscountMode billDiscountMode;
        private double billDiscount = 0;
        /// <summary>
        /// False until the UIBillDiscount setter accepts a value; CanValidate reads it to enable
        /// OK.
        /// </summary>
        bool isInternalValidParameters;
        string? validationMessage;
        string? uiAmountSymbol;
        /// <summary>
        /// Raw text of the field. It can hold an over-limit or partial entry, while billDiscount
        /// keeps the last value that passed validation.
        /// </summary>
        string? uibillDiscount = "0.00";
        Visibility showPercentageOption = Visibility.Collapsed;
        Visibility showAmountOption = Visibility.Collapsed;
        private bool isAmount;
        private ICommand? switchDiscountPercenatgeCommand;
        private ICommand? switchDiscountAmountCommand;
        private bool rightToLeft;
        Visibility isValidMessage = Visibility.Collapsed;
        public BillDiscountViewModel(SalesCustomizationViewModel model, bool isVirtualKeyBoardRequired)
            : base(model)
        {
            // Falls back to 0 decimal places when ConfigurationFactory is null.
            DecimalPlaces = AppSettings.WebReporter.ConfigurationFactory?.RoundOffValue ?? 0;
            RightToLeft = ConfigFileResolver.ConfigInfo.RightToLeftNumericKeyboard;
            // Content must be set before IsAmount, because that setter reads CartSegment from it
            // to compute the amount limit.
            Content = model;
            // The mode flags are set before UIBillDiscount so the stored discount is checked under
            // the cart's mode; each of these setters also re-checks the default "0.00" text.
            IsPercentage = model.SalesCustomizationToClientBridge.BillDiscountMode == DiscountMode.Percentage;
            IsAmount = model.SalesCustomizationToClientBridge.BillDiscountMode == DiscountMode.Amount;
            // The cart's stored discount goes through the same validation as typed input, so
            // BillDiscount and the valid flag start from it.
            UIBillDiscount = DoubleHelper.RoundedString(model.SalesCustomizationToClientBridge.BillDiscount);
            // AllowedBillDiscountMode 0 offers both modes and 1 offers percentage. With
            // ThirdPartyLoginAccess on, AllowedUserBillDiscountMode must also be 0 or 1; otherwise
            // the user setting is ignored. Example: global 0, third-party login and user 2 hides
            // percentage.
            ShowPercentageOption = BoolHelper.ToVisibility((AppSettings.WebReporter.ConfigurationFactory.AllowedBillDiscountMode == 1 ||
                AppSettings.WebReporter.ConfigurationFactory.AllowedBillDiscountMode == 0) &&
                    ((!AppSettings.WebReporter.AppType.ThirdPartyLoginAccess || AppSettings.WebReporter.ConfigurationFactory.AllowedUserBillDiscountMode == 1)
                    || AppSettings.WebReporter.ConfigurationFactory.AllowedUserBillDiscountMode == 0));
            // Amount mode is hidden whenever invoices are split category-wise or with all
            // categories; otherwise it follows the percentage rule with 2 in place of 1.
            ShowAmountOption = (AppSettings.WebReporter.ConfigurationFactory.ShouldSplitMultiInvoiceCategoryWise() || AppSettings.WebReporter.ConfigurationFactory.ShouldSplitMultiInvoiceWithAllCategory()) ? Visibility.Collapsed :
                     BoolHelper.ToVisibility((AppSettings.WebReporter.ConfigurationFactory.AllowedBillDiscountMode == 2
                     || AppSettings.WebReporter.ConfigurationFactory.AllowedBillDiscountMode == 0) &&
                     ((!AppSettings.WebReporter.AppType.ThirdPartyLoginAccess || AppSettings.WebReporter.ConfigurationFactory.AllowedUserBillDiscountMode == 2)
                     || AppSettings.WebReporter.ConfigurationFactory.AllowedUserBillDiscountMode == 0));
            base.Content.SalesCustomizationToClientBridge.TotalModelGetTaxBeforeDiscountValue();
            IsVirtualKeyBoardRequired = isVirtualKeyBoardRequired.ToVisibility();
        }

        /// <summary>
        /// Both commands are created on first access and reused afterwards.
        /// </summary>
        public ICommand SwitchDiscountPercenatgeCommand => switchDiscountPercenatgeCommand ??= new RelayCommand(SwitchPercenatgeType);

        public ICommand SwitchDiscountAmountCommand => switchDiscountAmountCommand ??= new RelayCommand(SwitchAmountType);


        public Visibility IsVirtualKeyBoardRequired{ get; set; }

        public string? ValidationMessage
        {
            get { return validationMessage; }
            set
            {
                validationMessage = value;
                OnPropertyChanged(nameof(ValidationMessage));
            }
        }

        public string? UIAmountSymbol
        {
            get { return uiAmountSymbol; }
            set
            {
                uiAmountSymbol = value;
                OnPropertyChanged(nameof(UIAmountSymbol));
            }
        }

        public Visibility IsValidMessage
        {
            get { return isValidMessage; }
            set
            {
                isValidMessage = value;
                OnPropertyChanged(nameof(IsValidMessage));
            }
        }

        /// <summary>
        /// Setting true hides and clears any message. Setting false leaves the message to the
        /// caller, so empty text disables OK without showing a message.
        /// </summary>
        public bool IsInternalValidParameters
        {
            get { return isInternalValidParameters; }
            set
            {
                isInternalValidParameters = value;
                if (value)
                {
                    IsValidMessage = Visibility.Collapsed;
                    ValidationMessage = string.Empty;
                }
            }
        }

        public bool IsPercentage
        {
            get { return isPercentage; }
            set
            {
                isPercentage = value;
                // Clearing the flag leaves BillDiscountMode and the info message as they were.
                if (value)
                {
                    // Without third-party login the global MaxBillDiscount applies; with it, the
                    // smaller of the user-wise and global limits. Example: global 10 and user-wise
                    // 15 give 10.
                    double maxBillDiscount = !AppSettings.WebReporter.AppType.ThirdPartyLoginAccess ? AppSettings.WebReporter.ConfigurationFactory.MaxBillDiscount
                                                                : AppSettings.WebReporter.ConfigurationFactory.UserWiseMaxBillDiscount < AppSettings.WebReporter.ConfigurationFactory.MaxBillDiscount
                                                                    ? AppSettings.WebReporter.ConfigurationFactory.UserWiseMaxBillDiscount : AppSettings.WebReporter.ConfigurationFactory.MaxBillDiscount;
                    MaxDiscountInfoMessage = Resources.Max + ": " + maxBillDiscount + "%";
                    BillDiscountMode = DiscountMode.Percentage;
                }
                OnPropertyChanged(nameof(IsPercentage));
                // Re-runs validation of the current text under the new mode, which updates
                // BillDiscount and the valid flag.
                UIBillDiscount = uibillDiscount;
            }
        }

        public bool IsAmount
        {
            get { return isAmount; }
            set
            {
                isAmount = value;
                if (value)
                {
                    // Setting IsPercentage false here triggers one re-validation before this
                    // setter recomputes the amount limit.
                    IsPercentage = false;
                    // Total tax minus its inclusive part.
                    double taxIncludedAmount = (base.Content.CartSegment.TotalTaxAmount - base.Content.CartSegment.TotalInclusiveTaxAmount);
                    // Limit = (pre-tax price, plus all tax unless ThirdPartyLoginAccess is on and
                    // the POSCONFIG value is false, rounded, minus item, scheme, special and flat
                    // item discounts) × the smaller of the user-wise and global percentages,
                    // whatever ThirdPartyLoginAccess is. Example: price 1000, inclusive tax 50,
                    // total tax 80, discounts 40 and 10% give (1000+50+30−40)×0.10 = 104.
                    double maxBillDiscountAmt = (
                            (DoubleHelper.RoundedDouble(base.Content.CartSegment.TotalPriceWithoutTax + (!(AppSettings.WebReporter.AppType.ThirdPartyLoginAccess && !JsonHelper.GetConfigValue(AppSettings.WebReporter.GetConfigStringValues("POSCONFIG"))) ? base.Content.CartSegment.TotalInclusiveTaxAmount + taxIncludedAmount : 0)) -
                            (base.Content.CartSegment.TotalItemDiscountAmount + base.Content.CartSegment.TotalSchemeItemDiscountAmount + base.Content.CartSegment.TotalSpecialItemDiscountAmount + base.Content.CartSegment.TotalFlatItemDiscountAmount))
                            * (AppSettings.WebReporter.ConfigurationFactory.UserWiseMaxBillDiscount < AppSettings.WebReporter.ConfigurationFactory.MaxBillDiscount
                                    ? AppSettings.WebReporter.ConfigurationFactory.UserWiseMaxBillDiscount : AppSettings.WebReporter.ConfigurationFactory.MaxBillDiscount) / 100);
                    MaxDiscountInfoMessage = Resources.Max + ": " + maxBillDiscountAmt.RoundedStringWithCurrency();
                    BillDiscountMode = DiscountMode.Amount;
                }
                OnPropertyChanged(nameof(IsAmount));
                // The currency suffix is set on every assignment, whether true or false.
                UIAmountSymbol = string.Format(" (" + ConfigFileResolver.ConfigInfo.Currency + ")");
                UIBillDiscount = uibillDiscount;
            }

        }

        public int DecimalPlaces
        {
            get { return decimalPlaces; }
            set
            {
                decimalPlaces = value;
                OnPropertyChanged(nameof(DecimalPlaces));
            }
        }

        public bool RightToLeft
        {
            get { return rightToLeft; }
            set
            {
                rightToLeft = value;
                OnPropertyChanged(nameof(RightToLeft));
            }
        }

        public double BillDiscount
        {
            get { return billDiscount; }
            set
            {
                billDiscount = value;
                OnPropertyChanged(nameof(BillDiscount));
            }
        }

        public DiscountMode BillDiscountMode
        {
            get { return billDiscountMode; }
            set
            {
                billDiscountMode = value;
                OnPropertyChanged(nameof(BillDiscountMode));
            }
        }

        public string? MaxDiscountInfoMessage
        {
            get { return maxDiscountInfoMessage; }
            set
            {
                maxDiscountInfoMessage = value;
                OnPropertyChanged(nameof(MaxDiscountInfoMessage));
            }
        }

        public string? UIBillDiscount
        {
            get
            {
                return uibillDiscount;
            }
            set
            {
                // Empty text and a lone "." are stored but disable OK without a message, so the
                // user can clear the field or start a decimal.
                if (string.IsNullOrEmpty(value))
                {
                    uibillDiscount = value;
                    IsInternalValidParameters = false;
                }
                else if (value == ".")
                {
                    uibillDiscount = value;
                    IsInternalValidParameters = false;
                }

                // Text with a minus sign, more than one dot, or failing StringHelper.CheckDigits
                // is not stored.
                if (!(string.IsNullOrEmpty(value)) && !value.Contains("-") && value.Count(x => x == '.') <= 1 && StringHelper.CheckDigits(value))
                {
                    // The text is stored before the limit checks, so an over-limit entry stays
                    // visible while BillDiscount keeps its last accepted value.
                    uibillDiscount = value;
                    double enteredDiscount = DoubleHelper.ConvertDouble(value);

                    double maxBillDiscount = !AppSettings.WebReporter.AppType.ThirdPartyLoginAccess ? AppSettings.WebReporter.ConfigurationFactory.MaxBillDiscount
                            : AppSettings.WebReporter.ConfigurationFactory.UserWiseMaxBillDiscount < AppSettings.WebReporter.ConfigurationFactory.MaxBillDiscount
                                                                    ? AppSettings.WebReporter.ConfigurationFactory.UserWiseMaxBillDiscount : AppSettings.WebReporter.ConfigurationFactory.MaxBillDiscount;

                    double taxIncludedAmount = (base.Content.CartSegment.TotalTaxAmount - base.Content.CartSegment.TotalInclusiveTaxAmount);
                    // Same formula as in IsAmount, but scaled by the percentage limit chosen just
                    // above.
                    double maxBillDiscountAmt = (
                            (DoubleHelper.RoundedDouble(base.Content.CartSegment.TotalPriceWithoutTax + (!(AppSettings.WebReporter.AppType.ThirdPartyLoginAccess && !JsonHelper.GetConfigValue(AppSettings.WebReporter.GetConfigStringValues("POSCONFIG"))) ? base.Content.CartSegment.TotalInclusiveTaxAmount + taxIncludedAmount : 0)) -
                            (base.Content.CartSegment.TotalItemDiscountAmount + base.Content.CartSegment.TotalSchemeItemDiscountAmount + base.Content.CartSegment.TotalSpecialItemDiscountAmount + base.Content.CartSegment.TotalFlatItemDiscountAmount))
                            * maxBillDiscount / 100);

                    // Used as a ceiling only when a fixed MaxBillDiscountAmount is configured.
                    double postTotalBillAmnt = DoubleHelper.RoundedDouble(
                                    base.Content.SalesCustomizationToClientBridge.TotalModelTotalAmount +
                                    base.Content.SalesCustomizationToClientBridge.TotalModelTotalBillDiscountAmount);
                    // A percentage above the limit is rejected with a message that names it.
                    // Example: with limit 10, an entry of 12 fails and 10 passes.
                    if (IsPercentage && enteredDiscount > maxBillDiscount)
                    {
                        IsInternalValidParameters = false;
                        MaxDiscountInfoMessage = Resources.Max + ": " + maxBillDiscount + "%";
                        IsValidMessage = Visibility.Visible;
                        ValidationMessage = Resources.Discount_Validation_Msg + maxBillDiscount + "%";
                    }
                    else if (IsAmount && BillDiscountMode == DiscountMode.Amount &&
                        ((enteredDiscount > maxBillDiscountAmt && AppSettings.WebReporter.ConfigurationFactory.MaxBillDiscountAmount == 0) ||
                        (AppSettings.WebReporter.ConfigurationFactory.MaxBillDiscountAmount > 0 && (enteredDiscount > AppSettings.WebReporter.ConfigurationFactory.MaxBillDiscountAmount || enteredDiscount > postTotalBillAmnt))))
                    {
                        // With MaxBillDiscountAmount 0, the percentage-derived amount is the only
                        // ceiling. Above 0, both the fixed cap and postTotalBillAmnt apply. The
                        // messages are tried in that order, so when both are exceeded only the cap
                        // is named.
                        MaxDiscountInfoMessage = Resources.Max + ": " + maxBillDiscountAmt.RoundedStringWithCurrency();
                        IsInternalValidParameters = false;
                        if (enteredDiscount > maxBillDiscountAmt && AppSettings.WebReporter.ConfigurationFactory.MaxBillDiscountAmount == 0)
                        {
                            IsValidMessage = Visibility.Visible;
                            ValidationMessage = Resources.DiscountAmt_ValidationMsg + maxBillDiscountAmt.RoundedStringWithCurrency();
                        }
                        else if (AppSettings.WebReporter.ConfigurationFactory.MaxBillDiscountAmount > 0 && (enteredDiscount > AppSettings.WebReporter.ConfigurationFactory.MaxBillDiscountAmount))
                        {
                            IsValidMessage = Visibility.Visible;
                            ValidationMessage = Resources.DiscountAmt_ValidationMsg + AppSettings.WebReporter.ConfigurationFactory.MaxBillDiscountAmount.RoundedStringWithCurrency();
                        }
                        else if (AppSettings.WebReporter.ConfigurationFactory.MaxBillDiscountAmount > 0 && enteredDiscount > postTotalBillAmnt)
                        {
                            IsValidMessage = Visibility.Visible;
                            ValidationMessage = Resources.DiscountAmt_ValidationMsg + postTotalBillAmnt.RoundedStringWithCurrency();
                        }
                    }
                    else if (enteredDiscount >= 0)
                    {
                        // Any non-negative value that passed the checks becomes BillDiscount and
                        // enables OK.
                        uibillDiscount = value;
                        BillDiscount = DoubleHelper.ConvertDouble(value);
                        IsInternalValidParameters = true;
                    }
                    else if (Convert.ToInt32(enteredDiscount) == 0)
                    {
                        // Reached only for a negative converted value that rounds to zero; the
                        // discount is then stored as 0.
                        uibillDiscount = value;
                        BillDiscount = 0;
                        IsInternalValidParameters = true;
                    }
                }
                // Fires even for rejected text, so bindings can re-read the unchanged previous
                // value.
                OnPropertyChanged(nameof(UIBillDiscount));
            }
        }

        public Visibility ShowPercentageOption
        {
            get { return showPercentageOption; }
            set
            {
                showPercentageOption = value;
                OnPropertyChanged(nameof(ShowPercentageOption));
            }
        }

        public Visibility ShowAmountOption
        {
            get { return showAmountOption; }
            set
            {
                showAmountOption = value;
                OnPropertyChanged(nameof(ShowAmountOption));
            }

        }

        protected override bool CanValidate(Window? w)
        {
            // OK is enabled only when the base check passes and the last entered text was
            // accepted.
            return base.CanValidate(w) && IsInternalValidParameters;
        }

        public void SwitchPercenatgeType()
        {
            // When the option is hidden the command does nothing.
            if (ShowPercentageOption == Visibility.Visible)
            {
                // Percentage is set first, so the mode and info message are in place before
                // IsAmount false re-validates the text.
                IsPercentage = true;
                IsAmount = false;
            }
        }

        public void SwitchAmountType()
        {
            if (ShowAmountOption == Visibility.Visible)
            {
                // IsAmount true sets IsPercentage false again and recomputes the amount limit.
                IsPercentage = false;
                IsAmount = true;
            }
        }
    }
}
