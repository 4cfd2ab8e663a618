/*
 * Handles the special-offer discount input, the Sale/Free/Return processing-type switches, the
 * more-details toggle and password-gated editing for the line item whose Product sits in
 * Model.Product. The UISpecialOfferDiscount setter parses the typed text and caps it at a
 * percentage limit or at a per-unit amount derived from that limit. It writes accepted values to
 * the Product, then refreshes validity through SetSpecialOfferValidParameters and
 * SetInternalValidParameters. IsSpecialOfferValidParameters repeats the same checks on the stored
 * text without side effects, so SetAllValidParameters can recompute validity on its own. Sale,
 * Free and Return rewrite quantity sign, price, discount and flags on the same Product and show or
 * hide editing sections; Free saves the edited price in PreviousEditedPrice, and Sale and Return
 * restore it.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Evvevo.POS.BillGridCustomizations.LineItemEdit.Model;
using Evvevo.POS.Core.Domain.Interfaces;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.WPF.Shared.ExtensionHelper;
using Evvevo.POS.WPF.Shared.ViewModel;

namespace Evvevo.POS.BillGridCustomizations.LineItemEdit.WPF.ViewModel
{
    public partial class LineItemEditConfigurationViewModel : ViewModelBase<BillGridCustomizationBase>, IBillGridCustomizationViewModel
    {
        #region Special Offer Discount Properties

        // Special OfferDiscount Properties

        public string UISpecialOfferDiscount
        {
            get => uiSpecialOfferDiscount;
            set
            {
                // Empty input clears the product's per-unit special-offer discount to 0 and
                // refreshes only the maximum hint; the validation message is left as it was.
                if (string.IsNullOrEmpty(value))
                {
                    uiSpecialOfferDiscount = value;
                    (Model.Product as Product).SpecialOfferItemDiscountAmountPerVolume = 0;
                    if (IsPercentageForSpecialOffer)
                    {
                        MaxSpecialOfferDiscountInfoMessage = Resources.Max + ": " + maxSpecialOfferDisCount + "%)";
                    }
                    else if (IsAmountForSpecialOffer)
                    {
                        var product = (Product)Model.Product;
                        // The amount cap is the unit price times the maximum percentage over 100,
                        // e.g. Total 200, TotalVolume 4, max 10 gives 200 / 4 * 10 / 100 = 5; a
                        // TotalVolume of 0 or less divides by 1 instead.
                        var discountPercentageValue = product.Total / (product.TotalVolume > 0 ? product.TotalVolume : 1) * maxSpecialOfferDisCount / 100;
                        MaxSpecialOfferDiscountInfoMessage = Resources.Max + ": " + DoubleHelper.RoundedStringWithCurrency(discountPercentageValue);
                    }
                }
                else if (value == ".")
                {
                    // A lone "." is kept so a decimal can still be typed, but nothing is written
                    // to the product, and IsSpecialOfferValidParameters treats this text as
                    // invalid.
                    uiSpecialOfferDiscount = value;
                }
                else
                {
                    // Text with a minus sign, more than one dot or failing
                    // StringHelper.CheckDigits is dropped: the field keeps its previous text,
                    // though OnPropertyChanged is still raised at the end.
                    if (!value.Contains("-") && value.Count(x => x == '.') <= 1 && StringHelper.CheckDigits(value))
                    {
                        // The text is stored before the range check, so an over-limit entry stays
                        // visible next to its validation message while the product keeps its
                        // previous discount.
                        uiSpecialOfferDiscount = value;
                        var enteredValue = DoubleHelper.ConvertDouble(value);
                        var product = (Product)Model.Product;
                        var discountPercentageValue = product.Total / (product.TotalVolume > 0 ? product.TotalVolume : 1) * maxSpecialOfferDisCount / 100;

                        if (IsPercentageForSpecialOffer)
                        {
                            MaxSpecialOfferDiscountInfoMessage = Resources.Max + ": " + maxSpecialOfferDisCount + "%)";
                        }
                        else if (IsAmountForSpecialOffer)
                        {
                            MaxSpecialOfferDiscountInfoMessage = Resources.Max + ": " + DoubleHelper.RoundedStringWithCurrency(discountPercentageValue);
                        }

                        // Percentage mode example: with a maximum of 10, entering 12 shows the
                        // message and leaves SpecialOfferItemDiscountAmountPerVolume unchanged.
                        if (IsPercentageForSpecialOffer && enteredValue > maxSpecialOfferDisCount)
                        {
                            IsValidMessageForSpecialOffer = Visibility.Visible;
                            SpecialOfferValidationMessage = Resources.Discount_Validation_Msg + maxSpecialOfferDisCount + "%)";
                            MaxSpecialOfferDiscountInfoMessage = Resources.Max + ": " + maxSpecialOfferDisCount + "%)";
                        }
                        else if (IsAmountForSpecialOffer && enteredValue > discountPercentageValue)
                        {
                            IsValidMessageForSpecialOffer = Visibility.Visible;
                            SpecialOfferValidationMessage = Resources.DiscountAmt_ValidationMsg + DoubleHelper.RoundedStringWithCurrency(discountPercentageValue);
                            MaxSpecialOfferDiscountInfoMessage = Resources.Max + ": " + DoubleHelper.RoundedStringWithCurrency(discountPercentageValue);
                        }
                        else if (enteredValue >= 0)
                        {
                            // An accepted number is written to
                            // SpecialOfferItemDiscountAmountPerVolume in either mode and marks the
                            // special offer as manually applied.
                            uiSpecialOfferDiscount = value;
                            (Model.Product as Product).SpecialOfferItemDiscountAmountPerVolume = DoubleHelper.ConvertDouble(value);
                            (Model.Product as Product).IsManualSpecialOfferApplied = true;
                            IsValidMessageForSpecialOffer = Visibility.Collapsed;
                            SpecialOfferValidationMessage = string.Empty;
                        }
                    }
                }

                // Validity is recomputed only after the new text is stored, and the section result
                // is computed before SetInternalValidParameters runs.
                SetSpecialOfferValidParameters();
                SetInternalValidParameters();
                OnPropertyChanged(nameof(UISpecialOfferDiscount));
            }
        }

        /// <summary>
        /// Plain auto-property with no change notification; in this file it is set only through
        /// SetSpecialOfferValidParameters.
        /// </summary>
        public bool IsSpecialOfferValid { get; set; }

        public void SetSpecialOfferValidParameters()
        {
            IsSpecialOfferValid = IsSpecialOfferValidParameters();
        }

        /// <summary>
        /// Returns true when the special offer section is unavailable, when the text is empty, and
        /// when the text fails the format check, since that case falls through to the final return;
        /// only "." or an over-limit number gives false.
        /// </summary>
        public bool IsSpecialOfferValidParameters()
        {
            if (IsSpecialOfferAvailable)
            {
                if (string.IsNullOrEmpty(uiSpecialOfferDiscount))
                {
                    return true;
                }
                else if (uiSpecialOfferDiscount == ".")
                {
                    return false;
                }
                else if (!uiSpecialOfferDiscount.Contains("-") && uiSpecialOfferDiscount.Count(x => x == '.') <= 1 && StringHelper.CheckDigits(uiSpecialOfferDiscount))
                {
                    var enteredValue = DoubleHelper.ConvertDouble(uiSpecialOfferDiscount);
                    var product = (Product)Model.Product;
                    // Uses the same per-unit cap formula as the setter, so both agree on which
                    // amounts are too large.
                    var discountPercentageValue = product.Total / (product.TotalVolume > 0 ? product.TotalVolume : 1) * maxSpecialOfferDisCount / 100;
                    if (IsPercentageForSpecialOffer && enteredValue > maxSpecialOfferDisCount)
                    {
                        return false;
                    }
                    else if (IsAmountForSpecialOffer && enteredValue > discountPercentageValue)
                    {
                        return false;
                    }
                    else if (enteredValue >= 0)
                    {
                        return true;
                    }
                }
            }

            return true;
        }

        public bool ShowPercentageOptionForSpecialOffer
        {
            get => showPercentageOptionForSpecialOffer;
            set
            {
                showPercentageOptionForSpecialOffer = value;
                OnPropertyChanged(nameof(ShowPercentageOptionForSpecialOffer));
            }
        }

        public bool ShowAmountOptionForSpecialOffer
        {
            get => showAmountOptionForSpecialOffer;
            set
            {
                showAmountOptionForSpecialOffer = value;
                OnPropertyChanged(nameof(ShowAmountOptionForSpecialOffer));
            }
        }

        /// <summary>
        /// Returns the lower of the user's limit (tag ORDER_MAXDISC for sales orders, MAXDISC
        /// otherwise, read with 100.0 passed alongside) and the product's
        /// MaxItemDiscountPercentage. For example, a user limit of 15 and a product limit of 10
        /// gives 10; equal values take the product's.
        /// </summary>
        private double GetMaxSpecialOfferDiscountPercentage()
        {
            var maxDiscountPercentage = 100.0;
            var userMaxDisc = Model.CartType == CartType.SalesOrder ?
                    AppSettings.WebReporter.GetUserDoubleValues(maxDiscountPercentage, "ORDER_MAXDISC") :
                    AppSettings.WebReporter.GetUserDoubleValues(maxDiscountPercentage, "MAXDISC");
            if (userMaxDisc < (Model.Product as Product).MaxItemDiscountPercentage)
            {
                maxDiscountPercentage = userMaxDisc;
            }
            else
            {
                maxDiscountPercentage = (Model.Product as Product).MaxItemDiscountPercentage;
            }
            return maxDiscountPercentage;
        }

        /// <summary>
        /// Any string other than exactly "Amount", including null, selects percentage, and the two
        /// flags are always left opposite to each other.
        /// </summary>
        private void SwitchSpecialOfferDiscountType(string value)
        {
            if (value == "Amount")
            {
                IsAmountForSpecialOffer = true;
                IsPercentageForSpecialOffer = false;
            }
            else
            {
                IsPercentageForSpecialOffer = true;
                IsAmountForSpecialOffer = false;
            }
        }

        #endregion

        #region Processing Type Properties

        /// <summary>
        /// Each command is created on first access and cached in its backing field, so bindings get
        /// the same instance each time.
        /// </summary>
        public ICommand SaleCommand => saleCommand ?? (saleCommand = new RelayCommand(Sale));

        public ICommand FreeCommand => freeCommand ?? (freeCommand = new RelayCommand(Free));

        public ICommand ReturnCommand => returnCommand ?? (returnCommand = new RelayCommand(Return));

        public Visibility ProcessingTypeVisibility
        {
            get => processingTypeVisibility;
            set
            {
                processingTypeVisibility = value;
                OnPropertyChanged(nameof(ProcessingTypeVisibility));
            }
        }

        public Visibility FreeVisiblity
        {
            get => freeVisiblity;
            set
            {
                freeVisiblity = value;
                OnPropertyChanged(nameof(FreeVisiblity));
            }
        }

        public Visibility ReturnVisiblity
        {
            get => returnVisiblity;
            set
            {
                returnVisiblity = value;
                OnPropertyChanged(nameof(ReturnVisiblity));
            }
        }

        public bool IsProcessingTypeAvailable
        {
            get => isProcessingTypeAvailable;
            set
            {
                isProcessingTypeAvailable = value;
                OnPropertyChanged(nameof(IsProcessingTypeAvailable));
            }
        }

        public bool IsFreeAvailable
        {
            get => isFreeAvailable;
            set
            {
                isFreeAvailable = value;
                OnPropertyChanged(nameof(IsFreeAvailable));
            }
        }

        public bool IsReturnAvailable
        {
            get => isReturnAvailable;
            set
            {
                isReturnAvailable = value;
                OnPropertyChanged(nameof(IsReturnAvailable));
            }
        }

        public Visibility DiseaseVisibility
        {
            get => diseaseVisibility;
            set { diseaseVisibility = value; OnPropertyChanged(nameof(DiseaseVisibility)); }
        }

        public Visibility FreeContentErrorVisibility
        {
            get => freeContentErrorVisibility;
            set
            {
                freeContentErrorVisibility = value;
                OnPropertyChanged(nameof(FreeContentErrorVisibility));
            }
        }

        public bool IsSale
        {
            get => isSale;
            set
            {
                isSale = value;
                if (isSale)
                {
                    // Choosing sale hides both free-related errors; setting false hides nothing
                    // and shows nothing.
                    FreeQuantityErrorVisibility = Visibility.Collapsed;
                    FreeContentErrorVisibility = Visibility.Collapsed;
                }

                OnPropertyChanged(nameof(IsSale));
            }
        }

        public bool IsFree
        {
            get { return isFree; }
            set
            {
                // A product that already has free quantity applied cannot be marked free: isFree
                // is forced to false and the error is shown, even when the request was true.
                if (!(Model.Product as Product).ProductProperty.IsFreeQuantityApplied)
                {
                    isFree = value;
                    (Model.Product as Product).IsFree = value;
                    FreeContentErrorVisibility = Visibility.Collapsed;
                    (Model.Product as Product).ProductProperty.IsEnableFreeQuantity = true;
                }
                else
                {
                    isFree = false;
                    FreeContentErrorVisibility = Visibility.Visible;
                }

                // This check runs after either branch, so setting true ends with free-quantity
                // entry disabled, while setting false leaves it enabled.
                if ((Model.Product as Product).IsFree)
                {
                    (Model.Product as Product).ProductProperty.IsEnableFreeQuantity = false;
                }

                OnPropertyChanged(nameof(IsFree));
            }
        }

        public bool IsReturn
        {
            get => isReturn;
            set
            {
                // Whatever the value, the free error is hidden and free-quantity entry is
                // re-enabled on the product.
                isReturn = value;
                FreeContentErrorVisibility = Visibility.Collapsed;
                (Model.Product as Product).ProductProperty.IsEnableFreeQuantity = true;
                OnPropertyChanged(nameof(IsReturn));
            }
        }

        public void Sale()
        {
            var product = Model.Product as Product;
            // A nonzero PreviousEditedPrice is the price Free saved; it is restored and pushed to
            // the open-item price text or the normal price text, whichever applies.
            if (product.PreviousEditedPrice != 0.00)
            {
                product.EditedPrice = product.PreviousEditedPrice;
                if (IsOpenItemAvailable)
                {
                    UIPriceForOpenItem = DoubleHelper.RoundedString(product.EditedPrice);
                }
                else
                {
                    UIPrice = DoubleHelper.RoundedString(product.EditedPrice);
                }

                // Clearing the saved price keeps a later Sale or Return from restoring it a second
                // time.
                product.PreviousEditedPrice = 0.00;
            }

            //Added for Petrol. If the qty is negative it takes the positive value into Qty
            product.Quantity = product.Quantity < 0 ? (product.Quantity) * (-1) : product.Quantity;

            // The amount option is offered only when AllowedItemDiscountMode is not 1 and neither
            // multi-invoice split is configured. The choice then follows IsDiscountAsAmount, and
            // mode 2 overrides it to amount.
            if (AppSettings.WebReporter.ConfigurationFactory.AllowedItemDiscountMode != 1 &&
                        !AppSettings.WebReporter.ConfigurationFactory.ShouldSplitMultiInvoiceCategoryWise()
                        && !AppSettings.WebReporter.ConfigurationFactory.ShouldSplitMultiInvoiceWithAllCategory())
            {
                ShowAmountOption = true;
                if (IsDiscountAsAmount)
                {
                    IsAmount = true;
                }
                else
                {
                    IsPercentage = true;
                }

                if (AppSettings.WebReporter.ConfigurationFactory.AllowedItemDiscountMode == 2)
                {
                    IsAmount = true;
                    IsPercentage = false;
                }
            }

            // Both flags are cleared before SetVisibility and the validity refresh, so they see
            // the line as a plain sale.
            product.IsReturn = false;
            product.IsFree = false;
            SetInternalValidParameters();
            SetVisibility(product, true);

            if (IsPriceAvailable)
            {
                ShowPriceVisibility = Visibility.Visible;
            }

            if (IsItemDiscountAvailable)
            {
                ShowItemDiscountVisibility = Visibility.Visible;
            }

            //Added for Petrol. If it is meter push, the return button should be collapsed
            if (ShowMeterVisibility == Visibility.Visible)
            {
                ReturnVisiblity = Visibility.Collapsed;
            }

            if (IsOpenItemAvailable)
            {
                ShowOpenItemVisibility = Visibility.Visible;
                // An open item whose price text is empty or "0.00" shows the zero-price message in
                // place of the normal price message.
                if (string.IsNullOrEmpty(UIPrice) || UIPrice == "0.00")
                {
                    IsValidMessageForPrice = Visibility.Collapsed;
                    IsValidMessageForOpenItem = Visibility.Visible;
                    OpenItemValidationMessage = Resources.Extension_Price_ZeroValue;
                }
            }

            if (IsVolumnDiscountAvailable)
            {
                ShowVolumeDiscountVisibility = Visibility.Visible;
            }

            if (IsSpecialOfferAvailable)
            {
                ShowSpecialOfferVisibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Used to set all the properties enter is invalid by checking all the properties
        /// </summary>
        public void SetAllValidParameters()
        {
            // Runs each section's check, then SetInternalValidParameters last, so the combined
            // result sees every section's fresh value.
            SetMeterValidParameters();
            IsValidOpenItemCheck();
            SetSalesManValidParameters();
            SetSpecialOfferValidParameters();
            SetVolumeDiscountValidParameters();
            IsValidQtyCheck();
            FreeQtycheck();
            ValidDiscountCheck();
            ValidPriceCheck(false);
            SetInternalValidParameters();
        }

        public void Free()
        {
            var product = Model.Product as Product;

            //Added for Petrol. If the qty is negative it takes the positive value into Qty
            product.Quantity = product.Quantity < 0 ? (product.Quantity) * (-1) : product.Quantity;

            // All changes below run only when FreeQuantity is 0; otherwise Free does nothing
            // beyond making the quantity positive.
            if (product.FreeQuantity == 0)
            {
                // Remembers in isDiscountAsAmount whether a nonzero discount was entered as an
                // amount.
                if (!string.IsNullOrEmpty(UIDiscount) && Convert.ToDouble(UIDiscount) != 0.0)
                {
                    isDiscountAsAmount = IsAmount ? true : false;
                }

                // An edited price of 12.5 is saved and zeroed, and Sale or Return later restore
                // 12.5. If the edited price is already 0, the earlier saved price is kept, so a
                // repeated Free does not overwrite it with 0.
                product.PreviousEditedPrice = product.EditedPrice != 0 ? product.EditedPrice : product.PreviousEditedPrice;
                product.EditedPrice = 0;
                product.ItemDiscountAmount = 0.00;
                product.ItemDiscountPercentage = 0;
                product.IsPriceEditApplied = true;
                product.IsFree = true;
                product.IsOfferApplied = false;
                product.PriceLevelId = 0;
                product.IsReturn = false;
                SetInternalValidParameters();
                SetVisibility(product, true);
                // Unlike Sale and Return, Free also switches the availability flags off, not just
                // the visibility. Later checks of these flags in this file therefore treat the
                // sections as unavailable.
                if (IsPriceAvailable)
                {
                    IsPriceAvailable = false;
                    ShowPriceVisibility = Visibility.Collapsed;
                }

                if (IsItemDiscountAvailable)
                {
                    IsItemDiscountAvailable = false;
                    ShowItemDiscountVisibility = Visibility.Collapsed;
                }

                if (IsOpenItemAvailable)
                {
                    IsOpenItemAvailable = false;
                    ShowOpenItemVisibility = Visibility.Collapsed;
                    if (string.IsNullOrEmpty(UIPrice) || UIPrice == "0.00")
                    {
                       IsValidMessageForPrice = Visibility.Collapsed;
                        IsValidMessageForOpenItem = Visibility.Visible;
                        OpenItemValidationMessage = Resources.Extension_Price_ZeroValue;
                    }
                }

                if (IsVolumnDiscountAvailable)
                {
                    IsVolumnDiscountAvailable = false;
                    ShowVolumeDiscountVisibility = Visibility.Collapsed;
                }

                if (IsSpecialOfferAvailable)
                {
                    IsSpecialOfferAvailable = false;
                    ShowSpecialOfferVisibility = Visibility.Collapsed;
                }
            }
        }

        public void Return()
        {
            var product = Model.Product as Product;
            if (product.PreviousEditedPrice != 0.00)
            {
                product.EditedPrice = product.PreviousEditedPrice;
                if (IsOpenItemAvailable)
                {
                    UIPriceForOpenItem = DoubleHelper.RoundedString(product.EditedPrice);
                }
                else
                {
                    UIPrice = DoubleHelper.RoundedString(product.EditedPrice);
                }

                product.PreviousEditedPrice = 0.00;
            }

            //Added for Petrol. If the qty is positive it takes -ve value into Qty
            product.Quantity = product.Quantity > 0 ? (product.Quantity) * (-1) : product.Quantity;
            product.IsFree = false;
            product.IsReturn = true;
            // The amount option is hidden in every case except mode 1 with neither multi-invoice
            // split. When hidden, an amount discount is reset to "0.00" and switched to
            // percentage.
            if (!((AppSettings.WebReporter.ConfigurationFactory.AllowedItemDiscountMode == 1 &&
                                        !AppSettings.WebReporter.ConfigurationFactory.ShouldSplitMultiInvoiceCategoryWise())
                        && !AppSettings.WebReporter.ConfigurationFactory.ShouldSplitMultiInvoiceWithAllCategory()))
            {
                ShowAmountOption = false;
                if (IsAmount)
                {
                    UIDiscount = "0.00";
                    IsAmount = false;
                    IsPercentage = true;
                }
            }
            SetVisibility(product, true);
            SetInternalValidParameters();
            if (IsPriceAvailable)
            {
                ShowPriceVisibility = Visibility.Visible;
            }

            // Mode 2 is the mode Sale forces to amount, and Return offers no amount option, so the
            // item discount section stays hidden for returns in that mode.
            if (IsItemDiscountAvailable && AppSettings.WebReporter.ConfigurationFactory.AllowedItemDiscountMode != 2)
            {
                ShowItemDiscountVisibility = Visibility.Visible;
            }
            else
            {
                ShowItemDiscountVisibility = Visibility.Collapsed;
            }

            if (IsOpenItemAvailable)
            {
                ShowOpenItemVisibility = Visibility.Visible;
            }

            if (IsVolumnDiscountAvailable)
            {
                ShowVolumeDiscountVisibility = Visibility.Visible;
            }

            if (IsSpecialOfferAvailable)
            {
                ShowSpecialOfferVisibility = Visibility.Visible;
            }
        }

        #endregion

        #region MoreDetails

        public Visibility MoreDetails
        {
            get => moreDetails;
            set
            {
                moreDetails = value;
                OnPropertyChanged(nameof(MoreDetails));
            }
        }

        public Visibility MoreDetailsButtonVisibility
        {
            get => moreDetailsButtonVisibility;
            set
            {
                moreDetailsButtonVisibility = value;
                OnPropertyChanged(nameof(MoreDetailsButtonVisibility));
            }
        }

        /// <summary>
        /// Shows the details panel and hides its button; nothing in this file turns the panel back
        /// off.
        /// </summary>
        public void MoreDetailsMethod()
        {
            MoreDetails = Visibility.Visible;
            MoreDetailsButtonVisibility = Visibility.Collapsed;
        }

        #endregion
        #region common

        public void ClearSalesmanSearchText()
        {
            // The setter is called only when there is text to clear, so an empty search raises no
            // change.
            if (!string.IsNullOrEmpty(SearchText))
            {
                SearchText = string.Empty;
            }
        }

        /// <summary>
        /// Starts every section unlocked at full opacity with all password prompts hidden; only
        /// Invoice and Estimation carts can then lock sections. The return prompt always stays
        /// hidden here.
        /// </summary>
        private void SetPasswordAuthenticationVisibility()
        {
            PriceEdit = false;
            DiscountEdit = true;
            FreeEdit = true;
            PriceOpacity = 1.0;
            DiscountOpacity = 1.0;
            FreeOpacity = 1.0;
            ShowPricePswdAuth = Visibility.Collapsed;
            ShowDiscountPswdAuth = Visibility.Collapsed;
            ShowFreePswdAuth = Visibility.Collapsed;
            ShowReturnPswdAuth = Visibility.Collapsed;
            if (CartType == CartType.Invoice || CartType == CartType.Estimation)
            {
                // FirstOrDefault takes the first configuration entry with the tag and gives null
                // when none exists, which the null check below handles.
                var redtt = AppSettings.WebReporter.ConfigurationFactory.UserConfiguration.FirstOrDefault(i => i.TagId == "REDTT");
                // Locks price editing when the tag's value is "1", it requires a password, and
                // price editing is available. PriceEdit is set true when locked, the reverse of
                // DiscountEdit and FreeEdit, which are set false.
                if (redtt != null && redtt.ConfigValue == "1" && redtt.PasswordRequired && IsPriceAvailable)
                {
                    ShowPricePswdAuth = Visibility.Visible;
                    PriceOpacity = 0.4;
                    PriceEdit = true;
                }

                var aidisc = AppSettings.WebReporter.ConfigurationFactory.UserConfiguration.FirstOrDefault(i => i.TagId == "AIDISC");
                // The item discount is locked by the AIDISC tag under the same three conditions,
                // and is dimmed to 0.4 opacity.
                if (aidisc != null && aidisc.ConfigValue == "1" && aidisc.PasswordRequired && IsItemDiscountAvailable)
                {
                    ShowDiscountPswdAuth = Visibility.Visible;
                    DiscountOpacity = 0.4;
                    DiscountEdit = false;
                }

                var freeQty = AppSettings.WebReporter.ConfigurationFactory.UserConfiguration.FirstOrDefault(i => i.TagId == "FREEQTY");
                // Free marking is locked by the FREEQTY tag only when the free option is available
                // for this line.
                if (freeQty != null && freeQty.ConfigValue == "1" && freeQty.PasswordRequired && IsFreeAvailable)
                {
                    ShowFreePswdAuth = Visibility.Visible;
                    FreeOpacity = 0.4;
                    FreeEdit = false;
                }
            }
        }

        #endregion
    }
}
