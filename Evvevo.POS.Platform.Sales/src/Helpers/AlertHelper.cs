/*
 * Gives the sales screens one call for each validation, stock, prescription, offer and expiry
 * alert. Each method picks a localized title and body from the core resource strings, adds an icon
 * and sometimes buttons, and passes them to ShowWindowHelper.ShowMessage. Methods that ask the
 * user to choose return the DialogResult so the caller can branch on it, while the rest discard
 * it. Alerts that take values fill them into resource templates before showing them. GetHelpInfo
 * is the only member that shows nothing: it looks up a help entry from the app settings.
 */
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Settings;
using static Evvevo.POS.Core.Settings.AppSettings.WebReporter;
using Evvevo.POS.WPF.Shared.Controls;
using Evvevo.POS.WPF.Shared.Helpers;
using System.Globalization;
using System.Linq;
using System.Windows;

namespace Evvevo.POS.Platform.Sales.Helpers
{
    /// <summary>
    /// Holds no fields, so calls can come in any order and share no state. Every alert goes through
    /// ShowWindowHelper.ShowMessage.
    /// </summary>
    internal static class AlertHelper
    {
        public static void InvalidOperationsWarning()
        {
            // Fire-and-forget alerts like this one return nothing, so the caller must stop the
            // rejected operation itself.
            ShowWindowHelper.ShowMessage(Core.Properties.Resources.Information, Core.Properties.Resources.Invalid_Operations, MessageBoxImage.Asterisk);
        }
        public static void InvalidItemSelction()
        {
            ShowWindowHelper.ShowMessage(Core.Properties.Resources.Information, Core.Properties.Resources.Invalid_Item_Selection, MessageBoxImage.Asterisk);
        }

        public static void InvalidSalereturnItemSelction()
        {
            ShowWindowHelper.ShowMessage(Core.Properties.Resources.Information, Core.Properties.Resources.SaleReturn_Not_Supported_Item, MessageBoxImage.Asterisk);
        }
        
        public static void InvalidConversionMapping()
        {
            ShowWindowHelper.ShowMessage(Core.Properties.Resources.Information, Core.Properties.Resources.Invalid_Conversion_Mapping, MessageBoxImage.Asterisk);
        }

        public static void NonMRPValidation()
        {
            ShowWindowHelper.ShowMessage(Core.Properties.Resources.Warning, Core.Properties.Resources.NonMRP_Product_Validation, MessageBoxImage.Asterisk);
        }

        public static void NotLiveProduct()
        {
            ShowWindowHelper.ShowMessage(Core.Properties.Resources.Warning, Core.Properties.Resources.Not_Live_Product, MessageBoxImage.Asterisk);
        }

        public static void InventoryNotAvaiable()
        {
            ShowWindowHelper.ShowMessage(Core.Properties.Resources.Stock, Core.Properties.Resources.InventoryNotAvaiable, MessageBoxImage.Asterisk);
        }

        public static void AlertMinimumStock(string itemName, double stock, double minimumStock)
        {
            // The template gets the item name, current stock and minimum stock as arguments 0, 1
            // and 2. The invariant culture keeps the decimal point fixed, so a stock of 2.5 shows
            // as "2.5" whatever the terminal locale.
            ShowWindowHelper.ShowMessage(Core.Properties.Resources.Information, string.Format(CultureInfo.InvariantCulture, Core.Properties.Resources.AlertMinimumStockMessage, itemName, stock, minimumStock), MessageBoxImage.Asterisk);
        }

        public static void InvalidEmbeddedBarcodeAlert(string value)
        {
            // The rejected barcode text is shown as given, with its own header and an exclamation
            // icon instead of the plain information icon.
            ShowWindowHelper.ShowMessage(Core.Properties.Resources.InvalidEmbeddedBarcodeHeader, string.Format(CultureInfo.InvariantCulture, Core.Properties.Resources.InvalidEmbeddedBarcodeMsg, value), MessageBoxImage.Exclamation);
        }

        public static DialogResult InvalidSerailItem()
        {
            // Returns the dialog result, unlike most alerts here, so callers can react to how the
            // user closed it.
            return ShowWindowHelper.ShowMessage(Core.Properties.Resources.Warning, Core.Properties.Resources.InValidSerialItem, MessageBoxImage.Warning);
        }

        public static DialogResult InvalidTaxIdField()
        {
            return ShowWindowHelper.ShowMessage(Core.Properties.Resources.Warning, Core.Properties.Resources.No_Tax_Mapped_Warning, MessageBoxImage.Warning);
        }

        public static void ScannedItemNotFound()
        {
            // Passes autoAcceptable from the ScannedItemNotFoundPopupHideUsingCtrlEnter
            // configuration flag, so how this popup can be dismissed depends on that setting. It
            // is read at call time, so a change applies to the next scan.
            ShowWindowHelper.ShowMessage(Core.Properties.Resources.Information, Core.Properties.Resources.ScannedItemNotFound, MessageBoxImage.Asterisk, autoAcceptable: AppSettings.WebReporter.ConfigurationFactory.ScannedItemNotFoundPopupHideUsingCtrlEnter);
        }

        public static void InvalidUserInput()
        {
            ShowWindowHelper.ShowMessage(Core.Properties.Resources.Error, Core.Properties.Resources.InvalidUserInput, MessageBoxImage.Error);
        }

        public static void PriceMasterValidation()
        {
            ShowWindowHelper.ShowMessage(Core.Properties.Resources.Error, Core.Properties.Resources.PriiceMasterValidation, MessageBoxImage.Error);
        }

        public static DialogResult GSTRegularBusinessValidationOkMessage()
        {
            // Shows an information-only notice. The returned result lets the caller wait for the
            // acknowledgement before going on.
            return ShowWindowHelper.ShowMessage(Core.Properties.Resources.Attention, Core.Properties.Resources.GSTRegularCartValidation, MessageBoxImage.Information);
        }
        public static DialogResult GSTRegularBusinessValidation()
        {
            // Offers OK/Cancel, and the primary button reads Set_as_Consumer. The caller should
            // treat OK as agreeing to switch the GST treatment to consumer, and Cancel as keeping
            // it.
            return ShowWindowHelper.ShowMessage(Core.Properties.Resources.Override_GST_Treatment, Core.Properties.Resources.GSTRegularCartValidationForConsumer, MessageBoxImage.Asterisk, MessageBoxButton.OKCancel, primaryButtonLabelCustomText: Core.Properties.Resources.Set_as_Consumer);
        }

        public static void ParameterValidation()
        {
            ShowWindowHelper.ShowMessage(Core.Properties.Resources.Error, Core.Properties.Resources.ParameterValidation, MessageBoxImage.Error);
        }

        public static void InvalidFrmeAndLensCartDetails()
        {
            ShowWindowHelper.ShowMessage(Core.Properties.Resources.Information, Core.Properties.Resources.Invalid_Products, MessageBoxImage.Asterisk);
        }

        public static void PrescriptionMandatoryMessage()
        {
            ShowWindowHelper.ShowMessage(Core.Properties.Resources.Information, Core.Properties.Resources.Prescription_Mandatory, MessageBoxImage.Asterisk);
        }

        public static void NoPrescrption()
        {
            ShowWindowHelper.ShowMessage(Core.Properties.Resources.Information, Core.Properties.Resources.No_Valid_Prescription, MessageBoxImage.Asterisk);
        }

        public static void PrescriptionNameNotFound()
        {
            ShowWindowHelper.ShowMessage(Core.Properties.Resources.Information, Core.Properties.Resources.Invalid_Prescription_Name, MessageBoxImage.Asterisk);
        }
        public static void EmptyListRetrived()
        {
            ShowWindowHelper.ShowMessage(Core.Properties.Resources.Information, Core.Properties.Resources.No_Item_Retrieved, MessageBoxImage.Asterisk);
        }

        public static void EditQtyRestriction()
        {
            ShowWindowHelper.ShowMessage(Core.Properties.Resources.Information, Core.Properties.Resources.Edit_Qty_Restriction, MessageBoxImage.Asterisk);
        }

        public static void EditDOQtyRestriction()
        {
            // Has its own title for delivery-order quantity edits, separate from the generic
            // EditQtyRestriction alert above.
            ShowWindowHelper.ShowMessage(Core.Properties.Resources.Edit_Quantity, Core.Properties.Resources.DO_Edit_Quantity_Message, MessageBoxImage.Asterisk);
        }

        public static void QtyVaidation()
        {
            ShowWindowHelper.ShowMessage(Core.Properties.Resources.Information, Core.Properties.Resources.Qty_Vaidation, MessageBoxImage.Asterisk);
        }

        public static void QtyMismatchVaidation()
        {
            ShowWindowHelper.ShowMessage(Core.Properties.Resources.QuantityMismatch, Core.Properties.Resources.QuantityMismatchContent, MessageBoxImage.Asterisk);
        }
        public static void FreeQuantityShouldNotBeGreaterThan(double maxFreeQuantityValue)
        {
            // Unlike most formatted alerts here, this one uses the current culture. For example,
            // 2.5 shows as "2,5" on a comma-decimal locale.
            ShowWindowHelper.ShowMessage(Core.Properties.Resources.Information, string.Format(CultureInfo.CurrentCulture, Core.Properties.Resources.FreeQuantityShouldNotBeGreaterThan, maxFreeQuantityValue), MessageBoxImage.Asterisk);
        }

        public static void FqtyValidationIsFree()
        {
            ShowWindowHelper.ShowMessage(Core.Properties.Resources.Information, Core.Properties.Resources.FqtyValidationIsFree, MessageBoxImage.Asterisk);
        }

        public static void SerilizedItemQuantityAddWarning()
        {
            ShowWindowHelper.ShowMessage(Core.Properties.Resources.Information, Core.Properties.Resources.SerilizedItemQuantityAddWarning, MessageBoxImage.Asterisk);
        }

        public static void NextItemSelectionWarning()
        {
            ShowWindowHelper.ShowMessage(Core.Properties.Resources.Information, Core.Properties.Resources.DisabledAutoItemConfigWarning, MessageBoxImage.Asterisk);
        }

        public static void InvalidInputQtyAllow(string message, int decimalDigits)
        {
            // The caller supplies the format string, not a resource key. Its {0} placeholder gets
            // decimalDigits, so "allows {0} decimals" with 3 reads "allows 3 decimals". A template
            // without {0} shows unchanged.
            ShowWindowHelper.ShowMessage(Core.Properties.Resources.Information, string.Format(CultureInfo.CurrentCulture, message, decimalDigits), MessageBoxImage.Asterisk);
        }
        public static HelpInfo GetHelpInfo(string key)
        {
            // Returns null when HelpInfos yields null or no entry has a matching key. If several
            // entries share the key, the first in sequence order wins. Keys are compared with
            // ordinary case-sensitive string equality.
            return AppSettings.WebReporter.AppType.HelpInfos()?.Where(i => i.Key == key)?.FirstOrDefault();
        }
        public static DialogResult RemoveAppliedCustomizations()
        {
            // Yes/No dialog whose buttons are relabelled Clear and Cancel. The caller should
            // remove the customizations only when the result shows the first button was chosen.
            return ShowWindowHelper.ShowMessage(Core.Properties.Resources.ClearCartHeader, Core.Properties.Resources.Remove_Applied_Customization, MessageBoxImage.Warning, MessageBoxButton.YesNo, Core.Properties.Resources.Clear, Core.Properties.Resources.Cancel);
        }

        public static void RestrictMoreThanOneSchemeOfferSelection()
        {
            // Uses the Information title but a warning icon, the same pairing as the special-offer
            // alert below.
            ShowWindowHelper.ShowMessage(Core.Properties.Resources.Information, Core.Properties.Resources.RestrictMoreThanOneSchemeOfferSelection, MessageBoxImage.Warning);
        }
        public static void RestrictMoreThanOneSpecialOfferSelection()
        {
            ShowWindowHelper.ShowMessage(Core.Properties.Resources.Information, Core.Properties.Resources.RestrictMoreThanOneSpecialOfferSelection, MessageBoxImage.Warning);
        }
        
        public static void SoToSalesStockMisMatch()
        {
            // When ToThrowExceptionAlertBox is set, the headless variant of the stock-mismatch
            // text is shown instead of the interactive one. The flag is read on every call.
            ShowWindowHelper.ShowMessage(Core.Properties.Resources.Information, Core.Settings.AppSettings.WebReporter.ToThrowExceptionAlertBox ? Core.Properties.Resources.SoToSalesStockMisMatchHeadless : Core.Properties.Resources.SoToSalesStockMisMatch, MessageBoxImage.Asterisk);
        }

        public static void NoStockMismatchValues()
        {
            ShowWindowHelper.ShowMessage(Core.Properties.Resources.Information, Core.Properties.Resources.NoStockMismatchValues, MessageBoxImage.Asterisk);
        }
        public static void RestrictItemAddForSotoINvoice()
        {
            // Shown when an item is added to an invoice converted from a sales order. The caller
            // must refuse the addition itself, because nothing is returned.
            ShowWindowHelper.ShowMessage(Core.Properties.Resources.Item_Mismatch, Core.Properties.Resources.RestrictSoToSaleItemAddition, MessageBoxImage.Asterisk);
        }
        public static void AlertExpiryControl(string expiryDate)
        {
            // Uses the NotAllowed title and returns nothing, so the caller blocks the expired
            // batch. expiryDate is already a string, so formatting only inserts it unchanged.
            ShowWindowHelper.ShowMessage(Core.Properties.Resources.NotAllowed, string.Format(CultureInfo.InvariantCulture, Core.Properties.Resources.AlertExpiryControl, expiryDate), MessageBoxImage.Warning);
        }
        public static DialogResult AlertExpiryWarning(string expiryDate)
        {
            // The one expiry alert offering Yes/No. Callers should go ahead with the item only on
            // the affirmative result.
            return ShowWindowHelper.ShowMessage(Core.Properties.Resources.Warning, string.Format(CultureInfo.InvariantCulture, Core.Properties.Resources.AlertExpiryWarning, expiryDate), MessageBoxImage.Warning,MessageBoxButton.YesNo);
        }
        public static void AlertShortExpiryWarning(string expiryDate)
        {
            // Advisory only: a Warning title, no buttons beyond the default and no result, so the
            // sale is not stopped here.
            ShowWindowHelper.ShowMessage(Core.Properties.Resources.Warning, string.Format(CultureInfo.InvariantCulture, Core.Properties.Resources.AlertShortExpiryWarning, expiryDate), MessageBoxImage.Warning);
        }

        public static void AlertExpiry(string expiryDate)
        {
            // Same NotAllowed title as AlertExpiryControl but a different message template.
            // Callers choose which one applies.
            ShowWindowHelper.ShowMessage(Core.Properties.Resources.NotAllowed, string.Format(CultureInfo.InvariantCulture, Core.Properties.Resources.AlertExpiry, expiryDate), MessageBoxImage.Warning);
        }
        public static void AlertProfitMarginForItems(double itemMargin,double profitMargin)
        {
            // With no format provider, the two margin values are formatted in the current culture.
            // The remaining positional arguments go to ShowMessage as they stand, and ShowMessage
            // defines what they mean.
            ShowWindowHelper.ShowMessage(Core.Properties.Resources.Warning, string.Format(Core.Properties.Resources.Item_Profit_Margin, itemMargin, profitMargin) , MessageBoxImage.Error, MessageBoxButton.OK, "", "", "", false, true, true);
        }
        public static void AllowedQuantityExceededAlert(string categoryName, string maxAllowedQty)
        {
            // Both inserted values are strings, so the invariant culture does not change how they
            // appear.
            ShowWindowHelper.ShowMessage(Core.Properties.Resources.Allowed_Qty_Exceeded, string.Format(CultureInfo.InvariantCulture, Core.Properties.Resources.Max_Quantity_Restriction_Category_Based, categoryName,maxAllowedQty), MessageBoxImage.Warning);
        }
    }
}
