/*
 * Shows the sales screen's standard message dialogs through ShowWindowHelper. Each static method
 * fixes a title, body text from Resources, an icon and a button set. Some bodies are formatted
 * with AppSettings values or caller data. Methods that return DialogResult hand the user's choice
 * back so the caller can branch on it, while the void ones only display the message. The class
 * holds no state, so the methods can be called in any order.
 */
using System.Globalization;
using System.Windows;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using Evvevo.POS.WPF.Shared.Helpers;

namespace Evvevo.POS.Platform.SalesCustomization.Helpers
{
    /// <summary>
    /// Every ShowMessage call here ends with the same two flags, false then true, so a new alert
    /// should copy that tail to look and behave like the rest.
    /// </summary>
    public static class AlertHelper
    {

        public static DialogResult InvalidDateWarning()
        {
            return ShowWindowHelper.ShowMessage(Resources.Warning, Resources.InvalidDateWarning,
                  MessageBoxImage.Warning, MessageBoxButton.OK, "",
                  "", "", false, true);
        }

        /// <summary>
        /// With isDelivery set, the dialog uses the Warning icon, the delivery-specific text and
        /// Resources.Select. Otherwise it uses the Asterisk icon and Resources.Select_Customer.
        /// </summary>
        public static DialogResult CustomerMandatoryWarning(bool isDelivery = false)
        {
            if(isDelivery)
            {
                return ShowWindowHelper.ShowMessage(Resources.Select_Customer, Resources.DeliveryCustomerMandatoryWarning,
                  MessageBoxImage.Warning, MessageBoxButton.OKCancel, Resources.Select,
                  "", "", false, true);
            }
            return ShowWindowHelper.ShowMessage(Resources.Select_Customer, Resources.CustomerMandatoryWarning,
                  MessageBoxImage.Asterisk, MessageBoxButton.OKCancel, Resources.Select_Customer,
                  "", "", false, true);
        }

        /// <summary>
        /// Only the delivery branch differs from CustomerMandatoryWarning. The non-delivery branch
        /// shows exactly the same resources, icon and buttons, so changing that text affects both
        /// methods.
        /// </summary>
        public static DialogResult CustomerMandatoryWarningForOrder(bool isDelivery = false)
        {
            if (isDelivery)
            {
                return ShowWindowHelper.ShowMessage(Resources.Select_Customer, Resources.DeliveryCustomerMandatoryWarningForOrder,
                  MessageBoxImage.Warning, MessageBoxButton.OKCancel, Resources.Select,
                  "", "", false, true);
            }
            return ShowWindowHelper.ShowMessage(Resources.Select_Customer, Resources.CustomerMandatoryWarning,
                  MessageBoxImage.Asterisk, MessageBoxButton.OKCancel, Resources.Select_Customer,
                  "", "", false, true);
        }

        public static DialogResult CartClearWarning()
        {
            return ShowWindowHelper.ShowMessage(Resources.ClearCartHeader, Resources.CartClearWarning,
                  MessageBoxImage.Question, MessageBoxButton.YesNo, Resources.Clear,
                  Resources.Cancel, "", false, true);
        }

        /// <summary>
        /// Pairs with DiscountRestrictionIfPriceLevelAppliedMessage: both offer Clear_And_Apply
        /// against Keep_Existing. Keep_Existing is passed in the third text slot, not the second.
        /// </summary>
        public static DialogResult PriceLevelRestrictionIfDiscountAppliedMessage()
        {
            return ShowWindowHelper.ShowMessage(Resources.Information, Resources.PriceLevelRestrictionIfDiscountAppliedMessage,
                  MessageBoxImage.Asterisk, MessageBoxButton.OKCancel, Resources.Clear_And_Apply,
                  "", Resources.Keep_Existing, false, true);
        }

        public static void InvalidOperationsWarning()
        {
            ShowWindowHelper.ShowMessage(Resources.Information, Resources.Invalid_Operations, MessageBoxImage.Asterisk,
             MessageBoxButton.OK, "", "", "", false, true);
        }

        /// <summary>
        /// The header and the inserted word come from AppSettings.WebReporter.AppType, so the
        /// wording follows the configured app type. The resource must contain a {0} placeholder,
        /// and a {1} or higher would throw FormatException.
        /// </summary>
        public static void PriceListInActiveWarning()
        {
            ShowWindowHelper.ShowMessage(AppSettings.WebReporter.AppType.PriceLevelHeaderText,
              string.Format(CultureInfo.InvariantCulture, Resources.PriceList_InActive_Warning,
              AppSettings.WebReporter.AppType.PriceLevelText), System.Windows.MessageBoxImage.Warning, MessageBoxButton.OK, "", "", "", false, true);
        }

        public static void BillEditLoadFailure()
        {
            ShowWindowHelper.ShowMessage(Resources.Bill_Edit, Resources.BillEditLoadFailure,
             MessageBoxImage.Warning, MessageBoxButton.OK, "", "", "", false, true);
        }

        /// <summary>
        /// Unlike PriceListInActiveWarning, this formats with CurrentCulture. The same AppType text
        /// fills the header and the {0} slot of the body.
        /// </summary>
        public static DialogResult PriceLevelAlreadyAppliedWarning()
        {
            return ShowWindowHelper.ShowMessage(AppSettings.WebReporter.AppType.PriceLevelHeaderText,
                string.Format(System.Globalization.CultureInfo.CurrentCulture, Resources.PriceLevelAlreadyAppliedWarning,
                AppSettings.WebReporter.AppType.PriceLevelText),
                MessageBoxImage.Asterisk, MessageBoxButton.YesNo,
                Resources.Apply_New, Resources.Keep_Existing, "", false, true);
        }

        /// <summary>
        /// The title gets " ?" appended. The body puts item into {0} of ClearConflictMsg, so for
        /// item "Discount" the text shows "Discount" wherever {0} appears. If the resource has no
        /// placeholder, the item is silently dropped.
        /// </summary>
        public static DialogResult ClearConflict(string item)
        {
            return ShowWindowHelper.ShowMessage(Resources.ClearConflict + " ?",
                    string.Format(CultureInfo.InvariantCulture, Resources.ClearConflictMsg, item),
                    MessageBoxImage.Question, MessageBoxButton.YesNo,
                    Resources.Clear, "", "", false, true);
        }

        public static DialogResult DiscountRestrictionIfPriceLevelAppliedMessage()
        {
            return ShowWindowHelper.ShowMessage(Resources.Information,
                 Resources.DiscountRestrictionIfPriceLevelAppliedMessage,
                MessageBoxImage.Asterisk, MessageBoxButton.OKCancel, Resources.Clear_And_Apply,
                "", Resources.Keep_Existing, false, true);
        }

        public static DialogResult ConfirmShippingAddress()
        {
            return ShowWindowHelper.ShowMessage(Resources.Information,
                 Resources.Shipping_Address_Alert_Message,
                MessageBoxImage.Asterisk, MessageBoxButton.OKCancel,"",
                "", "", false, true);
        }

        /// <summary>
        /// Shown when a lookup returns nothing; it has a single OK button and no result to act on.
        /// </summary>
        public static void EmptyListRetrived()
        {
            ShowWindowHelper.ShowMessage(Resources.Information, Resources.No_Item_Retrieved,
             MessageBoxImage.Asterisk, MessageBoxButton.OK, "", "", "", false, true);
        }
        public static DialogResult InvalidTimeWarning()
        {
            return ShowWindowHelper.ShowMessage(Resources.Warning, Resources.InvalidTimeWarning,
                  MessageBoxImage.Warning, MessageBoxButton.OK, "",
                  "", "", false, true);
        }
        public static DialogResult RemoveHoldBillWarning()
        {
            return ShowWindowHelper.ShowMessage(Resources.Delete_Held_Bill, Resources.RemoveHoldBillWarning,
                  MessageBoxImage.Warning, MessageBoxButton.YesNo, Resources.Delete,
                  Resources.Cancel, "", false, true);
        }
       
        /// <summary>
        /// Uses the Success title and the Asterisk icon even though the body resource concerns an
        /// exception during hold.
        /// </summary>
        public static void StockClearInternertExceptionInHold()
        {
            ShowWindowHelper.ShowMessage(Resources.Success, Resources.StockClearInternertExceptionInHold,
                  MessageBoxImage.Asterisk, MessageBoxButton.OK, "",
                  "", "", false, true);
        }

        /// <summary>
        /// The item names are appended directly after the resource text with no separator, so any
        /// spacing or punctuation must come from the resource or from itemNameList. A null list
        /// concatenates as an empty string.
        /// </summary>
        public static void ItemsFailedWhileRecallAction(string itemNameList)
        {
            ShowWindowHelper.ShowMessage(Resources.Information, Resources.Recall_Items_Failed + itemNameList, MessageBoxImage.Asterisk,
               MessageBoxButton.OK, "", "", "", false, true);
        }

        public static void BillDiscountConfigEnableWarning()
        {
            ShowWindowHelper.ShowMessage(Resources.Information, Resources.BillDiscountConfigEnableWarning,
               MessageBoxImage.Asterisk, MessageBoxButton.OK, "", "", "", false, true);
        }

        public static void SelectDeliveryAddressToContinue()
        {
            ShowWindowHelper.ShowMessage(Resources.Information, Resources.SelectDeliveryAddressToContinue,
               MessageBoxImage.Asterisk, MessageBoxButton.OK, "", "", "", false, true);
        }

        public static DialogResult LoadCrashedSaleMessage()
        {
            return ShowWindowHelper.ShowMessage(Resources.Information, Resources.LoadCrashedSaleMessage,
                 MessageBoxImage.Asterisk, MessageBoxButton.YesNo, "", "", "", false, true);
        }

        /// <summary>
        /// Goes through ShowMessagewithExtraWidth, which takes three extra flags (false, false,
        /// true) after the usual pair. Resources.Save is passed as the first text.
        /// </summary>
        public static DialogResult EditedAddressExists()
        {
            return ShowWindowHelper.ShowMessagewithExtraWidth(Resources.Save_Changes, Resources.EditedAddressExists,
                MessageBoxImage.Asterisk, MessageBoxButton.OKCancel,  Resources.Save,
                "", "", false, true,false, false, true);
        }

        public static DialogResult CustomerSelectionMandate()
        {
            return ShowWindowHelper.ShowMessage(Resources.Select_Customer, Resources.Cust_Add_Warning_Msg,
                  MessageBoxImage.Warning, MessageBoxButton.OKCancel, Resources.Select_Customer,
                  "", "", false, true);
        }
              
        /// <summary>
        /// Inserts AppSettings.WebReporter.DOLicenseExpiredContent into the {0} slot of
        /// BFLLicenseExpiredContent using invariant culture.
        /// </summary>
        public static void BFLDOLicenseExpired()
        {
            ShowWindowHelper.ShowMessage(Resources.LicenseExpired,
                    string.Format(CultureInfo.InvariantCulture, Resources.BFLLicenseExpiredContent,
                    AppSettings.WebReporter.DOLicenseExpiredContent),
                    MessageBoxImage.Asterisk, MessageBoxButton.OK, "",
                    "", "", false, true);
        }

        /// <summary>
        /// OKCancel is paired with Try_Again and Cancel, so the caller can loop on OK to retry the
        /// prescription lookup.
        /// </summary>
        public static DialogResult PrescriptionNotFound()
        {
            return ShowWindowHelper.ShowMessage(Resources.Information, Resources.PrescriptionNotFound,
               MessageBoxImage.Asterisk, MessageBoxButton.OKCancel, Resources.Try_Again,
               Resources.Cancel, "", false, true);
        }

        public static void DONumberNotFound()
        {
            ShowWindowHelper.ShowMessage(Resources.Information, Resources.DONumberNotFound,
               MessageBoxImage.Asterisk, MessageBoxButton.OKCancel, Resources.Try_Again,
               Resources.Cancel, "", false, true);
        }

        /// <summary>
        /// The pieces are joined with no added spaces. For itemCode 1234 and doNumber "D7", the
        /// text is The_item_code + "1234" + DO_Item_Not_Found + "D7" + DO_Item_Not_Found_Contd, so
        /// the resources must carry their own spacing. The long is converted with the current
        /// culture's default format, and a null doNumber becomes empty.
        /// </summary>
        public static void DONumberItemNotFound(long itemCode, string doNumber)
        {
            var item = string.Concat(Resources.The_item_code, itemCode, Resources.DO_Item_Not_Found,
                    doNumber, Resources.DO_Item_Not_Found_Contd);
            ShowWindowHelper.ShowMessage(Resources.Item_Not_Found, item,
               MessageBoxImage.Asterisk, MessageBoxButton.OK, "",
               "", "", false, true);
        }

        #region SalesCustomerBilling

        /// <summary>
        /// In edit mode, the dialog shows only OK with no custom text and the CustomerNotFound
        /// body. Otherwise, it offers OKCancel with Add_Customer and the Customer_Not_Found body.
        /// The two body resources differ in name only by an underscore, so they are easy to swap by
        /// mistake.
        /// </summary>
        public static DialogResult CustomerNotfoundMessage(bool isEdit = false)
        {
            // Edit mode gets a single button because no add-customer action is offered there.
            var messageBoxButton = isEdit ? MessageBoxButton.OK : MessageBoxButton.OKCancel;
            // An empty string here matches the other OK-only alerts in this class, which pass ""
            // for the first text.
            var okText = isEdit ? string.Empty : Resources.Add_Customer;
            return ShowWindowHelper.ShowMessage(Resources.Customer_Not_Found_Header,
               isEdit ? Resources.CustomerNotFound : Resources.Customer_Not_Found,
                MessageBoxImage.Asterisk, messageBoxButton, okText,
               "", "", false, true);
        }
        #endregion
    }
}
