/*
 * Validates the price and item discount typed into a line-item edit view, and exposes bindable
 * properties for discount mode, messages and price levels. The UIDiscount setter parses the text,
 * writes the discount onto the Product behind Model.Product, refreshes the max-discount and
 * warning messages, and then reruns the discount, quantity and internal validity checks.
 * IsPriceValidParameters checks the entered price against settings-driven rules such as the MRP
 * ceiling, cost floor, minimum selling price and per-unit discount, and ValidPriceCheck stores its
 * result in IsvalidPriceLevel. IsAmount and IsPercentage drive BillDiscountMode, which is copied
 * onto the product's DiscountMode string that the price rules read back. Choosing a price level
 * marks the product for item-wise price-level handling, which in turn can switch off the price
 * rules.
 */
using Evvevo.POS.BillGridCustomizations.LineItemEdit.Model;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.WPF.Shared.ExtensionHelper;
using Evvevo.POS.WPF.Shared.ViewModel;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.Core.Properties;


namespace Evvevo.POS.BillGridCustomizations.LineItemEdit.WPF.ViewModel
{
    public partial class LineItemEditConfigurationViewModel : ViewModelBase<Core.Extension.BillGridCustomizationBase>, IBillGridCustomizationViewModel
    {
        /// <summary>
        /// Returns true at once when no price is shown or the product is free. Empty text and a
        /// lone "." fail. The numeric rules below run only when the text has no "-", at most one
        /// dot and passes CheckDigits. Each rule returns false on its own, so the first rule broken
        /// decides the result.
        /// </summary>
        public bool IsPriceValidParameters(bool isPriceEdit = false)
        {
            if (IsPriceAvailable && !(Model.Product as Product).IsFree)
            {
                if (string.IsNullOrEmpty(uiPrice))
                    return false;
                if (uiPrice == ".")
                    return false;
                if (!uiPrice.Contains("-") && uiPrice.Count(x => x == '.') <= 1 && uiPrice.CheckDigits(false, 0))
                {
                    // The skip flag is true when the product has a SelectedConversion, when its
                    // offer is Happy_Purchase, or when an item-wise price level is applied and the
                    // call is neither a price edit nor from the constructor. While it is true,
                    // every rule below is bypassed and the method returns true.
                    var isSkipValidationBasedonDiscountOrPriceLevel = !((Model.Product as Product).SelectedConversion == null && (Model.Product as Product).OfferAppliedType != OfferType.Happy_Purchase) || ((Model.Product as Product).IsItemWisePriceLevelApplied && !isPriceEdit && !this.isCallFromConstructor);
                    var enteredPrice = (uiPrice.ConvertDouble());
                    var minSellingPrice = (Model.Product as Product).MinSellingPrice;

                    // The setting pair works like this: without third-party login,
                    // RateEditAllowMrpValidation alone turns on the MRP ceiling. With third-party
                    // login, the ceiling applies only when UserMaxPrice is 2. Items whose
                    // PreparationStatus is "Child" are exempt.
                    if (!isSkipValidationBasedonDiscountOrPriceLevel && (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess || AppSettings.WebReporter.ConfigurationFactory.RateEditAllowMrpValidation) && (!AppSettings.WebReporter.AppType.ThirdPartyLoginAccess || AppSettings.WebReporter.ConfigurationFactory.UserMaxPrice == 2) && (Model.Product as Product).PreparationStatus != "Child")
                    {
                        if (enteredPrice > MRP)
                            return false;
                    }
                    // Same pattern for the cost floor. SellingRateShouldNotBeLessThanPurchasePrice
                    // governs it without third-party login, and UserMinPrice == 1 governs it with
                    // it.
                    if (!isSkipValidationBasedonDiscountOrPriceLevel && ((AppSettings.WebReporter.AppType.ThirdPartyLoginAccess || AppSettings.WebReporter.ConfigurationFactory.SellingRateShouldNotBeLessThanPurchasePrice) && (!AppSettings.WebReporter.AppType.ThirdPartyLoginAccess || AppSettings.WebReporter.ConfigurationFactory.UserMinPrice == 1) && (Model.Product as Product).PreparationStatus != "Child"))
                    {
                        if (enteredPrice < (Model.Product as Product).Cost)
                        {
                            return false;
                        }
                    }
                    // The landing-cost setting is compared against the same Cost field as the
                    // purchase-price rule above.
                    if (!isSkipValidationBasedonDiscountOrPriceLevel && (AppSettings.WebReporter.ConfigurationFactory.SellingRateShouldNotBeLessThanLandingCost) && (Model.Product as Product).PreparationStatus != "Child")
                    {
                        if (enteredPrice < (Model.Product as Product).Cost)
                        {
                            return false;
                        }
                    }
                    // Applies only when the product opts in with ValidateMinSellingPrice == 1 and
                    // has a positive minimum. For example, minimum 50 and entered 45 gives false.
                    if (!isSkipValidationBasedonDiscountOrPriceLevel && (Model.Product as Product).ValidateMinSellingPrice == 1 && minSellingPrice > 0 && enteredPrice < minSellingPrice)
                    {
                        return false;
                    }
                    // In amount mode, the discount spread per unit must not exceed the unit price.
                    // For example, ItemDiscountAmount 30 over quantity 2 is 15 per unit, so an
                    // entered price of 12 fails.
                    if (!isSkipValidationBasedonDiscountOrPriceLevel && (Model.Product as Product).DiscountMode == DiscountMode.Amount.ToString() && DoubleHelper.RoundedDouble(ItemDiscountAmount / (Model.Product as Product).Quantity) > enteredPrice)
                    {
                        return false;
                    }
                    // A manually applied special offer is held to the same per-unit limit, using
                    // its own discount amount without rounding.
                    if (!isSkipValidationBasedonDiscountOrPriceLevel && (Model.Product as Product).IsManualSpecialOfferApplied && (Model.Product as Product).SpecialOfferItemDiscountAmount > 0 && (Model.Product as Product).SpecialOfferItemDiscountAmount / (Model.Product as Product).Quantity > enteredPrice)
                    {
                        return false;
                    }
                    // Child items may not be priced at zero; other items may.
                    if (!isSkipValidationBasedonDiscountOrPriceLevel && (Model.Product as Product).PreparationStatus == "Child" && enteredPrice == 0)
                    {
                        return false;
                    }
                }
            }
            return true;

        }
        /// <summary>
        /// Written by ValidPriceCheck. It raises no change notification, so bindings do not see
        /// updates to it.
        /// </summary>
        public bool IsvalidPriceLevel
        {
            get;set;
        }

        public string UIAmountSymbol
        {
            get
            {
                return uiAmountSymbol;
            }
            set
            {
                uiAmountSymbol = value;
                OnPropertyChanged("UIAmountSymbol");
            }
        }

        public string DiscountValidationMessage
        {
            get
            {
                return discountValidationMessage;
            }
            set
            {
                discountValidationMessage = value;
                OnPropertyChanged("DiscountValidationMessage");
            }
        }
        public string MaxDiscountInfoMessage
        {
            get
            {
                return maxDiscountInfoMessage;
            }
            set
            {
                maxDiscountInfoMessage = value;
                OnPropertyChanged("MaxDiscountInfoMessage");
            }
        }
        public Visibility IsValidMessageForDiscount
        {
            get
            {
                return isValidMessageForDiscount;
            }
            set
            {
                isValidMessageForDiscount = value;
                OnPropertyChanged("IsValidMessageForDiscount");
            }
        }



        public Visibility ShowItemDiscountVisibility
        {
            get
            {
                return showItemDiscountVisibility;
            }
            set
            {
                showItemDiscountVisibility = value;
                OnPropertyChanged("ShowItemDiscountVisibility");
            }
        }

        public bool IsItemDiscountAvailable
        {
            get
            {
                return isItemDiscountAvailable;
            }
            set
            {
                isItemDiscountAvailable = value;
                OnPropertyChanged("IsItemDiscountAvailable");
            }

        }



        public bool IsDiscountAsAmount
        {
            get
            {
                return isDiscountAsAmount;
            }
            set
            {
                isDiscountAsAmount = value;
                OnPropertyChanged("IsDiscountAsAmount");
            }
        }

        /// <summary>
        /// Setting true switches BillDiscountMode to Percentage, and setting false leaves the mode
        /// alone. Reassigning UIDiscount to its own value reruns that setter, so the messages and
        /// checks are rebuilt for the new mode.
        /// </summary>
        public bool IsPercentage
        {
            get
            {
                return isPercentage;
            }
            set
            {
                isPercentage = value;
                if (value) { BillDiscountMode = DiscountMode.Percentage; }
                OnPropertyChanged("IsPercentage");
                UIDiscount = uiDiscount;

            }
        }

        /// <summary>
        /// The mode is copied onto the product as a string, which IsPriceValidParameters and the
        /// UIDiscount setter compare against DiscountMode.Amount.ToString().
        /// </summary>
        public DiscountMode BillDiscountMode
        {
            get
            {
                return billDiscountMode;
            }
            set
            {
                billDiscountMode = value;
                (Model.Product as Product).DiscountMode = value.ToString();
                OnPropertyChanged("BillDiscountMode");
            }
        }

        public bool IsAmount
        {
            get
            {
                return isAmount;
            }
            set
            {
                isAmount = value;
                if (value) { BillDiscountMode = DiscountMode.Amount; }
                OnPropertyChanged("IsAmount");
                // The currency suffix is set whenever IsAmount is assigned, whether to true or
                // false.
                UIAmountSymbol = " (" + ConfigFileResolver.ConfigInfo.Currency + ")";
                UIDiscount = uiDiscount;
            }
        }

        /// <summary>
        /// The text is sorted into four cases: empty, a lone ".", well-formed digits, or anything
        /// else. Text in the last case leaves the stored value unchanged, but the checks and the
        /// change notification at the end still run for it.
        /// </summary>
        public string UIDiscount
        {
            get
            {
                return uiDiscount;
            }
            set
            {
                // Clearing the text removes both forms of discount from the product and shows only
                // the allowed maximum.
                if (string.IsNullOrEmpty(value))
                {
                    uiDiscount = value;
                    (Model.Product as Product).ItemDiscountPercentage = 0;
                    (Model.Product as Product).ItemDiscountAmount = 0;
                    if (IsPercentage)
                    {
                        MaxDiscountInfoMessage = Resources.Max + ": " + maxDisCount.ToString() + "%";
                    }
                    else if (IsAmount)
                    {
                        // Quantity is made positive, so a negative-quantity line still gets a
                        // positive cap.
                        var qty = Quantity.ConvertDouble() < 0 ? Quantity.ConvertDouble() * -1 : Quantity.ConvertDouble();
                        // The amount cap is price × |quantity| × max percent / 100. For example,
                        // 200 × 3 × 10 / 100 gives 60.
                        var maxDiscount = (UIPrice.ConvertDouble() * qty * maxDisCount / (100d)).RoundedDouble();
                        MaxDiscountInfoMessage = Resources.Max + ": " + maxDiscount.RoundedStringWithCurrency();
                    }
                }
                else if (value == ".")
                {
                    // A lone "." is kept so the user can go on typing a decimal. The product is
                    // not touched.
                    uiDiscount = value;
                }
                else if (!value.Contains("-") && value.Count(x => x == '.') <= 1 && value.CheckDigits(false, 0))
                {
                    uiDiscount = value;
                    var discount = value.ConvertDouble();
                    var qty = Quantity.ConvertDouble() < 0 ? Quantity.ConvertDouble() * -1 : Quantity.ConvertDouble();
                    var maximumDiscount = (UIPrice.ConvertDouble() * qty * maxDisCount / (100d)).RoundedDouble();
                    if (IsPercentage)
                    {
                        MaxDiscountInfoMessage = Resources.Max + ": " + maxDisCount.ToString() + "%";
                    }
                    else if (IsAmount)
                    {
                        MaxDiscountInfoMessage = Resources.Max + ": " + maximumDiscount.RoundedStringWithCurrency();
                    }
                    // Over the percentage cap, only the warning is shown and nothing is written to
                    // the product.
                    if (IsPercentage && discount > maxDisCount)
                    {
                        IsValidMessageForDiscount = Visibility.Visible;
                        DiscountValidationMessage = Resources.Discount_Validation_Msg + maxDisCount.ToString() + "%";
                        MaxDiscountInfoMessage = Resources.Max + ": " + maxDisCount.ToString() + "%";
                    }
                    else if (IsAmount && discount > maximumDiscount)
                    {
                        // Over the amount cap, the warning is shown and the entered amount is
                        // still recorded on the product and in ItemDiscountAmount.
                        IsValidMessageForDiscount = Visibility.Visible;
                        DiscountValidationMessage = Resources.DiscountAmt_ValidationMsg + maximumDiscount.RoundedStringWithCurrency();
                        MaxDiscountInfoMessage = Resources.Max + ": " + maximumDiscount.RoundedStringWithCurrency();
                        (Model.Product as Product).ItemDiscountAmount = value.ConvertDouble();
                        ItemDiscountAmount = discount;
                    }
                    else if (discount >= 0)
                    {
                        uiDiscount = value;
                        // Exactly one form of discount is stored: the one for the current mode is
                        // set and the other is zeroed.
                        if (IsPercentage)
                        {
                            (Model.Product as Product).ItemDiscountPercentage = value.ConvertDouble();
                            (Model.Product as Product).ItemDiscountAmount = 0;
                        }
                        else
                        {
                            (Model.Product as Product).ItemDiscountAmount = value.ConvertDouble();
                            (Model.Product as Product).ItemDiscountPercentage = 0;
                        }
                        // When item-wise price-list discounts apply, an amount-mode discount, or a
                        // percentage that differs from PriceListDiscount, marks the line as a
                        // manual discount. It also stops the price level from being reapplied.
                        if (AppSettings.WebReporter.AppType.IsPriceListItemWiseDiscApplicable && ((Model.Product as Product).DiscountMode == DiscountMode.Amount.ToString() || (Model.Product as Product).PriceListDiscount != discount))
                        {
                            (Model.Product as Product).ItemPLDiscMode = ItemDiscMode.ManualDiscount;
                            (Model.Product as Product).InvokeSetPriceLevel = false;
                        }
                        IsValidMessageForDiscount = Visibility.Collapsed;
                        DiscountValidationMessage = string.Empty;
                        ItemDiscountAmount = (Model.Product as Product).ItemDiscountAmount;
                        // Price validity depends on ItemDiscountAmount through the per-unit
                        // discount rule, so the price is refreshed and rechecked after the
                        // discount changes.
                        RefreshPriceUI(UIPrice, false, false);
                        ValidPriceCheck();
                    }

                }

                // These checks run after every branch, including rejected text, so the validity
                // flags always match the current state.
                ValidDiscountCheck();
                IsValidRefreshDiscountCheck();
                IsValidQtyCheck();
                SetInternalValidParameters();
                OnPropertyChanged("UIDiscount");
            }
        }
        /// <summary>
        /// Applies the same limits as the UIDiscount setter but changes nothing. It returns true
        /// when item discounts are unavailable or the text is empty, and false for a lone "." or a
        /// value over the cap. For example, cap 10% and 12 entered in percentage mode gives false.
        /// </summary>
        public bool IsDiscountValidParameters()
        {
            if (IsItemDiscountAvailable)
            {
                if (string.IsNullOrEmpty(uiDiscount))
                    return true;
                if (uiDiscount == ".")
                    return false;
                if (!uiDiscount.Contains("-") && uiDiscount.Count(x => x == '.') <= 1 && uiDiscount.CheckDigits(false, 0))
                {
                    var discount = uiDiscount.ConvertDouble();
                    var qty = Quantity.ConvertDouble() < 0 ? Quantity.ConvertDouble() * -1 : Quantity.ConvertDouble();
                    var maximumDiscount = (UIPrice.ConvertDouble() * qty * maxDisCount / (100d)).RoundedDouble();

                    if (IsPercentage && discount > maxDisCount)
                    {
                        return false;
                    }
                    else if (IsAmount && discount > maximumDiscount)
                    {
                        return false;
                    }
                    else if (discount >= 0)
                    {
                        return true;
                    }

                }
            }
            return true;

        }
        public bool IsValidDiscount
        {
            get;
            set;
        }

        /// <summary>
        /// Stores the side-effect-free check in IsValidDiscount; the UIDiscount setter calls this
        /// after every edit.
        /// </summary>
        public void ValidDiscountCheck()
        {
            IsValidDiscount = IsDiscountValidParameters();
        }

        public bool ShowPercentageOption
        {
            get
            {
                return showPercentageOption;
            }
            set
            {
                showPercentageOption = value;
                OnPropertyChanged("ShowPercentageOption");
            }
        }

        public bool ShowAmountOption
        {
            get
            {
                return showAmountOption;
            }
            set
            {
                showAmountOption = value;
                OnPropertyChanged("ShowAmountOption");
            }
        }

        /// <summary>
        /// A new command is built on every access. Its string parameter picks the discount mode.
        /// </summary>
        ICommand IBillGridCustomizationViewModel.ShortcutCommand => new RelayCommand<string>(SwitchDiscountType);



        /// <summary>
        /// The user limit comes from GetUserDoubleValues with 100 as the default, read under
        /// "ORDER_MAXDISC" for sales orders and "MAXDISC" otherwise. The lower of that limit and
        /// the product's MaxItemDiscountPercentage wins. For example, a user limit of 15 and a
        /// product limit of 20 gives 15.
        /// </summary>
        private double GetMaxDiscountPercentage()
        {
            double result = 100d;
            double userRestictionMaxDiscount = Model.CartType == CartType.SalesOrder ? AppSettings.WebReporter.GetUserDoubleValues(result, "ORDER_MAXDISC") : AppSettings.WebReporter.GetUserDoubleValues(result, "MAXDISC");
            if (userRestictionMaxDiscount < (Model.Product as Product).MaxItemDiscountPercentage)
            {
                result = userRestictionMaxDiscount;
            }
            else
            {
                result = (Model.Product as Product).MaxItemDiscountPercentage;
            }
            return result;
        }

        /// <summary>
        /// "Amount" selects amount mode only while the amount option is shown; any other value
        /// selects percentage. The new mode is set true before the old one is set false. The second
        /// setter then reruns UIDiscount with only the new mode set, so the final validation uses
        /// it.
        /// </summary>
        private void SwitchDiscountType(string value)
        {
            if (value == "Amount" && ShowAmountOption)
            {
                IsAmount = true;
                IsPercentage = false;
            }
            else
            {
                IsPercentage = true;
                IsAmount = false;
            }
        }


        /// <summary>
        /// Created on first access and cached in the backing field.
        /// </summary>
        public ICommand ResetPriceLevelCommand
        { get { return resetPriceLevelCommand ?? (resetPriceLevelCommand = new RelayCommand(RemovePriceList)); } }

        /// <summary>
        /// A null level leaves the product unchanged. Id -1 only records the id. Any other id marks
        /// an item-wise price level and resets EditedPrice to the current Price with the price-edit
        /// flag cleared. That item-wise flag can later bypass the rules in IsPriceValidParameters.
        /// </summary>
        public PriceLevel SelectedPriceLevel
        {
            get
            {
                return selectedPriceLevel;
            }
            set
            {
                selectedPriceLevel = value;
                if (value != null)
                {
                    (Model.Product as Product).PriceLevelId = value.Id;
                    if (value.Id != -1)
                    {
                        (Model.Product as Product).IsItemWisePriceLevelApplied = true;
                        (Model.Product as Product).InvokeSetPriceLevel = true;
                        (Model.Product as Product).EditedPrice = (Model.Product as Product).Price;
                        (Model.Product as Product).IsPriceEditApplied = false;
                    }
                }
                OnPropertyChanged("SelectedPriceLevel");
                SetInternalValidParameters();
            }
        }

        /// <summary>
        /// Keeps IsvalidPriceLevel in step with the price rules; isPriceEdit is passed on because
        /// it affects the skip flag.
        /// </summary>
        private void ValidPriceCheck(bool isPriceEdit = false)
        {
            IsvalidPriceLevel = IsPriceValidParameters(isPriceEdit);
        }
        public Visibility ShowRemovePricelevelButton
        {
            get
            {
                return showRemovePricelevelButton;
            }
            set
            {
                showRemovePricelevelButton = value;
                OnPropertyChanged("ShowRemovePricelevelButton");
            }
        }

        public Visibility ShowPriceLevelVisibility
        {
            get
            {
                return showPriceLevelVisibility;
            }
            set
            {
                showPriceLevelVisibility = value;
                OnPropertyChanged("ShowPriceLevelVisibility");
            }
        }

        public bool IsPriceLevelAvailable
        {
            get
            {
                return isPriceLevelAvailable;
            }
            set
            {
                isPriceLevelAvailable = value;
                OnPropertyChanged("IsPriceLevelAvailable");
            }
        }

        /// <summary>
        /// Assigning a new collection raises the change notification. Edits inside the collection
        /// rely on the collection's own events.
        /// </summary>
        public ObservableCollection<PriceLevel> PriceLevels
        {
            get
            {
                return priceLevels;
            }
            set
            {
                priceLevels = value;
                OnPropertyChanged("PriceLevels");
            }
        }
    }
}
