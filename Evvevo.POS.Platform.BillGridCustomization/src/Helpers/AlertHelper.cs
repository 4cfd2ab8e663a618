/*
 * Each alert is a static method that calls ShowWindowHelper.ShowMessage with a fixed title,
 * message and icon, plus a button set for confirmations. Titles and texts come from Resources
 * strings; the price-list alerts also insert AppSettings.WebReporter.AppType.PriceLevelText into
 * their title and text. Methods returning void only inform the user. Methods returning
 * DialogResult pass the user's choice back, so the caller can decide whether to go on, clear or
 * cancel. The class holds no state, so its methods can be called in any order.
 */
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.WPF.Shared.Helpers;
using System.Globalization;
using System.Windows;

namespace Evvevo.POS.Platform.BillGridCustomization.Helpers
{
    /// <summary>
    /// Internal, so only code in this assembly can raise these alerts.
    /// </summary>
    internal static class AlertHelper
    {
        public static void InvalidProductCustomizationConfigWarning()
        {
            ShowWindowHelper.ShowMessage(Resources.Information, Resources.InvalidProductCustomizationConfigWarning, MessageBoxImage.Information);
        }

        public static void ValidationFullBillReturn()
        {
            ShowWindowHelper.ShowMessage(Resources.Information, Resources.BillGridCust_PartialReturnValidation, MessageBoxImage.Information);
        }

        public static void ValidationRateEditForOfferItem()
        {
            ShowWindowHelper.ShowMessage(Resources.Information, Resources.RateEditNotSupportForOfferItem, MessageBoxImage.Information);
        }

        public static void NextItemSelectionWarning()
        {
            ShowWindowHelper.ShowMessage(Resources.Information, Resources.DisabledAutoItemConfigWarning, MessageBoxImage.Information);
        }

        public static void PriceListInActiveWarning()
        {
            // PriceLevelText is both the title and the first placeholder of the
            // PriceList_InActive_Warning template. Because the argument is a string, the invariant
            // culture inserts it unchanged.
            ShowWindowHelper.ShowMessage(AppSettings.WebReporter.AppType.PriceLevelText, string.Format(CultureInfo.InvariantCulture, Resources.PriceList_InActive_Warning, AppSettings.WebReporter.AppType.PriceLevelText), MessageBoxImage.Warning);
        }

        public static void PriceListItemInActiveWarning()
        {
            // Same shape as PriceListInActiveWarning, but uses the PriceListItem_InActive_Warning
            // template.
            ShowWindowHelper.ShowMessage(AppSettings.WebReporter.AppType.PriceLevelText, string.Format(CultureInfo.InvariantCulture, Resources.PriceListItem_InActive_Warning, AppSettings.WebReporter.AppType.PriceLevelText), MessageBoxImage.Warning);
        }

        /// <summary>
        /// Returns the choice from an OK/Cancel dialog. Resources.Select_New and
        /// Resources.Clear_Existing are passed after the button set, with an empty string between
        /// them.
        /// </summary>
        public static DialogResult PriceLevelAlreadyAppliedWarning(string priceLevelName = "")
        {
            // The first placeholder gets PriceLevelText, a space char and the name. For example,
            // "Price Level" and "Retail" give "Price Level Retail", while the default empty name
            // leaves a trailing space. The second placeholder gets PriceLevelText alone.
            return ShowWindowHelper.ShowMessage(Resources.Price_Level, string.Format(@System.Globalization.CultureInfo.CurrentCulture, Resources.PriceLevelAlreadyAppliedWarning, AppSettings.WebReporter.AppType.PriceLevelText + ' ' + priceLevelName, AppSettings.WebReporter.AppType.PriceLevelText), MessageBoxImage.Information, MessageBoxButton.OKCancel, Resources.Select_New, "", Resources.Clear_Existing);
        }

        /// <summary>
        /// OK/Cancel confirmation. Clear_And_Apply and Keep_Existing fill the same extra slots as
        /// in PriceLevelAlreadyAppliedWarning.
        /// </summary>
        public static DialogResult DiscountRestrictionIfPriceLevelAppliedMessage()
        {
            return ShowWindowHelper.ShowMessage(Resources.Information, Resources.DiscountRestrictionIfPriceLevelAppliedMessage, MessageBoxImage.Information, MessageBoxButton.OKCancel, Resources.Clear_And_Apply, "", Resources.Keep_Existing);
        }

        public static DialogResult InsufficientStock()
        {
            // Resources.RemoveItem is the only extra text after the OKCancel button set. The
            // result goes back to the caller.
            return ShowWindowHelper.ShowMessage(Resources.Insufficient_Stock, Resources.InsufficientStockMsg, MessageBoxImage.Warning, MessageBoxButton.OKCancel, Resources.RemoveItem);
        }

        public static DialogResult InactiveItem()
        {
            return ShowWindowHelper.ShowMessage(Resources.Remove + " " + Resources.Item, Resources.RemoveInactiveItem, MessageBoxImage.Warning, MessageBoxButton.OKCancel, Resources.Remove);
        }

        public static DialogResult ItemDeleteConfirmation()
        {
            // Yes/No with no extra texts. The caller checks the returned DialogResult.
            return ShowWindowHelper.ShowMessage(Resources.Information, Resources.ItemDeleteConfirmation, MessageBoxImage.Information, MessageBoxButton.YesNo);
        }

        /// <summary>
        /// Uses the same button texts as DiscountRestrictionIfPriceLevelAppliedMessage, with the
        /// bill-discount restriction message instead.
        /// </summary>
        public static DialogResult ItemDiscountRestrictionIfBillDiscountAppliedMessage()
        {
            return ShowWindowHelper.ShowMessage(Resources.Information, Resources.ItemDiscountRestrictionIfBillDiscountApplied, MessageBoxImage.Information, MessageBoxButton.OKCancel, Resources.Clear_And_Apply, "", Resources.Keep_Existing);
        }

        public static void ItemFreeNotAllowedWithFreeQuantity()
        {
            ShowWindowHelper.ShowMessage(Resources.Information, Resources.ItemFreeNotAllowedWithFreeQuantity, MessageBoxImage.Information);
        }

        public static void ConversionRestrictionForIUEnabledItems()
        {
            ShowWindowHelper.ShowMessage(Resources.Information, Resources.ConversionRestrictionForIUEnabledItems, MessageBoxImage.Information);
        }

        public static void SaleReturnEnableError()
        {
            ShowWindowHelper.ShowMessage(Resources.Information, Resources.SaleReturnEnableError, MessageBoxImage.Warning);
        }

        public static void SaleOrderEnableError()
        {
            ShowWindowHelper.ShowMessage(Resources.Information, Resources.SaleOrderEnableError, MessageBoxImage.Warning);
        }

        public static void ItemSelectionWarning()
        {
            ShowWindowHelper.ShowMessage(Resources.Information, Resources.ItemSelectionWarning, MessageBoxImage.Information);
        }

        public static void DisabledItemConfigWarning()
        {
            ShowWindowHelper.ShowMessage(Resources.Information, Resources.DisabledItemConfigWarning, MessageBoxImage.Information);
        }

        public static void SerilizedItemQuantityAddWarning()
        {
            ShowWindowHelper.ShowMessage(Resources.Information, Resources.SerilizedItemQuantityAddWarning, MessageBoxImage.Information);
        }

        public static DialogResult EditConversionWarningForEanCodeBasedConversion()
        {
            // Returns a DialogResult although no button set is passed, so the result comes from
            // the shorter ShowMessage overload.
            return ShowWindowHelper.ShowMessage(Resources.Information, Resources.Coversion_Info, MessageBoxImage.Information);
        }

        public static DialogResult RemoveAppliedPriceLevel()
        {
            return ShowWindowHelper.ShowMessage(Resources.Remove, Resources.RemoveAppliedPriceLevel, MessageBoxImage.Warning, MessageBoxButton.YesNo);
        }

        public static DialogResult RemoveAppliedDiscount()
        {
            // Unlike RemoveAppliedPriceLevel, this passes Resources.Clear and Resources.Cancel
            // after the YesNo button set.
            return ShowWindowHelper.ShowMessage(Resources.ClearCartHeader, Resources.RemoveAppliedDiscount, MessageBoxImage.Warning, MessageBoxButton.YesNo, Resources.Clear, Resources.Cancel);
        }

        public static void ReturnCustomizationRestriction()
        {
            ShowWindowHelper.ShowMessage(Resources.Information, Resources.ReturnCustomizationRestrictionMessage, MessageBoxImage.Information);
        }

        public static void OfferWarningForCustomer()
        {
            ShowWindowHelper.ShowMessage(Resources.Information, Resources.Offer_Not_Allowed_For_This_Customer, MessageBoxImage.Information);
        }

        public static void AlertFreeExceedMessage()
        {
            ShowWindowHelper.ShowMessage(Resources.Information, Resources.Free_Exceeds_Offer_Message, MessageBoxImage.Information);
        }

        public static void SaleHistoryNotAvailableMessage(string productName)
        {
            // productName fills the first placeholder of Sale_History_Not_Available. A null name
            // formats as an empty string.
            ShowWindowHelper.ShowMessage(Resources.Information, string.Format(CultureInfo.InvariantCulture, Resources.Sale_History_Not_Available, productName), MessageBoxImage.Information);
        }

        public static void AlertSaleHistoryNotAvailableForCustomerMessage()
        {
            // string.Format with no arguments still parses the template. Doubled braces become
            // single, and any placeholder would throw FormatException.
            ShowWindowHelper.ShowMessage(Resources.Information, string.Format(CultureInfo.InvariantCulture, Resources.Sale_History_Not_Available_For_Customer_Message), MessageBoxImage.Information);
        }

        public static void AlertSelectItemMessage()
        {
            ShowWindowHelper.ShowMessage(Resources.Select_Item, string.Format(CultureInfo.InvariantCulture, Resources.Select_Any_Item), MessageBoxImage.Warning);
        }

        public static DialogResult CustomerSelectionMandateTender()
        {
            return ShowWindowHelper.ShowMessage(Resources.Select_Customer, Resources.Customer_Mandatory_Message, MessageBoxImage.Warning, MessageBoxButton.OKCancel, Resources.Select_Customer);
        }

        public static void AllowedQuantityExceededAlert(string categoryName, string maxAllowedQty)
        {
            // categoryName and maxAllowedQty fill the first and second placeholders as given. A
            // string quantity such as "12.5" shows exactly as the caller formatted it.
            ShowWindowHelper.ShowMessage(Resources.Allowed_Qty_Exceeded, string.Format(CultureInfo.InvariantCulture, Resources.Max_Quantity_Restriction_Category_Based, categoryName, maxAllowedQty), MessageBoxImage.Warning);
        }

        public static void QuickAddCustomer()
        {
            // Shows Resources.Item_salesHistory_Not_Available as an information message, with no
            // choice returned.
            ShowWindowHelper.ShowMessage(Resources.Information, Resources.Item_salesHistory_Not_Available, MessageBoxImage.Information);
        }

        public static DialogResult CustomerRemoveWhileDoValidatedMsg()
        {
            // Question icon with OK/Cancel, and Resources.Clear_Cart passed as the extra text.
            return ShowWindowHelper.ShowMessage(Resources.Clear_Customer, Resources.DoRemoveCustomerMsg, MessageBoxImage.Question, MessageBoxButton.OKCancel, Resources.Clear_Cart);
        }
    }
}
