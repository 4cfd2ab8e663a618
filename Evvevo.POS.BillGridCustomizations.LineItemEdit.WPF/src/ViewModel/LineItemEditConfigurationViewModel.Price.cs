/*
 * Handles editing the price and the free quantity of the current bill line in the line-item edit
 * dialog, working on the cart product reached by casting Model.Product to Product. A password
 * prompt dims the view through Opacity, and on success or disabled configuration
 * ResetVisibilityProperties unlocks the discount, price or free field. Text typed into UIPrice is
 * screened for format and then passed to RefreshPriceUI, which runs an ordered chain of price
 * rules and writes EditedPrice, PriceLevelId and IsPriceEditApplied on the product. Free-quantity
 * buttons step Product.FreeQuantity up or down, with return lines counted as negative numbers.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows;
using Evvevo.POS.BillGridCustomizations.LineItemEdit.Model;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.WPF.Shared.ExtensionHelper;
using Evvevo.POS.WPF.Shared.ViewModel;
using Evvevo.POS.WPF.Shared.Helpers;

namespace Evvevo.POS.BillGridCustomizations.LineItemEdit.WPF.ViewModel
{
    public partial class LineItemEditConfigurationViewModel : ViewModelBase<BillGridCustomizationBase>, IBillGridCustomizationViewModel
    {
        public double zeroValue { get; set; } = 0.00;
        /// <summary>
        /// MRP
        /// </summary>
        public double MRP { get; set; } = 0.00;
        /// <summary>
        /// PurchasePrice
        /// </summary>
        public double COST { get; set; } = 0.00;

        /// <summary>
        /// MinimumSellingPrice
        /// </summary>
        public double MinimumSellingPrice { get; set; } = 0.00;

        /// <summary>
        /// These bindable properties raise a change notification by name on every set, even when
        /// the value is unchanged.
        /// </summary>
        public string UiPriceContent
        {
            get { return uiPriceContent; }
            set { uiPriceContent = value; OnPropertyChanged("UiPriceContent"); }
        }

        public string PriceValidationMessage
        {
            get { return priceValidationMessage; }
            set { priceValidationMessage = value; OnPropertyChanged("PriceValidationMessage"); }
        }

        public Visibility ShowPriceVisibility
        {
            get { return showPriceVisibility; }
            set { showPriceVisibility = value; OnPropertyChanged("ShowPriceVisibility"); }
        }

        public Visibility ShowPricePswdAuth
        {
            get { return showPricePswdAuth; }
            set { showPricePswdAuth = value; OnPropertyChanged("ShowPricePswdAuth"); }
        }

        public Visibility ShowReturnPswdAuth
        {
            get { return showReturnPswdAuth; }
            set { showReturnPswdAuth = value; OnPropertyChanged("ShowReturnPswdAuth"); }
        }

        public Visibility ShowFreePswdAuth
        {
            get { return showFreePswdAuth; }
            set { showFreePswdAuth = value; OnPropertyChanged("ShowFreePswdAuth"); }
        }

        public Visibility ShowDiscountPswdAuth
        {
            get { return showDiscountPswdAuth; }
            set { showDiscountPswdAuth = value; OnPropertyChanged("ShowDiscountPswdAuth"); }
        }

        public Visibility ShowDiscountPswdAuthUi
        {
            get { return showDiscountPswdAuthUi; }
            set { showDiscountPswdAuthUi = value; OnPropertyChanged("ShowDiscountPswdAuthUi"); }
        }

        public bool IsPriceAvailable
        {
            get { return isPriceAvailable; }
            set { isPriceAvailable = value; OnPropertyChanged("IsPriceAvailable"); }
        }

        public Visibility IsValidMessageForPrice
        {
            get { return isValidMessageForPrice; }
            set { isValidMessageForPrice = value; OnPropertyChanged("IsValidMessageForPrice"); }
        }

        /// <summary>
        /// Restores normal opacity and unlocks one field after authentication; a name other than
        /// "discount", "price" or "free" only restores opacity.
        /// </summary>
        public void ResetVisibilityProperties(string uiName)
        {
            Opacity = defaultShadow;
            OnPropertyChanged("Opacity");
            switch (uiName)
            {
                case "discount":
                    {
                        DiscountOpacity = 1;
                        DiscountEdit = true;
                        ShowDiscountPswdAuth = System.Windows.Visibility.Collapsed;
                        OnPropertyChanged("DiscountEdit");
                        OnPropertyChanged("DiscountOpacity");
                        break;
                    }
                case "price":
                    {
                        PriceOpacity = 1;
                        PriceEdit = false;
                        ShowPricePswdAuth = Visibility.Collapsed;
                        OnPropertyChanged("PriceEdit");
                        OnPropertyChanged("PriceOpacity");
                        break;
                    }
                case "free":
                    {
                        FreeOpacity = 1;
                        FreeEdit = true;
                        ShowFreePswdAuth = Visibility.Collapsed;
                        FreeVisiblity = System.Windows.Visibility.Visible;
                        OnPropertyChanged("FreeEdit");
                        OnPropertyChanged("FreeOpacity");
                        break;
                    }
            }
        }

        /// <summary>
        /// Dims the view while the password prompt runs, and every path returns Opacity to
        /// defaultShadow so the dialog is never left blurred.
        /// </summary>
        public async void PasswordAuthClick(string operationName)
        {
            Opacity = blurShadow;
            OnPropertyChanged("Opacity");
            string tagId = GetTagId(operationName);
            OperationResult<PasswordAuthenticationResult> operationResult =
                await PerformPasswordAuthentication(tagId, CancellationToken.None);
            // The error box appears only when an exception is attached; any other unsuccessful
            // result just restores opacity without unlocking.
            if (operationResult.HasError && operationResult.InternalException != null)
            {
                ShowException.ShowError(operationResult.InternalException, Resources.AuthenticationRequired);
                Opacity = defaultShadow;
                OnPropertyChanged("Opacity");
                return;
            }

            // A disabled password configuration counts as permission, so the field unlocks just as
            // on a successful login.
            if (operationResult.Result == PasswordAuthenticationResult.AuthenticationSuccess ||
                operationResult.Result == PasswordAuthenticationResult.ConfigurationDisabled)
            {
                ResetVisibilityProperties(operationName);
            }
            Opacity = defaultShadow;
            OnPropertyChanged("Opacity");
        }

        public void AddFreeQuantityCustomization()
        {
            // This throws if there is no model or product,
            // because the null-conditional result is dereferenced.
            if ((((Product)Model?.Product).ProductProperty
                    .IsEnableFreeQuantity))
            {
                Product product = ((Product)Model?.Product);
                // In a sales-return cart the free count may not exceed the quantity being
                // returned, e.g. FreeQuantity 2 with SaleReturnQty 3 goes to 3, and the next press
                // is ignored.
                if (CartType == CartType.SalesReturn)
                {
                    if (product.FreeQuantity + 1 <= product.SaleReturnQty)
                    {
                        product.FreeQuantity = product.FreeQuantity + 1;
                        FreeQuantity = (product.FreeQuantity).ToString();
                    }
                }
                else
                {
                    // Return lines keep the free count negative: 2 becomes (2 * -1) - 1 = -3, and
                    // -2 becomes -3; a normal line just goes from 2 to 3.
                    product.FreeQuantity = product.IsReturn ? (product.FreeQuantity > 0 ? (product.FreeQuantity * -1) : product.FreeQuantity) - 1 : product.FreeQuantity + 1;
                    FreeQuantity = (product.FreeQuantity).ToString();
                }
                FreeQuantityErrorVisibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                // Shown when the product does not allow free quantity; the count is left
                // untouched.
                FreeQuantityErrorVisibility = System.Windows.Visibility.Visible;
            }
        }

        public void RemoveFreeQuantityCustomization()
        {
            if ((((Product)Model?.Product).ProductProperty
                    .IsEnableFreeQuantity))
            {
                Product product = ((Product)Model?.Product);
                // Positive counts step toward zero, e.g. 1 becomes 0.
                if (product.FreeQuantity >= 1)
                {
                    product.FreeQuantity = product.FreeQuantity - 1;
                    FreeQuantity = (product.FreeQuantity).ToString();
                }
                else if (product.IsReturn && product.FreeQuantity < -1)
                {
                    product.FreeQuantity = product.FreeQuantity + 1;
                    FreeQuantity = (product.FreeQuantity).ToString();
                }
                else if (CartType == CartType.SalesReturn)
                {
                    product.FreeQuantity = product.FreeQuantity;
                    FreeQuantity = (product.FreeQuantity).ToString();
                }
                FreeQuantityErrorVisibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                FreeQuantityErrorVisibility = System.Windows.Visibility.Visible;
            }
        }

        public string UIPrice
        {
            get
            {
                return uiPrice;
            }
            set
            {
                // Free items and combo-offer items skip all format and rule checks; the text is
                // converted and stored as EditedPrice directly.
                if (!((((Product)Model.Product)).IsFree ||
                    ((Product)Model.Product).OfferAppliedType ==
                    OfferType.Combo))
                {
                    // An empty entry is kept so the box can be cleared, but the empty-value
                    // message is shown.
                    if (string.IsNullOrEmpty(value))
                    {
                        uiPrice = value;
                        IsValidMessageForPrice = System.Windows.Visibility.Visible;
                        PriceValidationMessage = Resources.Extension_Price_EmptyValue;
                    }
                    else if (value == ".")
                    {
                        uiPrice = value;
                    }
                    else if (!value.Contains("-") && value.Count(x => x == '.') <= 1 && StringHelper.CheckDigits(value, false, 0))
                    {
                        // The third argument is true only when the value changed and the product
                        // has no more-details button; RefreshPriceUI then sets PriceLevelId to 0
                        // instead of -1.
                        bool isPriceValueChanged = uiPrice != value;
                        if (uiPrice != value && !((Product)Model.Product).ProductProperty.ShowMoreDetailsButton)
                        {
                            uiPrice = value;
                            RefreshPriceUI(uiPrice, isPriceValueChanged, true);
                        }
                        else
                        {
                            uiPrice = value;
                            RefreshPriceUI(uiPrice, isPriceValueChanged, false);
                        }
                    }
                }
                else
                {
                    (((Product)Model.Product)).EditedPrice = DoubleHelper.ConvertDouble(value);
                    uiPrice = value;
                }

                // Runs for every entry, accepted or not, so the discount, quantity and validity
                // state follow the latest text before the change notification is raised.
                RefereshDiscountUI(DoubleHelper.ConvertDouble(value), true);

                IsValidQtyCheck();
                ValidPriceCheck(true);
                SetInternalValidParameters();
                OnPropertyChanged("UIPrice");
            }
        }

        /// <summary>
        /// Checks the price against an ordered set of rules; the first failing rule shows its
        /// message and stops, and only the passing branches write to the product.
        /// </summary>
        public void RefreshPriceUI(string value, bool isPriceValueChanged = false, bool IsItemExtensionOpen = false)
        {
            // Validation is bypassed for a selected unit conversion, a conversion-mapping offer,
            // or an applied price level when the price text did not change.
            bool isNotValidate = (((Product)Model.Product).SelectedConversion != null || ((Product)Model.Product).OfferAppliedType == OfferType.ConversionMapping) || ((((Product)Model.Product).IsItemWisePriceLevelApplied || ((Product)Model.Product).ProductProperty.IsCartLevelPriceListApplied) && !isPriceValueChanged);
            double price = DoubleHelper.ConvertDouble(value);

            // With third-party login the MRP check needs UserMaxPrice 2, otherwise
            // RateEditAllowMrpValidation; e.g. price 120 against MRP 100 shows the MRP message,
            // and child preparation items are exempt.
            if (!isNotValidate && (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess || AppSettings.WebReporter.ConfigurationFactory.RateEditAllowMrpValidation) && (!AppSettings.WebReporter.AppType.ThirdPartyLoginAccess || AppSettings.WebReporter.ConfigurationFactory.UserMaxPrice == 2) && ((Product)Model.Product).PreparationStatus != "Child" && price > MRP)
            {
                IsValidMessageForPrice = System.Windows.Visibility.Visible;
                PriceValidationMessage = Resources.Extension_Price_MRP;
            }
            else if (!isNotValidate && (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess || AppSettings.WebReporter.ConfigurationFactory.SellingRateShouldNotBeLessThanPurchasePrice) && (!AppSettings.WebReporter.AppType.ThirdPartyLoginAccess || AppSettings.WebReporter.ConfigurationFactory.UserMinPrice == 1) && ((Product)Model.Product).PreparationStatus != "Child" && price < ((Product)Model.Product).Cost)
            {
                IsValidMessageForPrice = System.Windows.Visibility.Visible;
                PriceValidationMessage = Resources.Extension_Purchase;
            }
            else if (!isNotValidate && AppSettings.WebReporter.ConfigurationFactory.SellingRateShouldNotBeLessThanLandingCost && ((Product)Model.Product).PreparationStatus != "Child" && price < ((Product)Model.Product).Cost)
            {
                IsValidMessageForPrice = System.Windows.Visibility.Visible;
                PriceValidationMessage = Resources.Extension_Landing_Cost;
            }
            else if (!isNotValidate && ((Product)Model.Product).ValidateMinSellingPrice == 1 && MinimumSellingPrice > 0 && price < MinimumSellingPrice)
            {
                IsValidMessageForPrice = System.Windows.Visibility.Visible;
                PriceValidationMessage = Resources.Extension_Selling_Price + " (" + DoubleHelper.RoundedStringWithCurrency(MinimumSellingPrice) + ").";
            }
            else if (!isNotValidate && ((Product)Model.Product).DiscountMode == "Amount" && DoubleHelper.RoundedDouble(ItemDiscountAmount / ((Product)Model.Product).Quantity) > price)
            {
                IsValidMessageForPrice = System.Windows.Visibility.Visible;
                PriceValidationMessage = Resources.Extension_Discount_Amount;
            }
            else if (!isNotValidate && ((Product)Model.Product).IsManualSpecialOfferApplied && ((Product)Model.Product).SpecialOfferItemDiscountAmount > 0 && (((Product)Model.Product).SpecialOfferItemDiscountAmount / ((Product)Model.Product).Quantity) > price)
            {
                IsValidMessageForPrice = System.Windows.Visibility.Visible;
                PriceValidationMessage = Resources.Extension_Offer_Disc_Amount;
            }
            else if (!isNotValidate && ((Product)Model.Product).PreparationStatus == "Child" && price == 0)
            {
                IsValidMessageForPrice = System.Windows.Visibility.Visible;
                PriceValidationMessage = Resources.Extension_SellingPrice_Child_nonZero;
            }
            else if (price >= 0 && (!((!(((Product)Model.Product).DiscountMode == "Amount") || !(price >= DoubleHelper.ConvertDouble(UIDiscount))) && AppSettings.WebReporter.AppType.ThirdPartyLoginAccess) || ((Product)Model.Product).PriceLevelId != 0))
            {
                if (isPriceValueChanged)
                {
                    // Only a price different from dafaultValue marks the edit as applied and
                    // changes the price level; EditedPrice is written whenever the text changed.
                    if (DoubleHelper.ConvertDouble(value) != dafaultValue)
                    {
                        if (!((Product)Model.Product).ProductProperty.IsShouldRefreshTaxCalculation)
                        {
                            ((Product)Model.Product).IsPriceEditApplied = true;
                        }
                        ((Product)Model.Product).PriceLevelId = IsItemExtensionOpen ? 0 : -1;
                        ((Product)Model.Product).ProductProperty.IsShouldRefreshTaxCalculation = false;
                    }
                    ((Product)Model.Product).EditedPrice = DoubleHelper.ConvertDouble(value);
                }
                IsValidMessageForPrice = System.Windows.Visibility.Collapsed;
                PriceValidationMessage = string.Empty;
            }
            else if((price >= 0 & isPriceValueChanged) && IsItemExtensionOpen)
            {
                ((Product)Model.Product).EditedPrice = DoubleHelper.ConvertDouble(value);
            }
        }
    }
}
