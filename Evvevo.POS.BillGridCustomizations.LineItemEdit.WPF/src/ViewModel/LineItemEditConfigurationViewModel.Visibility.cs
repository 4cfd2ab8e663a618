/*
 * Decides which line-item edit controls are enabled and shown for one product in the current cart,
 * and switches the editor between its form and its sale-history view. SetVisibility first works
 * out each Is…Available flag from the cart type, the app and user configuration and the product.
 * It then runs a series of override blocks, each of which can only turn flags off. Unless asked
 * not to, it finally maps the flags onto the Show…Visibility properties, with extra collapses for
 * free and returned lines. The history actions flip the show/hide buttons and the details panel
 * and call host delegates, logging a delegate exception as a warning instead of rethrowing it.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows;
using Evvevo.POS.BillGridCustomizations.LineItemEdit.Model;
using Evvevo.POS.Core.Domain.Interfaces;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.WPF.Shared.ExtensionHelper;
using Evvevo.POS.WPF.Shared.ViewModel;

namespace Evvevo.POS.BillGridCustomizations.LineItemEdit.WPF.ViewModel
{
    public partial class LineItemEditConfigurationViewModel : ViewModelBase<Core.Extension.BillGridCustomizationBase>, IBillGridCustomizationViewModel
    {
        /// <summary>
        /// Static, so this value is shared by every instance of the view model.
        /// </summary>
        private static double blurShadow = 0.4;
        private static double defaultShadow = 1d;

        public void SetVisibility(Product product, bool dontSetVisibility = false)
        {
            // Sales-order carts read the ORDER_-prefixed user tag; every other cart type reads the
            // plain tag.
            bool isEditableAuthorized = CartType == CartType.SalesOrder ? AppSettings.WebReporter.GetUserConfigBoolValues("ORDER_REDIT") : AppSettings.WebReporter.GetUserConfigBoolValues("REDTT");
            // There are two modes. Without third-party login access and item-config priority, rate
            // edit needs all three: user authorization, the REDIT config and AllowRateEdit exactly
            // "Y". Otherwise user authorization plus either of the last two is enough. Example:
            // authorized user, REDIT false, AllowRateEdit "Y" gives false in the first mode and
            // true in the second.
            bool isRateEditable = (!AppSettings.WebReporter.AppType.ThirdPartyLoginAccess && !AppSettings.WebReporter.CurrentBaseProduct.IsItemConfigPriorityForRateEdit) ? isEditableAuthorized && AppSettings.WebReporter.GetConfigBoolValues("REDIT") && product.AllowRateEdit == "Y" : isEditableAuthorized && (AppSettings.WebReporter.GetConfigBoolValues("REDIT") || product.AllowRateEdit == "Y");

            // && binds tighter than ||, so a "Child" preparation item with EditedPrice 0 gets
            // price edit regardless of rate rights, DoNumber or price level. Only the lines that
            // follow can still clear it.
            IsPriceAvailable = isRateEditable
                               && string.IsNullOrEmpty(product.DoNumber)
                               && ((product.PriceLevelId == 0) || AppSettings.WebReporter.AppType.ToAllowBothPriceEditAndPriceList)
                               || product.PreparationStatus == "Child" && product.EditedPrice == 0;

            // Open items and cash-back offers never get price edit, even in the child case. The
            // offer type is read from Model.Product, not from the product argument.
            IsPriceAvailable = product.IsOpenItem ? false : IsPriceAvailable;
            IsPriceAvailable = (Model.Product as Product).OfferAppliedType == OfferType.CashBack ? false : IsPriceAvailable;

            int itemDiscount = 0;

            string itemDiscountConfig = CartType == CartType.SalesOrder ? "ORDER_AIDISC" : "AIDISC";
            // A null UserConfiguration, a missing tag or a non-numeric value leaves itemDiscount
            // at 0, which disables item discount. Example: "5" enables it, while "abc" gives 0.
            int.TryParse(AppSettings.WebReporter.ConfigurationFactory.UserConfiguration?.FirstOrDefault(i => i.TagId == itemDiscountConfig)?.ConfigValue, out itemDiscount);

            // Item discount is limited to non-volumetric verticals and org discount types 1 or 3.
            // Volume discount further down requires a volumetric vertical, so the two flags are
            // never both true from these expressions.
            IsItemDiscountAvailable = itemDiscount != 0 && string.IsNullOrEmpty(product.DoNumber)
                                      && ((AppSettings.WebReporter.ConfigurationFactory.AllowedOrgLevelDiscountType == 1)
                                          || (AppSettings.WebReporter.ConfigurationFactory.AllowedOrgLevelDiscountType == 3))
                                      && product.DiscountApplicable && !AppSettings.WebReporter.CurrentVertical.IsVolumetric;

            IsItemDiscountAvailable = (Model.Product as Product).ProductProperty.DiscountRestrictionIfPriceLevelApplied ? false : IsItemDiscountAvailable;

            // Whether price levels may be used at all for this user, again choosing the ORDER_ tag
            // for sales orders.
            bool isPriceEditApplied = CartType == CartType.SalesOrder ? AppSettings.WebReporter.GetUserConfigBoolValues("ORDER_ALPL") : AppSettings.WebReporter.GetUserConfigBoolValues("ALPL");

            // This block can only set IsPriceLevelAvailable. When the condition is false, the
            // value set before this call stays.
            if ((AppSettings.WebReporter.ConfigurationFactory != null
                 && (AppSettings.WebReporter.ConfigurationFactory.AllowItemWisePriceLevel
                     && AppSettings.WebReporter.AppType.ShowItemWisePriceLevel
                     && isPriceEditApplied && (AppSettings.WebReporter.ConfigurationFactory == null
                                               || AppSettings.WebReporter.ConfigurationFactory.EnablePriceLevels)))
                && !(product.IsPriceEditApplied && !AppSettings.WebReporter.AppType.ToAllowBothPriceEditAndPriceList))
            {
                IsPriceLevelAvailable = true;
            }

            // Free quantity is only offered on invoices and sales returns.
            bool isSaleOrReturn = Model.CartType == CartType.Invoice || Model.CartType == CartType.SalesReturn;

            FreeQuantityVisibility = BoolHelper.ToVisibility((AppSettings.WebReporter.CurrentBaseProduct.InlineFreeQuantity
                                       && AppSettings.WebReporter.ConfigurationFactory.ShowFreeQunatity) && isSaleOrReturn);

            // Quantity starts editable and free quantity follows the inline free quantity setting;
            // the blocks below take them away.
            IsQuantityAvailable = true;
            // Tied to the visibility computed just above, so free quantity is never editable when
            // its field is not shown.
            IsFreeQuantityAvailable = FreeQuantityVisibility == Visibility.Visible;

            // The comparison is case-sensitive; only "Y" enables the meter input.
            IsMeterAvailable = product.AllowUnit == "Y" ? true : false;

            IsOpenItemAvailable = product.IsOpenItem ? true : false;

            // Outside sales orders, remarks depend only on the app type setting.
            bool isItemWiseRemark = CartType == CartType.SalesOrder ? AppSettings.WebReporter.GetConfigBoolValues("ORDER_ITRMK") : true;

            IsItemRemarksAvailable = isItemWiseRemark && AppSettings.WebReporter.AppType.ShowProductRemarkOption;

            // This and the mandatory variant below split on ITEMSM: false shows the plain salesman
            // selector, true shows the mandatory one. Both need the app and base-product salesman
            // settings, and both exclude estimation, sales return and sales order carts.
            IsSalesManAvailable = AppSettings.WebReporter.AppType.ShowSalesMan && !AppSettings.WebReporter.GetConfigBoolValues("ITEMSM")
                                  && CartType != CartType.Estimation && CartType != CartType.SalesReturn && CartType != CartType.SalesOrder && AppSettings.WebReporter.CurrentBaseProduct.ShowSalesMan;

            IsSalesManMandatoryUXAvailable = AppSettings.WebReporter.AppType.ShowSalesMan && AppSettings.WebReporter.GetConfigBoolValues("ITEMSM")
                                             && CartType != CartType.SalesReturn && CartType != CartType.SalesOrder && AppSettings.WebReporter.CurrentBaseProduct.ShowSalesMan
                                             && CartType != CartType.Estimation;

            bool isConvEnabled = CartType == CartType.SalesOrder ? AppSettings.WebReporter.GetConfigBoolValues("ORDERCONV") : AppSettings.WebReporter.GetConfigBoolValues("ITMCONV");
            // Needs at least one conversion mapping; a null list counts as none.
            IsConversionAvailable = isConvEnabled && product.ConversionApplicable && product.ConversionMappings != null && product.ConversionMappings.Count > 0;

            int volumeDiscount = 0;

            string discountConfig = CartType == CartType.SalesOrder ? "ORDER_AIDISC" : "AIDISC";
            // Reads the same tag as the item discount above, so both parse the same number; this
            // one gates the volumetric path.
            int.TryParse(AppSettings.WebReporter.ConfigurationFactory.UserConfiguration?.FirstOrDefault(i => i.TagId == discountConfig)?.ConfigValue, out volumeDiscount);

            // Volume discount and special offer below are split by ItemWiseDiscountAllowed: false
            // allows volume discount, true allows special offer. Both need a volumetric vertical.
            IsVolumnDiscountAvailable = volumeDiscount != 0 && string.IsNullOrEmpty(product.DoNumber)
                                        && product.DiscountApplicable && AppSettings.WebReporter.CurrentVertical.IsVolumetric
                                        && !AppSettings.WebReporter.ConfigurationFactory.ItemWiseDiscountAllowed;

            // Special offer requires ItemWiseDiscountAllowed, a volumetric vertical and an invoice
            // cart.
            bool isSpecialOfferAvailable = (AppSettings.WebReporter.ConfigurationFactory.ItemWiseDiscountAllowed || (AppSettings.WebReporter.ConfigurationFactory.ItemWiseDiscountAllowed && AppSettings.WebReporter.ConfigurationFactory.ApplyAllOffer)) &&
                               AppSettings.WebReporter.CurrentVertical.IsVolumetric && CartType == CartType.Invoice;

            IsSpecialOfferAvailable = isSpecialOfferAvailable;

            string freeQuantityConfig = CartType == CartType.SalesOrder ? "ORDER_FREEQTY" : "FREEQTY";
            IsFreeAvailable = AppSettings.WebReporter.GetUserConfigBoolValues(freeQuantityConfig) && CartType != CartType.Estimation && string.IsNullOrEmpty(product.DoNumber);
            // When the base product honours item-wise properties, the product's own AllowFree must
            // also be true.
            if (AppSettings.WebReporter.CurrentBaseProduct.IsItemWisePropertyConsideredForFree)
            {
                IsFreeAvailable = IsFreeAvailable && product.AllowFree;
            }

            // "SERIALIZED" is matched case-insensitively through ToUpper, while "Service" must
            // match exactly. A null ProductType passes both checks.
            IsReturnAvailable = AppSettings.WebReporter.ConfigurationFactory.AllowReturnInSales && CartType != CartType.SalesReturn
                                && CartType != CartType.Estimation && CartType != CartType.SalesOrder
                                && (Model.Product as Product).ProductType?.ToUpper() != "SERIALIZED"
                                && (Model.Product as Product).ProductType != "Service"
                                && string.IsNullOrEmpty(product.DoNumber);

            IsProcessingTypeAvailable = IsFreeAvailable || IsReturnAvailable;

            // Sales orders outside the common process keep only quantity, free quantity and item
            // remarks; remarks are already governed by ORDER_ITRMK.
            if (CartType == CartType.SalesOrder && !AppSettings.WebReporter.CurrentVertical.IsCommonSalesOrderProcess)
            {
                IsPriceLevelAvailable = false;
                IsMeterAvailable = false;
                IsOpenItemAvailable = false;
                IsPriceAvailable = false;
                IsSalesManAvailable = false;
                IsSalesManMandatoryUXAvailable = false;
                IsConversionAvailable = false;
                IsVolumnDiscountAvailable = false;
                IsSpecialOfferAvailable = false;
                IsItemDiscountAvailable = false;
                IsFreeAvailable = false;
                IsReturnAvailable = false;
                IsProcessingTypeAvailable = false;
            }

            // With full-bill return enabled, a sales return takes the whole bill's quantities, so
            // quantity and free quantity are locked.
            if (CartType == CartType.SalesReturn && CartType != CartType.SalesOrder && AppSettings.WebReporter.ConfigurationFactory.IsFullBillReturnEnabled)
            {
                IsQuantityAvailable = false;
                IsFreeQuantityAvailable = false;
            }

            // Serialized items on an invoice cannot change quantity or free quantity.
            if (CartType == CartType.Invoice && (Model.Product as Product).ProductType?.ToUpper() == "SERIALIZED")
            {
                IsQuantityAvailable = false;
                IsFreeQuantityAvailable = false;
            }

            // Offer-generated lines keep their quantity and cannot be returned; processing type
            // stays as computed earlier.
            if ((Model.Product as Product).IsAutoGeneratedItemFromOffer)
            {
                IsQuantityAvailable = false;
                IsReturnAvailable = false;
            }

            // A SKU whose IU is above 1 cannot switch units.
            if (Model.Product is Product && (Model.Product as Product).SkuDetail != null && (Model.Product as Product).SkuDetail.IU > 1)
            {
                IsConversionAvailable = false;
            }

            // The item added by an offer loses every option except quantity and free quantity.
            if (Model.Product is Product && ((Model.Product as Product).IsOfferApplied && (Model.Product as Product).IsNextAddedItem))
            {
                IsPriceLevelAvailable = false;
                IsMeterAvailable = false;
                IsOpenItemAvailable = false;
                IsPriceAvailable = false;
                IsItemRemarksAvailable = false;
                IsSalesManAvailable = false;
                IsSalesManMandatoryUXAvailable = false;
                IsConversionAvailable = false;
                IsVolumnDiscountAvailable = false;
                IsSpecialOfferAvailable = false;
                IsItemDiscountAvailable = false;
                IsFreeAvailable = false;
                IsReturnAvailable = false;
                IsProcessingTypeAvailable = false;
            }

            // Applies to every sales order, including the common process, which the earlier block
            // skipped.
            if (CartType == CartType.SalesOrder)
            {
                IsReturnAvailable = false;
            }

            // On sales returns, price, unit, open item, remarks and further return are all locked.
            if (CartType == CartType.SalesReturn && CartType != CartType.SalesOrder)
            {
                IsConversionAvailable = false;
                IsOpenItemAvailable = false;
                IsPriceAvailable = false;
                IsPriceLevelAvailable = false;
                IsItemRemarksAvailable = false;
                IsReturnAvailable = false;
            }

            if (!dontSetVisibility)
            {
                ShowQuantityVisibility = BoolHelper.ToVisibility(IsQuantityAvailable);
                // Free quantity is also hidden when the model's product carries a DoNumber. A null
                // product counts as having none.
                ShowFreeQuantityVisibility = BoolHelper.ToVisibility(IsFreeQuantityAvailable && string.IsNullOrEmpty((Model.Product as Product)?.DoNumber));
                ShowPriceLevelVisibility = BoolHelper.ToVisibility(IsPriceLevelAvailable);
                ShowMeterVisibility = BoolHelper.ToVisibility(IsMeterAvailable);
                ShowOpenItemVisibility = BoolHelper.ToVisibility(IsOpenItemAvailable);
                ShowPriceVisibility = BoolHelper.ToVisibility(IsPriceAvailable);
                ShowItemRemarksVisibility = BoolHelper.ToVisibility(IsItemRemarksAvailable);

                ShowSalesManVisiblity = BoolHelper.ToVisibility(IsSalesManAvailable);
                ShowSalesManMandatoryUXVisiblity = BoolHelper.ToVisibility(IsSalesManMandatoryUXAvailable);
                ShowConversionVisibility = BoolHelper.ToVisibility(IsConversionAvailable);

                ShowVolumeDiscountVisibility = BoolHelper.ToVisibility(IsVolumnDiscountAvailable);
                ShowSpecialOfferVisibility = BoolHelper.ToVisibility(IsSpecialOfferAvailable);

                ShowItemDiscountVisibility = BoolHelper.ToVisibility(IsItemDiscountAvailable);

                FreeVisiblity = BoolHelper.ToVisibility(IsFreeAvailable);
                ReturnVisiblity = BoolHelper.ToVisibility(IsReturnAvailable);

                ProcessingTypeVisibility = BoolHelper.ToVisibility(IsProcessingTypeAvailable);

                // Only the return button is hidden; IsReturnAvailable and the processing-type
                // visibility keep their values.
                if (ShowMeterVisibility == Visibility.Visible)
                {
                    ReturnVisiblity = Visibility.Collapsed;
                }

                // For free lines the price, open-item, discount and offer fields are hidden while
                // their flags stay true, so code reading the flags still sees them as available.
                if (IsPriceAvailable && product.IsFree)
                {
                    ShowPriceVisibility = Visibility.Collapsed;
                }

                if (IsOpenItemAvailable && product.IsFree)
                {
                    ShowOpenItemVisibility = Visibility.Collapsed;
                }

                if (IsItemDiscountAvailable && product.IsFree)
                {
                    ShowItemDiscountVisibility = Visibility.Collapsed;
                }

                if (IsSpecialOfferAvailable && product.IsFree)
                {
                    ShowSpecialOfferVisibility = Visibility.Collapsed;
                }

                // In item-discount mode 2, returned lines hide the discount field.
                if (IsItemDiscountAvailable && product.IsReturn && AppSettings.WebReporter.ConfigurationFactory.AllowedItemDiscountMode == 2)
                {
                    ShowItemDiscountVisibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Holds the last column settings returned by the base product for the sale-history grid.
        /// </summary>
        SaleHistoryVisibility saleHistoryVisibility { get; set; }
        void SetRateHistoryColumnsVisibility(bool customerVisibility)
        {
            // The explicit cast throws InvalidCastException if the base product returns another
            // type.
            saleHistoryVisibility = (SaleHistoryVisibility)AppSettings.WebReporter.CurrentBaseProduct.SetSaleHistoryColumnsVisibility(customerVisibility);
            InvoiceNumberVisibility = saleHistoryVisibility.InvoiceNumberVisibility;
            InvoiceDateVisibility = saleHistoryVisibility.InvoiceNumberVisibility;
            SkuNoVisibility = saleHistoryVisibility.SkuNoVisibility;
            QuantityVisibility = saleHistoryVisibility.QuantityVisibility;
            priceVisibility = saleHistoryVisibility.PriceVisibility;
            MrpVisibility = saleHistoryVisibility.MrpVisibility;
            IdVisibility = saleHistoryVisibility.IdVisibility;
            BillNoVisibility = saleHistoryVisibility.BillNoVisibility;
            LandingVisibility = saleHistoryVisibility.LandingVisibility;
            BillDateVisibility = saleHistoryVisibility.BillDateVisibility;
        }
        /// <summary>
        /// Switches from the edit form to the sale-history view: the show button, the details panel
        /// and its button are hidden, and the hide button appears. A null footer delegate is
        /// skipped. A thrown exception is logged as a warning and does not stop the method.
        /// </summary>
        void ShowSalesHistoryAction()
        {
            Log.Info("Inside ShowSalesHistoryAction", MethodBase.GetCurrentMethod(), "");
            ShowSalesHistoryVisibility = Visibility.Collapsed;
            HideSalesHistoryVisibility = Visibility.Visible;
            MoreDetails = Visibility.Collapsed;
            MoreDetailsButtonVisibility = Visibility.Collapsed;
            try
            {
                this.SetFooterVisibilityToFalse?.Invoke();
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, "", "", "",
                 InternalExceptionType.ExtensionProcess, ErrorCode.FW_BILLGRID_CUSTOMIZATION_MODULE,
                 ExceptionType.WARNING);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
            }
            Log.Info("End of ShowSalesHistoryAction", MethodBase.GetCurrentMethod(), "");
        }

        /// <summary>
        /// Returns to the edit form and asks the host to restore the footer.
        /// MoreDetailsButtonVisibility, collapsed when the history was opened, is not set here.
        /// </summary>
        public async void HideSalesHistoryAction()
        {
            Log.Info("Inside HideSalesHistoryAction", MethodBase.GetCurrentMethod(), "");
            ShowSalesHistoryVisibility = Visibility.Visible;
            HideSalesHistoryVisibility = Visibility.Collapsed;
            MoreDetails = Visibility.Visible;

            try
            {
                this.SetFooterVisibilityToTrue?.Invoke();
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, "", "", "",
                 InternalExceptionType.ExtensionProcess, ErrorCode.FW_BILLGRID_CUSTOMIZATION_MODULE,
                 ExceptionType.WARNING);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
            }
        }

        /// <summary>
        /// Only forwards to the host's InvokeSaleHistory delegate; no visibility changes here, and
        /// any exception is logged as a warning.
        /// </summary>
        void ShowMoreRateHistoryAction()
        {
            try
            {
                this.InvokeSaleHistory?.Invoke();
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, "", "", "",
                   InternalExceptionType.ExtensionProcess, ErrorCode.FW_BILLGRID_CUSTOMIZATION_MODULE,
                   ExceptionType.WARNING);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
            }
        }
        /// <summary>
        /// Makes the same state changes as HideSalesHistoryAction, including the footer callback.
        /// </summary>
        void BackToFormRateHistoryAction()
        {
            Log.Info("Inside HideSalesHistoryAction", MethodBase.GetCurrentMethod(), "");
            ShowSalesHistoryVisibility = Visibility.Visible;
            HideSalesHistoryVisibility = Visibility.Collapsed;
            MoreDetails = Visibility.Visible;
            try
            {
                this.SetFooterVisibilityToTrue?.Invoke();
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, "", "", "",
                 InternalExceptionType.ExtensionProcess, ErrorCode.FW_BILLGRID_CUSTOMIZATION_MODULE,
                 ExceptionType.WARNING);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
            }
        }

        void RateEditSalesHistoryAction()
        {
        }

        /// <summary>
        /// Returns true only when the entered quantity parses, the cart is a sales return or the
        /// product is auto-loaded for a sales order, and the entry exceeds the returnable quantity
        /// in the selected unit. Example: SaleReturnQty 12 with conversion factor 6 gives 2, so "3"
        /// returns true and "2" returns false.
        /// </summary>
        bool CheckQuantityAsExceed()
        {
            bool isQty = double.TryParse(quantity, out double qty);
            // A missing product or return quantity gives 0, so any positive entry counts as
            // exceeding.
            double returnQuantity = (Model?.Product as Product)?.SaleReturnQty ?? 0;
            // Converts base units into the selected unit. A factor of 0 skips the division so it
            // never divides by zero.
            if ((Model?.Product as Product).SelectedConversion != null && (Model?.Product as Product).ConversionFactor != 0)
            {
                returnQuantity /= (Model?.Product as Product).ConversionFactor;
            }
            if (isQty && (CartType == CartType.SalesReturn || (Model?.Product as Product)?.IsAutoLoadForSo == true))
            {
                // An empty entry, "0" or "." never counts as exceeding.
                if (qty > returnQuantity && !string.IsNullOrEmpty(quantity) && quantity != "0" && quantity != ".")
                {
                    return true;
                }
            }

            return false;
        }
    }
}
