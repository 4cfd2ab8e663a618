/*
 * Each situation that needs the user's attention becomes one call to ShowWindowHelper, with a
 * title and body taken mostly from the localized Resources, an icon, a button set and, where
 * needed, custom button labels. Methods that return DialogResult pass the window's result straight
 * back, void methods discard it, and LogoutConfirmation and FullSyncConfirmation reduce it to a
 * bool by testing for DialogResult.Yes. When a body needs data, it is built either with
 * string.Format under the invariant or the current culture, or by plain concatenation of resource
 * fragments and caller values. A few dialogs read settings from AppSettings or ConfigFileResolver
 * at the moment they are shown, and the help-linked ones look up a HelpInfo entry through
 * GetHelpInfo before calling ShowCustomExcptionMessage. The class has no fields, so the calls do
 * not depend on each other or on their order.
 */
using Evvevo.POS.Core;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.WPF.Shared.Helpers;
using System;
using System.Globalization;
using System.Linq;
using System.Windows;

namespace Evvevo.POS.Platform.CommonClient
{
    /// <summary>
    /// Central catalogue of the client's standard dialogs. Each method fixes the title, text, icon,
    /// buttons and labels for one situation and returns the user's choice where the caller needs
    /// it.
    /// </summary>
    public static class AlertHelper
    {
        /// <summary>
        /// Shows caller-supplied title and text with an information icon and a single OK.
        /// </summary>
        public static void GenericOkMessage(string title, string message)
        {
            // Neither string passes through Resources, so the caller is responsible for
            // translation, and whatever text it hands in, empty or not, reaches the window
            // unchanged.
            ShowWindowHelper.ShowMessage(title, message, MessageBoxImage.Asterisk, MessageBoxButton.OK);
        }

        /// <summary>
        /// This is the acknowledge-only form of the pending-sale notice. It has a single OK button
        /// and discards the result, so the caller cannot tell how the window was closed.
        /// considerBlurEffect is passed through unchanged and defaults to false.
        /// </summary>
        public static void InfoMessageToClearCartAndHeldProceed(bool considerBlurEffect = false)
        {
            ShowWindowHelper.ShowMessage(Resources.Pending_Sale, Resources.InfoMessageToClearCartAndProceed, MessageBoxImage.Warning, MessageBoxButton.OK, considerBlurEffect: considerBlurEffect);
        }

        /// <summary>
        /// This uses the held-invoices title instead of the pending-sale one. It returns the
        /// DialogResult because its button set allows more than an acknowledgement, so the caller
        /// has to branch on every value it can receive.
        /// </summary>
        public static DialogResult InfoMessageToClearHeldProceed(bool considerBlurEffect = false)
        {
            // OK and Cancel plus a tertiary "View invoices" action, so callers may get a third
            // result besides OK and Cancel.
            return ShowWindowHelper.ShowMessage(Resources.Held_Invoices, Resources.InfoMessageToClearHeldProceed, MessageBoxImage.Warning, MessageBoxButton.OKCancel, tertiaryButtonLabelCustomText: Resources.View_Invoices, considerBlurEffect: considerBlurEffect);
        }

        /// <summary>
        /// This is the collection-entry counterpart of the pending-sale notice. It has the same
        /// single OK, but it uses the pending-invoices title and an Asterisk icon where the sales
        /// variant uses Warning, and it returns nothing.
        /// </summary>
        public static void CollectionEntryInfoMessageToClearCartAndProceed(bool considerBlurEffect = false)
        {
            ShowWindowHelper.ShowMessage(Resources.Pending_Invoices, Resources.Collection_Entry_Module_Change, MessageBoxImage.Asterisk, MessageBoxButton.OK, considerBlurEffect: considerBlurEffect);
        }

        /// <summary>
        /// Only the primary label is replaced, with the clear-and-sync text. The second button of
        /// the OK/Cancel pair gets no custom label here, and the caller decides what to clear or
        /// sync from the returned result.
        /// </summary>
        public static DialogResult ClearandSyncAlert(bool considerBlurEffect = false)
        {
            // The title is the localized clear-cart text followed by a question mark.
            return ShowWindowHelper.ShowMessage(string.Format("{0}?", Resources.Clear_Cart), Resources.ClearCart_Sales_Msg,
                MessageBoxImage.Warning, MessageBoxButton.OKCancel, primaryButtonLabelCustomText: Resources.ClearSync_CTA, considerBlurEffect: considerBlurEffect);
        }

        /// <summary>
        /// Stay_Here is passed positionally as the fifth argument, while the tertiary label is
        /// passed by name. If ShowMessage's parameter list is reordered, the positional label moves
        /// to a different slot but the named one does not.
        /// </summary>
        public static DialogResult InfoMessageToClearCartAndProceed(bool considerBlurEffect = false)
        {
                // The primary button reads "Stay here" and the tertiary one "Clear and proceed",
                // so the primary choice keeps the cart.
                return ShowWindowHelper.ShowMessage(Resources.ClearCartHeader, Resources.ProceedClearCartMsg,
                    MessageBoxImage.Warning, MessageBoxButton.OKCancel, Resources.Stay_Here,
                    tertiaryButtonLabelCustomText: Resources.Clear_Proceed, considerBlurEffect: considerBlurEffect);
        }

        /// <summary>
        /// This is the collection-entry variant of ClearandSyncAlert. It has the same
        /// clear-and-sync primary label, but it uses an Asterisk icon and the pending-invoices
        /// texts, and no question mark is added to the title.
        /// </summary>
        public static DialogResult CollectionEntryClearandSyncAlert(bool considerBlurEffect = false)
        {
            return ShowWindowHelper.ShowMessage(Resources.Pending_Invoices, Resources.Collection_Entry_Sync, MessageBoxImage.Asterisk, MessageBoxButton.OKCancel,
                primaryButtonLabelCustomText: Resources.ClearSync_CTA, considerBlurEffect: considerBlurEffect);
        }

        /// <summary>
        /// This reuses the pending-sale title with an edit-screen body. It takes no blur parameter,
        /// so considerBlurEffect is never set on this call and ShowMessage uses its own value for
        /// it.
        /// </summary>
        public static void InfoMessageForSOEditScreen()
        {
            ShowWindowHelper.ShowMessage(Resources.Pending_Sale, Resources.InfoMessageForSOEditScreen,
                MessageBoxImage.Warning, MessageBoxButton.OK);
        }

        /// <summary>
        /// It uses an Asterisk icon with OK/Cancel, and the primary button is relabelled
        /// clear-and-proceed. ValidationBackToReceipts shares this header, icon and button layout
        /// and differs only in the body resource.
        /// </summary>
        public static DialogResult ValidationBackToSalesReturn()
        {
            return ShowWindowHelper.ShowMessage(Resources.SalesToSalesReturnValidation_Header,
                Resources.SalesToSalesReturnValidation_Alert, MessageBoxImage.Asterisk, MessageBoxButton.OKCancel, primaryButtonLabelCustomText: Resources.Clear_Proceed);
        }

        /// <summary>
        /// This is a plain acknowledgement under the action-required title. It returns nothing, so
        /// any follow-up the caller needs cannot depend on which way the window was closed.
        /// </summary>
        public static void SyncAlertMessage()
        {
            ShowWindowHelper.ShowMessage(Resources.Action_Required, Resources.Sync_Alert, MessageBoxImage.Warning,
                                MessageBoxButton.OK);
        }

        /// <summary>
        /// It has the generic warning title and icon with a single OK. It is void, so whatever
        /// happens after an empty password stays entirely with the caller.
        /// </summary>
        public static void PasswordEmptyMessage()
        {
            ShowWindowHelper.ShowMessage(Resources.Warning, Resources.PasswordEmptyMessage, MessageBoxImage.Warning,
                                MessageBoxButton.OK);
        }

        /// <summary>
        /// This uses the generic information title with a Warning icon. Title and icon are chosen
        /// independently in this class, and several of the removal notices below use the same
        /// pairing.
        /// </summary>
        public static void RecallBillWarningToClear()
        {
            ShowWindowHelper.ShowMessage(Resources.Information, Resources.RecallBillWarningToClear, MessageBoxImage.Warning,
                                MessageBoxButton.OK);
        }

        /// <summary>
        /// The pairing is the same as in RecallBillWarningToClear: information title, Warning icon,
        /// OK only. Only the body resource distinguishes the customer-removal notice.
        /// </summary>
        public static void RemoveCustomerMessage()
        {
            ShowWindowHelper.ShowMessage(Resources.Information, Resources.RemoveCustomerMessage, MessageBoxImage.Warning,
                                MessageBoxButton.OK);
        }

        /// <summary>
        /// This is the salesman counterpart of RemoveCustomerMessage, with the same title, icon and
        /// button. Changing the wording means editing the RemoveSalesManMessage resource, not this
        /// method.
        /// </summary>
        public static void RemoveSalesManMessage()
        {
            ShowWindowHelper.ShowMessage(Resources.Information, Resources.RemoveSalesManMessage, MessageBoxImage.Warning,
                               MessageBoxButton.OK);
        }

        /// <summary>
        /// The body is the LoadSORegex resource shown under the information title with a Warning
        /// icon. The method name is spelt as it stands, and callers must use that spelling.
        /// </summary>
        public static void LadSOSearchRegexWarning()
        {
            ShowWindowHelper.ShowMessage(Resources.Information, Resources.LoadSORegex, MessageBoxImage.Warning,
                               MessageBoxButton.OK);
        }

        /// <summary>
        /// This follows the removal-notice pattern above: information title, Warning icon, OK only,
        /// with no result returned to the caller.
        /// </summary>
        public static void RemovePriceLevelMessage()
        {
            ShowWindowHelper.ShowMessage(Resources.Information, Resources.RemovePriceLevelMessage, MessageBoxImage.Warning,
                                MessageBoxButton.OK);
        }


        /// <summary>
        /// Unlike the other removal notices, this one uses its own bill-discount header as the
        /// title instead of the generic information title.
        /// </summary>
        public static void RemoveBillDiscountMessage()
        {
            ShowWindowHelper.ShowMessage(Resources.Remove_Bill_Discount_Header, Resources.RemoveBillDiscountMessage, MessageBoxImage.Warning,
                                MessageBoxButton.OK);
        }

        /// <summary>
        /// It has a Question icon with OK/Cancel, and the primary button carries the clear-cart
        /// label rather than a remove label. The accepting choice is therefore worded as clearing
        /// the cart.
        /// </summary>
        public static DialogResult CustomerRemoveWhileDoValidatedMsg()
        {
            return ShowWindowHelper.ShowMessage(Resources.Clear_Customer, Resources.DoRemoveCustomerMsg,
                MessageBoxImage.Question, MessageBoxButton.OKCancel, primaryButtonLabelCustomText: Resources.Clear_Cart);
        }

        /// <summary>
        /// This is a warning-icon notice under the information title. It is void, so the caller
        /// keeps control of whatever it does next.
        /// </summary>
        public static void SaleReturnEnableError()
        {
            ShowWindowHelper.ShowMessage(Resources.Information, Resources.SaleReturnEnableError, MessageBoxImage.Warning,
                                MessageBoxButton.OK);
        }

        /// <summary>
        /// Open_Session supplies both the title and the first custom label, so a change to that one
        /// resource alters both places together.
        /// </summary>
        public static DialogResult OpenSessionMessage()
        {
            return ShowWindowHelper.ShowMessage(Resources.Open_Session, Resources.Open_Session_Warning_Content, MessageBoxImage.Information,
                                MessageBoxButton.OKCancel, Resources.Open_Session);
        }

        /// <summary>
        /// It uses an Information icon, where the neighbouring sale-return notices use Warning, and
        /// offers only OK.
        /// </summary>
        public static void CheckSaleReturnProduct()
        {
            ShowWindowHelper.ShowMessage(Resources.Information, Resources.CheckSaleReturnProduct, MessageBoxImage.Information,
                                MessageBoxButton.OK);
        }

        /// <summary>
        /// The body comes from the LoadSaleReturnSelection resource. The method name is spelt as it
        /// stands, and the window has a Warning icon under the generic title.
        /// </summary>
        public static void SelectAlteaseOneItem()
        {
            ShowWindowHelper.ShowMessage(Resources.Information, Resources.LoadSaleReturnSelection, MessageBoxImage.Warning,
                                MessageBoxButton.OK);
        }

        /// <summary>
        /// Like the other sale-return notices around it, this uses a Warning icon under the
        /// information title, and it is void.
        /// </summary>
        public static void LoadSaleReturnCompleted()
        {
            ShowWindowHelper.ShowMessage(Resources.Information, Resources.LoadSaleReturnCompleted, MessageBoxImage.Warning,
                               MessageBoxButton.OK);
        }

        /// <summary>
        /// It has the same title, icon and single button as LoadSaleReturnCompleted, with its own
        /// body resource. The name is spelt as it stands.
        /// </summary>
        public static void NoSaleRetunItem()
        {
            ShowWindowHelper.ShowMessage(Resources.Information, Resources.NoSaleRetunItem, MessageBoxImage.Warning,
                               MessageBoxButton.OK);
        }

        /// <summary>
        /// This is the void, Warning-icon form for an empty sales-order result. SaleOrderNotFound
        /// below is a separate dialog with its own title and body.
        /// </summary>
        public static void NoSaleOrderFound()
        {
            ShowWindowHelper.ShowMessage(Resources.Information, Resources.NoSalesOrderFound, MessageBoxImage.Warning,
                                MessageBoxButton.OK);
        }

        /// <summary>
        /// It returns a DialogResult even though only OK is offered, so callers can handle it the
        /// same way as the OK/Cancel dialogs.
        /// </summary>
        public static DialogResult SaleOrderNotFound()
        {
            return ShowWindowHelper.ShowMessage(Resources.OrderNotFound, Resources.OrderNotFoundContent,
                MessageBoxImage.Asterisk, MessageBoxButton.OK);
        }

        /// <summary>
        /// This matches SaleOrderNotFound in shape, a header, body and OK with the result returned,
        /// but it uses an Information icon instead of Asterisk.
        /// </summary>
        public static DialogResult InvoiceNotFound()
        {
            return ShowWindowHelper.ShowMessage(Resources.InvoiceNotFound, Resources.InvoiceNotFoundContent,
                MessageBoxImage.Information, MessageBoxButton.OK);
        }

        /// <summary>
        /// It has a Warning icon and a single OK under the warehouse-restriction title, and the
        /// result is returned even though there is no choice to make.
        /// </summary>
        public static DialogResult WarehouseRestriction()
        {
            return ShowWindowHelper.ShowMessage(Resources.Warehouse_Restriction, Resources.Warehouse_Restriction_Content,
                MessageBoxImage.Warning, MessageBoxButton.OK);
        }

        /// <summary>
        /// The message comes from the caller, so whatever failure text is passed is shown
        /// unchanged.
        /// </summary>
        public static DialogResult OrderSaveFailed(string message)
        {
            // Only the title is localized here. The caller's message, including a null or empty
            // one, goes to the window unchanged.
            return ShowWindowHelper.ShowMessage(Resources.UnabletoSave, message, MessageBoxImage.Warning, MessageBoxButton.OK);
        }

        /// <summary>
        /// This is an acknowledge-only warning under the generic title for a failed SKU deletion.
        /// </summary>
        public static void SkuDeleteFail()
        {
            ShowWindowHelper.ShowMessage(Resources.Information, Resources.SkuDeleteFail, MessageBoxImage.Warning, MessageBoxButton.OK);
        }

        /// <summary>
        /// The no-transaction-found resource is the title and the search-specific resource is the
        /// body, shown with a Warning icon and OK.
        /// </summary>
        public static void TransactionsNotFoundForSearch()
        {
            ShowWindowHelper.ShowMessage(Resources.NoTransactionFound, Resources.TransactionsNotFoundForSearch,
                                MessageBoxImage.Warning, MessageBoxButton.OK);
        }

        /// <summary>
        /// It uses an Asterisk icon under the incremental-sync title. The failure counterpart below
        /// uses the error title and icon and does not pass isCloseOnAction.
        /// </summary>
        public static void IncrementalSyncSuccess()
        {
            // isCloseOnAction lets the dialog close itself once its button is used.
            ShowWindowHelper.ShowMessage(Resources.Incremental_Sync, Resources.IncrementalSyncSuccess, MessageBoxImage.Asterisk,
                MessageBoxButton.OK, isCloseOnAction: true);
        }

        /// <summary>
        /// This is a failure notice with the Error icon and generic error title. The user must
        /// close it, because isCloseOnAction is not set.
        /// </summary>
        public static void IncrementalSyncFailure()
        {
            ShowWindowHelper.ShowMessage(Resources.Error, Resources.IncrementalSyncFailure, MessageBoxImage.Error,
                                MessageBoxButton.OK);
        }

        /// <summary>
        /// It has the same title, icon and button as IncrementalSyncFailure, with the full-sync
        /// exception text as the body.
        /// </summary>
        public static void FullSyncException()
        {
            ShowWindowHelper.ShowMessage(Resources.Error, Resources.FullSyncException, MessageBoxImage.Error,
                                           MessageBoxButton.OK);
        }

        /// <summary>
        /// It uses the Error icon under the feedback title. ThanksForFeedback uses the same title
        /// with an Information icon, and FailureFeedbackPosting uses Error again.
        /// </summary>
        public static void FeedBackValidation()
        {
            ShowWindowHelper.ShowMessage(Resources.Feedback, Resources.FeedBackValidation, MessageBoxImage.Error,
                                MessageBoxButton.OK);
        }

        /// <summary>
        /// It has an Asterisk icon under the financial-year-end title. The method name is spelt as
        /// it stands, matching the resource key it reads.
        /// </summary>
        public static void YearBeginWarring()
        {
            ShowWindowHelper.ShowMessage(Resources.Financial_Year_End, Resources.YearBeginWarring, MessageBoxImage.Asterisk,
                                MessageBoxButton.OK);
        }

        /// <summary>
        /// Yes maps to "Clear" and No to "Cancel". The empty third label leaves no tertiary button
        /// text.
        /// </summary>
        public static DialogResult CartClearWarning()
        {
            // The Question icon marks this as a decision, and the Yes/No result is returned for
            // the caller to act on.
            return ShowWindowHelper.ShowMessage(Resources.ClearCartHeader, Resources.CartClearWarning, MessageBoxImage.Question,
                                MessageBoxButton.YesNo, Resources.Clear, Resources.Cancel, string.Empty);
        }

        /// <summary>
        /// Both the title and the text inserted into the body are read from AppSettings each time
        /// this runs, so the dialog follows the price-level wording of the current app type.
        /// </summary>
        public static DialogResult PriceLevelAlreadyAppliedWarning()
        {
            // The placeholder is filled with the current culture, so the price-level text is
            // embedded as given and any numbers in the template are formatted locally.
            return ShowWindowHelper.ShowMessage(AppSettings.WebReporter.AppType.PriceLevelHeaderText,
                string.Format(CultureInfo.CurrentCulture, Resources.PriceLevelAlreadyAppliedWarning, AppSettings.WebReporter.AppType.PriceLevelText), MessageBoxImage.Asterisk,
                                MessageBoxButton.YesNo, Resources.Apply_New, Resources.Keep_Existing);
        }

        /// <summary>
        /// It offers Yes/No with no custom labels, so the buttons carry no text from this class.
        /// The result is returned for the caller to act on.
        /// </summary>
        public static DialogResult ExitMessage()
        {
            return ShowWindowHelper.ShowMessage(Resources.Information, Resources.ExitMessage, MessageBoxImage.Question,
                                MessageBoxButton.YesNo);
        }

        /// <summary>
        /// It uses the generic error title and icon with a single OK, and returns nothing.
        /// </summary>
        public static void InvalidUserInput()
        {
            ShowWindowHelper.ShowMessage(Resources.Error, Resources.InvalidUserInput, MessageBoxImage.Error, MessageBoxButton.OK);
        }

        /// <summary>
        /// The select-order resource is the title and the proceed text is the body. The Error icon
        /// is used here, where most notices in this class use Information or Warning.
        /// </summary>
        public static void SelectOrder()
        {
            ShowWindowHelper.ShowMessage(Resources.SelectOrder, Resources.SelectOrderToProceed, MessageBoxImage.Error,
                                MessageBoxButton.OK);
        }

        /// <summary>
        /// This is an acknowledge-only notice with an Asterisk icon under the information title.
        /// </summary>
        public static void InvalidInputQtyAllow()
        {
            ShowWindowHelper.ShowMessage(Resources.Information, Resources.Invalid_Input_Qty_Allow, MessageBoxImage.Asterisk,
                                MessageBoxButton.OK);
        }

        /// <summary>
        /// It is an error-titled, Error-icon notice with OK only, and the caller receives no
        /// result.
        /// </summary>
        public static void SessionCreateErrorMessage()
        {
            ShowWindowHelper.ShowMessage(Resources.Error, Resources.SessionCreateErrorMessage, MessageBoxImage.Error,
                               MessageBoxButton.OK);
        }

        /// <summary>
        /// Close_Session is the only custom label and is passed positionally. The caller receives
        /// the OK/Cancel result.
        /// </summary>
        public static DialogResult ActiveSessionWarning()
        {
            return ShowWindowHelper.ShowMessage(Resources.ActiveSessionWarning_Header, Resources.ActiveSessionWarning,
                                MessageBoxImage.Warning, MessageBoxButton.OKCancel, Resources.CloseSession);
        }

        /// <summary>
        /// This shares its header with ActiveSessionWarning but uses Yes/No with both buttons
        /// labelled, one to close the session and one to start a sync. The caller tells the two
        /// actions apart only by the returned value.
        /// </summary>
        public static DialogResult ActiveSessionWarningForFullSync()
        {
            return ShowWindowHelper.ShowMessage(Resources.ActiveSessionWarning_Header, Resources.ActiveSessionFullSyncWarning,
                                MessageBoxImage.Warning, MessageBoxButton.YesNo, Resources.CloseSession, Resources.Initiate_Sync);
        }

        /// <summary>
        /// It offers Yes/No with default labels under the remove title, with a Warning icon.
        /// </summary>
        public static DialogResult RemoveAppliedPriceLevelAndBillDisc()
        {
            return ShowWindowHelper.ShowMessage(Resources.Remove, Resources.RemoveAppliedPriceLevelAndBillDisc,
                MessageBoxImage.Warning, MessageBoxButton.YesNo);
        }

        /// <summary>
        /// The resource text is formatted with the current app type's price-level wording. The
        /// Yes/No labels read apply-new and keep-existing.
        /// </summary>
        public static DialogResult CustomerWisePriceLevelPopup()
        {
            // Same prompt as PriceLevelAlreadyAppliedWarning but with a customer-specific header.
            // It uses invariant formatting and a Warning icon.
            return ShowWindowHelper.ShowMessage(Resources.Customer_Price_List_Header, string.Format(CultureInfo.InvariantCulture, Resources.CustomerWisePriceLevelPopup, AppSettings.WebReporter.AppType.PriceLevelText), MessageBoxImage.Warning,
                                MessageBoxButton.YesNo, Resources.Apply_New, Resources.Keep_Existing);
        }

        /// <summary>
        /// The title comes from AppSettings, like PriceLevelAlreadyAppliedWarning. The two labels
        /// offer the default item rate or keeping the existing level.
        /// </summary>
        public static DialogResult RemoveAppliedPriceLevel()
        {
            // There are no arguments, so this Format call only processes escaped braces in the
            // resource text. Any unescaped brace in the translation throws FormatException.
            return ShowWindowHelper.ShowMessage(AppSettings.WebReporter.AppType.PriceLevelHeaderText,
                string.Format(CultureInfo.InvariantCulture, Resources.RemoveAppliedPriceLevel),
                MessageBoxImage.Warning, MessageBoxButton.YesNo, Resources.Apply_Default_Item_Rate, Resources.Keep_Existing);
        }

        /// <summary>
        /// This is an Asterisk-icon acknowledgement. The result is returned even though OK is the
        /// only button.
        /// </summary>
        public static DialogResult CustomerBasedPriceLevelApplied()
        {
            return ShowWindowHelper.ShowMessage(Resources.Information, Resources.CustomerBasedPriceLevelApplied, MessageBoxImage.Asterisk, MessageBoxButton.OK);
        }

        /// <summary>
        /// It uses the generic error title and icon with OK, and its body is the
        /// parameter-validation resource.
        /// </summary>
        public static void ParameterValidation()
        {
            ShowWindowHelper.ShowMessage(Resources.Error, Resources.ParameterValidation, MessageBoxImage.Error, MessageBoxButton.OK);
        }

        /// <summary>
        /// It has an Asterisk icon under the export title and a single OK.
        /// </summary>
        public static void NotAValidPrintProfile()
        {
            ShowWindowHelper.ShowMessage(Resources.Export, Resources.NotAValidPrintProfile, MessageBoxImage.Asterisk, MessageBoxButton.OK);
        }

        /// <summary>
        /// It uses a Warning icon under the information title, and it is void.
        /// </summary>
        public static void NoReceiptItem()
        {
            ShowWindowHelper.ShowMessage(Resources.Information, Resources.NoReceiptItem, MessageBoxImage.Warning,
                                MessageBoxButton.OK);
        }

        /// <summary>
        /// The name fills the resource's placeholder unchanged. For a string argument, the
        /// invariant culture has no effect on formatting.
        /// </summary>
        public static void NoReceiptFound(string name)
        {
            ShowWindowHelper.ShowMessage(Resources.Information,
                string.Format(CultureInfo.InvariantCulture, Resources.NoReceiptFound, name),
                MessageBoxImage.Asterisk, MessageBoxButton.OK);
        }

        /// <summary>
        /// It has an Information icon under the feedback title. FailureFeedbackPosting is the
        /// Error-icon counterpart.
        /// </summary>
        public static void ThanksForFeedback()
        {
            ShowWindowHelper.ShowMessage(Resources.Feedback, Resources.ThanksForFeedback, MessageBoxImage.Information,
                                MessageBoxButton.OK);
        }

        /// <summary>
        /// This uses the same feedback title as ThanksForFeedback, but with the Error icon.
        /// </summary>
        public static void FailureFeedbackPosting()
        {
            ShowWindowHelper.ShowMessage(Resources.Feedback, Resources.FailureFeedbackPosting, MessageBoxImage.Error,
                                MessageBoxButton.OK);
        }

        /// <summary>
        /// Select_Customer supplies both the title and the primary label, so the accepting choice
        /// is worded as selecting a customer.
        /// </summary>
        public static DialogResult CustomerSelectionMandate()
        {
            return ShowWindowHelper.ShowMessage(Resources.Select_Customer, Resources.CustomerSelectionMandate,
                MessageBoxImage.Warning, MessageBoxButton.OKCancel, primaryButtonLabelCustomText: Resources.Select_Customer);
        }

        /// <summary>
        /// It offers Yes/No with default labels and a Warning icon, and returns the result for the
        /// caller to decide whether the item is removed.
        /// </summary>
        public static DialogResult RemoveItemFromCartWarning()
        {
            return ShowWindowHelper.ShowMessage(Resources.Information, Resources.RemoveItemFromCartWarning,
                                   MessageBoxImage.Warning, MessageBoxButton.YesNo);
        }

        /// <summary>
        /// This is Yes/No relabelled Delete and Cancel under the delete-held-bill title. The caller
        /// reads the result to decide whether to delete.
        /// </summary>
        public static DialogResult RemoveHoldBillWarning()
        {
            return ShowWindowHelper.ShowMessage(Resources.Delete_Held_Bill, Resources.RemoveHoldBillWarning,
                               MessageBoxImage.Warning, MessageBoxButton.YesNo, Resources.Delete, Resources.Cancel);
        }

        /// <summary>
        /// It uses an Information icon under the generic title and offers only OK.
        /// </summary>
        public static void BillDiscountConfigEnableWarning()
        {
            ShowWindowHelper.ShowMessage(Resources.Information, Resources.BillDiscountConfigEnableWarning,
                                MessageBoxImage.Information, MessageBoxButton.OK);
        }

        /// <summary>
        /// isConfigured decides only the button set and the label, while the title and body depend
        /// on DefaultExport alone. Example: with DefaultExport "Print" and isConfigured false, the
        /// window shows the configure-printer title and body with OK only and an empty label.
        /// </summary>
        public static DialogResult ExportConfigEnableWarning(bool isConfigured = false)
        {
            // The title, the message and the primary button label all follow the DefaultExport
            // setting. The comparison is exact and case-sensitive, so only the value "Print" gives
            // the printer texts; any other value gives the export-profile texts.
            return ShowWindowHelper.ShowMessage(ConfigFileResolver.ConfigInfo.DefaultExport == "Print"
                ? Resources.Configure_Printer
                : Resources.Select_Export_Profile, ConfigFileResolver.ConfigInfo.DefaultExport == "Print"
                ? Resources.ExportConfigEnableWarning
                : Resources.ExportReceiptConfigEnableWarning, MessageBoxImage.Information,
                    isConfigured ? MessageBoxButton.OKCancel : MessageBoxButton.OK,
                    isConfigured ? ConfigFileResolver.ConfigInfo.DefaultExport == "Print" ?
                    Resources.Configure_Now : Resources.Select_Profile
                : string.Empty);

        }

        /// <summary>
        /// The second button and the "Set profile" label appear only when isConfigured is true;
        /// otherwise only OK is shown.
        /// </summary>
        public static DialogResult PrintPreviewConfigEnableWarning(bool isConfigured = false)
        {
            // With the default isConfigured false, an empty label is passed alongside the single
            // OK.
            return ShowWindowHelper.ShowMessage(Resources.Select_Print_Profile_Header, Resources.Print_Preview_Transaction,
                MessageBoxImage.Information, isConfigured ? MessageBoxButton.OKCancel : MessageBoxButton.OK,
                isConfigured ? Resources.Set_Profile : string.Empty);
        }

        /// <summary>
        /// This is an acknowledge-only information notice with no configuration choice.
        /// PrinterConfigEnableWarning below offers one.
        /// </summary>
        public static void PrinterNoneWarning()
        {
            ShowWindowHelper.ShowMessage(Resources.Information, Resources.PrinterNameNoneWarning,
                                  MessageBoxImage.Information, MessageBoxButton.OK);
        }

        /// <summary>
        /// isConfigured adds a Cancel button and a "Configure now" primary label; without it the
        /// user can only acknowledge.
        /// </summary>
        public static DialogResult PrinterConfigEnableWarning(bool isConfigured = false)
        {
            // Example: with isConfigured true, the window shows OK/Cancel with the configure-now
            // label. With false, it shows OK and passes an empty label.
            return ShowWindowHelper.ShowMessage(Resources.Configure_Printer, Resources.PrinterConfigEnableWarning,
                                   MessageBoxImage.Information, isConfigured ? MessageBoxButton.OKCancel : MessageBoxButton.OK,
                                   isConfigured ? Resources.Configure_Now : string.Empty);
        }

        public static bool FullSyncConfirmation()
        {
            // Returns true only when the dialog result is DialogResult.Yes; every other result,
            // including closing the window, counts as a refusal.
            if (ShowWindowHelper.ShowMessage(Resources.Force_Full_Sync, Resources.Full_Sync_Confirmation,
                MessageBoxImage.Warning, MessageBoxButton.OKCancel,
                primaryButtonLabelCustomText: Resources.Full_Sync) == DialogResult.Yes)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// It uses an Information icon under the generic title with OK only, and returns nothing.
        /// </summary>
        public static void RestrictCustomerInSaleReturn()
        {
            ShowWindowHelper.ShowMessage(Resources.Information, Resources.Sale_Return_Customer_Modify,
                                MessageBoxImage.Information, MessageBoxButton.OK);
        }

        /// <summary>
        /// This is an Information-icon notice with a single OK for when no matching print profile
        /// is found.
        /// </summary>
        public static void MultipleProfileNotFound()
        {
            ShowWindowHelper.ShowMessage(Resources.Information, Resources.Print_MultipleProfileNotFound, MessageBoxImage.Information, MessageBoxButton.OK);
        }

        /// <summary>
        /// The version string is inserted as given, with no parsing or validation.
        /// </summary>
        public static DialogResult NewVersionAvailable(string version)
        {
            // The version text fills the resource placeholder, and Update is the primary label.
            // Because there is an OK/Cancel pair, the user can defer, which
            // NewMandatoryVersionAvailable does not allow.
            return ShowWindowHelper.ShowMessage(Resources.Update_Available, string.Format(CultureInfo.InvariantCulture,
                Resources.New_Version_Upgrade, version), MessageBoxImage.Information,
                                  MessageBoxButton.OKCancel, primaryButtonLabelCustomText: Resources.Update);
        }


        /// <summary>
        /// Offers only OK, so the update cannot be declined here, unlike NewVersionAvailable.
        /// </summary>
        public static DialogResult NewMandatoryVersionAvailable(string version)
        {
            // The update label is kept on the single OK button, so acknowledging the notice and
            // choosing to update are the same action.
            return ShowWindowHelper.ShowMessage(Resources.Update_Available, string.Format(CultureInfo.InvariantCulture,
                Resources.New_Version_Mandatory_Upgrade, version), MessageBoxImage.Information,
                MessageBoxButton.OK, primaryButtonLabelCustomText: Resources.Update);
        }

        public static void VersionUpdateBeforeNotification()
        {
            // Shows a "Restart" label on the single button, with the dialog closing on that
            // action.
            ShowWindowHelper.ShowMessage(Resources.Updated_Successfully, Resources.Updated_Successfully_Msg,
                                  MessageBoxImage.Information, MessageBoxButton.OK, Resources.Restart, isCloseOnAction: true);
        }

        public static DialogResult ConfirmOrder()
        {
            // The question mark is appended to the localized title, not stored in the resource.
            return ShowWindowHelper.ShowMessage(string.Format("{0}{1}", Resources.SalesOrderConfirm, "?"), Resources.OrderConfirmationMessage,
                MessageBoxImage.Information, MessageBoxButton.OKCancel, Resources.Confirm, Resources.Cancel);
        }

        /// <summary>
        /// This follows the ConfirmOrder pattern: the question mark is added to the title here, and
        /// the buttons read Decline and Cancel.
        /// </summary>
        public static DialogResult DeclineOrder()
        {
            return ShowWindowHelper.ShowMessage(string.Format("{0}{1}", Resources.DeclineOrder, "?"), Resources.DeclineOrderConfirmation,
                MessageBoxImage.Information, MessageBoxButton.OKCancel, Resources.Decline, Resources.Cancel);
        }

        /// <summary>
        /// It shares its title resource and primary label with MarkAsFulfilledOrder, and only the
        /// body differs between the invoice and order forms.
        /// </summary>
        public static DialogResult MarkAsFulfilledInvoice()
        {
            return ShowWindowHelper.ShowMessage(string.Format("{0}{1}", Resources.MarkAsFulfilled, "?"),
                Resources.MarkAsFulfilledInvoiceConfirmation, MessageBoxImage.Information,
                MessageBoxButton.OKCancel, Resources.MarkAsFulfilled, Resources.Cancel);
        }

        /// <summary>
        /// This is the undo counterpart of MarkAsFulfilledInvoice, with the short Undo label on the
        /// primary button. The method name is spelt as it stands.
        /// </summary>
        public static DialogResult UndoFulfillmetInvoice()
        {
            return ShowWindowHelper.ShowMessage(string.Format("{0}{1}", Resources.UndoFulfillment, "?"), Resources.UndoFulfillmentInvoiceConfirmation,
               MessageBoxImage.Information, MessageBoxButton.OKCancel, Resources.Undo, Resources.Cancel);
        }

        /// <summary>
        /// It is the order form of MarkAsFulfilledInvoice, with the same title and labels and the
        /// order-specific body.
        /// </summary>
        public static DialogResult MarkAsFulfilledOrder()
        {
            return ShowWindowHelper.ShowMessage(string.Format("{0}{1}", Resources.MarkAsFulfilled, "?"),
                Resources.MarkAsFulfilledOrderConfirmation, MessageBoxImage.Information,
                MessageBoxButton.OKCancel, Resources.MarkAsFulfilled, Resources.Cancel);
        }

        /// <summary>
        /// This mirrors UndoFulfillmetInvoice for orders, with the same title pattern and the
        /// Undo/Cancel labels.
        /// </summary>
        public static DialogResult UndoFulfillmetOrder()
        {
            return ShowWindowHelper.ShowMessage(string.Format("{0}{1}", Resources.UndoFulfillment, "?"), Resources.UndoFulfillmentOrderConfirmation,
               MessageBoxImage.Information, MessageBoxButton.OKCancel, Resources.Undo, Resources.Cancel);
        }

        /// <summary>
        /// The question mark is added to the confirm-invoice title here, and the buttons read
        /// Confirm and Cancel as in ConfirmOrder.
        /// </summary>
        public static DialogResult ConfirmInvoice()
        {
            return ShowWindowHelper.ShowMessage(string.Format("{0}{1}", Resources.Confirm_Invoice, "?"), Resources.ConfirmInvoice_Msg,
                MessageBoxImage.Information, MessageBoxButton.OKCancel, Resources.Confirm, Resources.Cancel);
        }

        /// <summary>
        /// The number is joined directly between two resource fragments, using the current culture.
        /// With config = 30 the middle of the text is "30", so the fragments must carry their own
        /// spaces.
        /// </summary>
        public static void AcceptLastNDaysNotification(int config)
        {
            // Concatenation calls ToString on the int with the current culture, so a negative
            // value shows that culture's minus sign and no group separators are added.
            ShowWindowHelper.ShowMessage(Resources.Information, Resources.Bill_Date_Exceeded + config + Resources.Sales_Cannot_Return,
                                   MessageBoxImage.Information, MessageBoxButton.OK);
        }

        public static void ScannedItemNotFound()
        {
            // The last argument is a configuration flag from the running settings, so how this
            // popup can be dismissed follows that setting, not the call site.
            ShowWindowHelper.ShowMessage(Resources.Information, Resources.ScannedItemNotFound,
                MessageBoxImage.Information, MessageBoxButton.OK, string.Empty, string.Empty, string.Empty,
                AppSettings.WebReporter.ConfigurationFactory.ScannedItemNotFoundPopupHideUsingCtrlEnter);
        }

        /// <summary>
        /// This is an Information-icon notice under the generic title with one OK, and it is void.
        /// </summary>
        public static void SalesManNotFound()
        {
            ShowWindowHelper.ShowMessage(Resources.Information, Resources.SalesManNotFound, MessageBoxImage.Information,
                                MessageBoxButton.OK);
        }

        /// <summary>
        /// It is an acknowledge-only notice for a cancelled order. Its success counterpart follows
        /// immediately below.
        /// </summary>
        public static void SObillCancelled()
        {
            ShowWindowHelper.ShowMessage(Resources.Information, Resources.Salesordercancelled, MessageBoxImage.Information, MessageBoxButton.OK);
        }
        /// <summary>
        /// This has the same title, icon and button as SObillCancelled, and only the body resource
        /// differs.
        /// </summary>
        public static void SObillCancelledSuccessfully()
        {
            ShowWindowHelper.ShowMessage(Resources.Information, Resources.SOBillCancelledSuccessFully, MessageBoxImage.Information, MessageBoxButton.OK);
        }
        /// <summary>
        /// It returns a DialogResult though only OK is offered. SessionMandatoryTransaction below
        /// is the void, general-purpose form.
        /// </summary>
        public static DialogResult SessionMandatorySaleReturn()
        {
            return ShowWindowHelper.ShowMessage(Resources.Information, Resources.Create_Session_Sale_Return, MessageBoxImage.Information, MessageBoxButton.OK);
        }
        /// <summary>
        /// This is the void counterpart of SessionMandatorySaleReturn, with the common
        /// session-mandate body.
        /// </summary>
        public static void SessionMandatoryTransaction()
        {
            ShowWindowHelper.ShowMessage(Resources.Information, Resources.Session_mandate_common, MessageBoxImage.Information, MessageBoxButton.OK);
        }

        /// <summary>
        /// The amount is formatted invariantly, so the decimal separator is always "." whatever the
        /// culture.
        /// </summary>
        public static void CustomerSelectionMandatoryforNifNumber(double amount)
        {
            // The amount fills the template's placeholder under the Select_Customer title with a
            // Warning icon and OK.
            ShowWindowHelper.ShowMessage(Resources.Select_Customer, string.Format(CultureInfo.InvariantCulture,
                Resources.CustomerSelectionMandatoryforNifNumber, amount), MessageBoxImage.Warning, MessageBoxButton.OK);
        }

        /// <summary>
        /// It is an Information notice for an empty retrieval, and it returns nothing.
        /// </summary>
        public static void EmptyListRetrived()
        {
            ShowWindowHelper.ShowMessage(Resources.Information, Resources.No_Item_Retrieved, MessageBoxImage.Information,
                                MessageBoxButton.OK);
        }

        /// <summary>
        /// This uses a Warning icon under the generic title and offers only OK.
        /// </summary>
        public static void AlreadyRegisteredMessage()
        {
            ShowWindowHelper.ShowMessage(Resources.Information, Resources.AlreadyRegisteredMessage, MessageBoxImage.Warning,
                                MessageBoxButton.OK);
        }

        /// <summary>
        /// It is an Information notice shown for an item that is already in the job-order cart,
        /// with a single OK.
        /// </summary>
        public static void JobOrderCartAlreadyAdded()
        {
            ShowWindowHelper.ShowMessage(Resources.Information, Resources.Item_Already_Added, MessageBoxImage.Information,
                                MessageBoxButton.OK);
        }

        /// <summary>
        /// This is an Information-icon notice whose body is the no-item-found resource.
        /// </summary>
        public static void ItemEmpty()
        {
            ShowWindowHelper.ShowMessage(Resources.Information, Resources.No_Item_Found, MessageBoxImage.Information,
                                MessageBoxButton.OK);
        }

        /// <summary>
        /// It is an Information notice with OK only, and its body is the job-order
        /// sales-order-not-completed resource.
        /// </summary>
        public static void SalesOrderNotCompleted()
        {
            ShowWindowHelper.ShowMessage(Resources.Information, Resources.JO_SO_Not_Completed, MessageBoxImage.Information,
                                MessageBoxButton.OK);
        }

        /// <summary>
        /// This is an error-titled, Error-icon notice. Its body resource is shared with
        /// ErrorFetchingStockLookup.
        /// </summary>
        public static void ErrorFetchingSalesOrders()
        {
            ShowWindowHelper.ShowMessage(Resources.Error, Resources.Error_SO, MessageBoxImage.Error,
                                MessageBoxButton.OK);
        }

        /// <summary>
        /// It is an Information-icon notice for an empty sales-order list.
        /// SalesOrdersNotAvailableForThisCustomer is the customer-specific form.
        /// </summary>
        public static void SalesOrdersNotAvailable()
        {
            ShowWindowHelper.ShowMessage(Resources.Information, Resources.No_SalesOrder, MessageBoxImage.Information,
                                MessageBoxButton.OK);
        }

        /// <summary>
        /// It offers OK/Cancel with the view-offline-data label under the no-internet title, and
        /// the result is returned so the caller can branch on it.
        /// </summary>
        public static DialogResult ViewOfflineData()
        {
            return ShowWindowHelper.ShowMessage(Resources.NoInternet, Resources.ViewOfflineBills, MessageBoxImage.Information,
                                  MessageBoxButton.OKCancel, Resources.View_Offline_Data);
        }

        /// <summary>
        /// This uses the same Error_SO body as ErrorFetchingSalesOrders, so changing that resource
        /// changes both dialogs.
        /// </summary>
        public static void ErrorFetchingStockLookup()
        {
            ShowWindowHelper.ShowMessage(Resources.Error, Resources.Error_SO, MessageBoxImage.Error,
                                MessageBoxButton.OK);
        }


        /// <summary>
        /// It uses the Error title and icon for an empty job-order list, where
        /// SalesOrdersNotAvailable uses Information. The method name is spelt as it stands.
        /// </summary>
        public static void NoJobOrdersFounnd()
        {
            ShowWindowHelper.ShowMessage(Resources.Error, Resources.No_JobOrder, MessageBoxImage.Error,
                                MessageBoxButton.OK);
        }

        /// <summary>
        /// This is an Information notice whose body is the Remove_Items resource, with a single OK.
        /// </summary>
        public static void ExistingCustomerRemoveMessage()
        {
            ShowWindowHelper.ShowMessage(Resources.Information, Resources.Remove_Items, MessageBoxImage.Information,
                                MessageBoxButton.OK);
        }

        /// <summary>
        /// It is an Information notice with OK only, and its body is the invalid-operations
        /// resource.
        /// </summary>
        public static void InvalidOperationsWarning()
        {
            ShowWindowHelper.ShowMessage(Resources.Information, Resources.Invalid_Operations, MessageBoxImage.Information,
                                MessageBoxButton.OK);
        }

        /// <summary>
        /// The delivery case uses its own text, a Warning icon and a "Select" label. The general
        /// case uses an Information icon and a "Select customer" label. Both cases offer OK and
        /// Cancel.
        /// </summary>
        public static DialogResult CustomerMandatoryWarning(bool isDelivery = false)
        {
            if (isDelivery)
            {
                return ShowWindowHelper.ShowMessage(Resources.Select_Customer, Resources.DeliveryCustomerMandatoryWarning,
                    MessageBoxImage.Warning, MessageBoxButton.OKCancel, Resources.Select);
            }
            return ShowWindowHelper.ShowMessage(Resources.Select_Customer, Resources.CustomerMandatoryWarning,
                MessageBoxImage.Information, MessageBoxButton.OKCancel, Resources.Select_Customer);
        }

        /// <summary>
        /// isScan takes precedence over isEdit, so with both true the scanned-customer text is
        /// shown. Only isEdit controls the buttons, though. With isEdit true there is only OK;
        /// otherwise an "Add customer" action is offered next to Cancel.
        /// </summary>
        public static DialogResult CustomerNotfoundMessage(bool isEdit = false, bool isScan = true)
        {
            // Fallback text, used only when both isScan and isEdit are false.
            string message = Resources.Customer_Not_Found;
            // Example: with the defaults, isEdit false and isScan true, this branch sets the
            // scanned-customer text, and the window then offers OK/Cancel with the add-customer
            // label.
            if (isScan)
            {
                message = Resources.Scanned_Customer_Not_Found;
            }
            else if (isEdit)
            {
                message = Resources.CustomerNotFound;
            }
            // The button set and label depend only on isEdit, so a scan with isEdit true shows the
            // scanned text with a single OK.
            return ShowWindowHelper.ShowMessage(Resources.Customer_Not_Found_Header,
                               message, MessageBoxImage.Information, isEdit ? MessageBoxButton.OK : MessageBoxButton.OKCancel,
                               isEdit ? string.Empty : Resources.Add_Customer);
        }

        /// <summary>
        /// It offers OK/Cancel with the log-out label. LogoutConfirmation below uses the same title
        /// and label but a Warning icon and turns the result into a bool.
        /// </summary>
        public static DialogResult LogoutOfflineMessage()
        {
            return ShowWindowHelper.ShowMessage(Resources.Logout_Header, Resources.Logout_Offline_Msg,
                MessageBoxImage.Information,
                                MessageBoxButton.OKCancel, Resources.Log_Out);
        }

        /// <summary>
        /// This is a Warning notice under the network-error title that cannot be declined, since OK
        /// is the only button.
        /// </summary>
        public static void NetworkError()
        {
            ShowWindowHelper.ShowMessage(Resources.NetworkError, Resources.UnableToConnectServerWarning, MessageBoxImage.Warning,
                                MessageBoxButton.OK);
        }

        public static bool LogoutConfirmation()
        {
            // Returns true only when the dialog result is DialogResult.Yes; any other outcome
            // keeps the user logged in.
            DialogResult result = ShowWindowHelper.ShowMessage(Resources.Logout_Header, Resources.Logout_Confirmation,
                MessageBoxImage.Warning,
                                MessageBoxButton.OKCancel, Resources.Log_Out);
            if (result == DialogResult.Yes)
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// Both the date and time warnings return a result though only OK is offered. This one uses
        /// the generic warning title and icon.
        /// </summary>
        public static DialogResult InvalidDateWarning()
        {
            return ShowWindowHelper.ShowMessage(Resources.Warning, Resources.InvalidDateWarning, MessageBoxImage.Warning,
                                MessageBoxButton.OK);
        }

        /// <summary>
        /// This is the time counterpart of InvalidDateWarning, with the same title, icon and
        /// button.
        /// </summary>
        public static DialogResult InvalidTimeWarning()
        {
            return ShowWindowHelper.ShowMessage(Resources.Warning, Resources.InvalidTimeWarning, MessageBoxImage.Warning,
                                MessageBoxButton.OK);
        }

        /// <summary>
        /// It is a Warning notice under the generic warning title with OK only, and it is void.
        /// </summary>
        public static void LoadSaleReturnError()
        {
            ShowWindowHelper.ShowMessage(Resources.Warning, Resources.LoadSaleReturnError, MessageBoxImage.Warning,
                               MessageBoxButton.OK);
        }

        /// <summary>
        /// The fulfillment-type restriction title is paired with a Warning icon and a single OK.
        /// </summary>
        public static void FulfillmentRestriction()
        {
            ShowWindowHelper.ShowMessage(Resources.Fulfillment_Type_Restriction, Resources.FulfillmentRestriction, MessageBoxImage.Warning,
                              MessageBoxButton.OK);
        }


        /// <summary>
        /// It has the same title, body, icon and button as InfoMessageToClearCartAndHeldProceed,
        /// but without the blur option.
        /// </summary>
        public static void ClearIndentGrid()
        {
            ShowWindowHelper.ShowMessage(Resources.Pending_Sale, Resources.InfoMessageToClearCartAndProceed, MessageBoxImage.Warning,
                MessageBoxButton.OK);
        }

        /// <summary>
        /// This is an Information notice confirming a saved indent, with a single OK.
        /// </summary>
        public static void IndentSave()
        {
            ShowWindowHelper.ShowMessage(Resources.Information, Resources.Indent_Saved,
                   MessageBoxImage.Information, MessageBoxButton.OK);
        }

        /// <summary>
        /// The success title is paired with an Information icon, and the body is the
        /// StockClearInternertExceptionInHold resource. The method name is spelt as it stands.
        /// </summary>
        public static void StockClearInternertExceptionInHold()
        {
            ShowWindowHelper.ShowMessage(Resources.Success, Resources.StockClearInternertExceptionInHold,
                   MessageBoxImage.Information, MessageBoxButton.OK);
        }

        /// <summary>
        /// It uses the generic warning title with a Warning icon and one OK, and the result is
        /// returned.
        /// </summary>
        public static DialogResult InvalidPassword()
        {
            return ShowWindowHelper.ShowMessage(Resources.Warning, Resources.Password_MisMatch, MessageBoxImage.Warning,
                                MessageBoxButton.OK);
        }

        /// <summary>
        /// The single button is relabelled login-again. The result is stored and then returned
        /// unchanged, so callers see exactly what ShowMessage gave.
        /// </summary>
        public static DialogResult AuthTokenExpiredMessage()
        {
            DialogResult result = ShowWindowHelper.ShowMessage(Resources.Unauthorised_Access, Resources.Authtoken_Expired_Info, MessageBoxImage.Information,
               MessageBoxButton.OK, Resources.Login_Again);
            return result;
        }

        /// <summary>
        /// Returns null when HelpInfos() returns null or no entry has the key. Keys compare with
        /// ordinal string equality. If several entries share a key, the first in list order wins.
        /// </summary>
        public static HelpInfo GetHelpInfo(string key)
        {
            return AppSettings.WebReporter.AppType.HelpInfos()?.Where(i => i.Key == key)?.FirstOrDefault();
        }

        public static DialogResult ConfirmBeforePrintMessage(CartType cartType = CartType.Invoice)
        {
            // Order carts use their own print-confirmation text; every other cart type uses the
            // general one.
            return ShowWindowHelper.ShowMessage(Resources.Information, cartType == CartType.SalesOrder ? Resources.ExportOrder_PrintConfirmationMessage : Resources.Export_PrintConfirmationMessage,
              MessageBoxImage.Question, MessageBoxButton.YesNo);
        }

        /// <summary>
        /// SalesOrderConfirm is both the title and the primary label. ConfirmOrder shows the same
        /// body with a question-marked title and separate Confirm/Cancel labels.
        /// </summary>
        public static DialogResult ConfirmBeforeOrderMessage()
        {
            return ShowWindowHelper.ShowMessage(Resources.SalesOrderConfirm, Resources.OrderConfirmationMessage,
              MessageBoxImage.Information, MessageBoxButton.OKCancel, Resources.SalesOrderConfirm);
        }

        /// <summary>
        /// It is an Information notice with a single OK, and its result is returned though there is
        /// no choice to make.
        /// </summary>
        public static DialogResult SalesReturnReprintNotAllowedInServerMode()
        {
            return ShowWindowHelper.ShowMessage(Resources.Information, Resources.Reprint_NotAllowed,
                   MessageBoxImage.Information, MessageBoxButton.OK);
        }

        /// <summary>
        /// The primary button is relabelled set-as-consumer. GSTRegularBusinessValidationOkMessage
        /// below is the acknowledge-only form under the attention title.
        /// </summary>
        public static DialogResult GSTRegularBusinessValidation()
        {
            return ShowWindowHelper.ShowMessage(Resources.Override_GST_Treatment, Resources.GSTRegularCartValidationForConsumer, MessageBoxImage.Information, MessageBoxButton.OKCancel, Resources.Set_as_Consumer);
        }

        /// <summary>
        /// This is the OK-only companion of GSTRegularBusinessValidation, with its own attention
        /// title and cart-validation body.
        /// </summary>
        public static DialogResult GSTRegularBusinessValidationOkMessage()
        {
            return ShowWindowHelper.ShowMessage(Resources.Attention, Resources.GSTRegularCartValidation, MessageBoxImage.Information, MessageBoxButton.OK);
        }

        /// <summary>
        /// customerRegType fills the resource placeholder as given. The Yes/No buttons are
        /// relabelled set-as-consumer and cancel under the override title.
        /// </summary>
        public static DialogResult GSTRegularBusinessCustomerValidation(string customerRegType)
        {
            return ShowWindowHelper.ShowMessage(Resources.Override_GST_Treatment, string.Format(CultureInfo.InvariantCulture,
                Resources.GSTRegularCustomerValidation,  customerRegType), MessageBoxImage.Information, MessageBoxButton.YesNo,
                Resources.Set_as_Consumer, Resources.Cancel);
        }

        /// <summary>
        /// It is an Information notice with OK only, and the result is returned.
        /// </summary>
        public static DialogResult OnlyFreeItemsCannotBeSoldMessage()
        {
            return ShowWindowHelper.ShowMessage(Resources.Information, Resources.OnlyFreeItemsCannotBeSold, MessageBoxImage.Information, MessageBoxButton.OK);
        }

        /// <summary>
        /// This is an Information-icon notice under the generic title reporting a successful
        /// peripherals restart.
        /// </summary>
        public static void PeripheralsRestartSuccessMessage()
        {
            ShowWindowHelper.ShowMessage(Resources.Information, Resources.PeripheralsRestartSuccessMessage,
                MessageBoxImage.Information, MessageBoxButton.OK);
        }

        /// <summary>
        /// It keeps the generic information title but switches to the Error icon, unlike the
        /// success notice above.
        /// </summary>
        public static void PeripheralsRestartFailureMessage()
        {
            ShowWindowHelper.ShowMessage(Resources.Information, Resources.PeripheralsRestartFailureMessage,
                MessageBoxImage.Error, MessageBoxButton.OK);
        }

        /// <summary>
        /// This is an Information notice with one OK, and its body is the
        /// customer-not-allowed-for-billing resource.
        /// </summary>
        public static void CustomerNotAllowedForBilling()
        {
            ShowWindowHelper.ShowMessage(Resources.Information, Resources.Customer_Not_Allowed_For_Billing,
                MessageBoxImage.Information, MessageBoxButton.OK);
        }

        /// <summary>
        /// The unable-to-sync title is paired with an Information icon and a single OK.
        /// </summary>
        public static void OfflineFullSyncRestrictMessage()
        {
            ShowWindowHelper.ShowMessage(Resources.Unable_to_Sync,
                Resources.OfflineFullSyncRestrictMessage, MessageBoxImage.Information, MessageBoxButton.OK);
        }

        /// <summary>
        /// The item name fills the resource placeholder. The add and remove notices differ only in
        /// which resource they format.
        /// </summary>
        public static void AddFavItemMessage(string name)
        {
            ShowWindowHelper.ShowMessage(Resources.Information,
                string.Format(CultureInfo.InvariantCulture, Resources.AddFavItemMessage, name), MessageBoxImage.Information,
                                MessageBoxButton.OK);
        }

        /// <summary>
        /// This mirrors AddFavItemMessage with the remove template, under the same title, icon and
        /// button.
        /// </summary>
        public static void RemoveFavItemMessage(string name)
        {
            ShowWindowHelper.ShowMessage(Resources.Information,
                string.Format(CultureInfo.InvariantCulture, Resources.RemoveFavItemMessage, name), MessageBoxImage.Information,
                                MessageBoxButton.OK);
        }

        /// <summary>
        /// It is an error-titled, Error-icon notice for a failed favourite addition.
        /// </summary>
        public static void AddFavItemError()
        {
            ShowWindowHelper.ShowMessage(Resources.Error, Resources.AddFavItemError, MessageBoxImage.Error,
                                MessageBoxButton.OK);
        }

        /// <summary>
        /// This is the remove counterpart of AddFavItemError, with the same title, icon and button.
        /// </summary>
        public static void RemoveFavItemError()
        {
            ShowWindowHelper.ShowMessage(Resources.Error, Resources.RemoveFavItemError, MessageBoxImage.Error,
                                MessageBoxButton.OK);
        }

        /// <summary>
        /// The transaction-info title is paired with a Warning icon and OK only.
        /// </summary>
        public static void ActiveReprintInformation()
        {
            ShowWindowHelper.ShowMessage(Resources.Transaction_Info, Resources.ActiveReprintInformation, MessageBoxImage.Warning,
                                MessageBoxButton.OK);
        }

        /// <summary>
        /// This uses the generic error title and icon, and its body is the unhandled-exception
        /// resource.
        /// </summary>
        public static void UnExpectedException()
        {
            ShowWindowHelper.ShowMessage(Resources.Error, Resources.UnhandledException_Message,
                                MessageBoxImage.Error, MessageBoxButton.OK);
        }

        /// <summary>
        /// It is an Information notice with a single OK, and its body is the
        /// cancelled-bill-transaction resource.
        /// </summary>
        public static void CancelledBillTransactionMessage()
        {
            ShowWindowHelper.ShowMessage(Resources.Information, Resources.Cancelled_Bill_Transaction_Message,
                                MessageBoxImage.Information, MessageBoxButton.OK);
        }

        /// <summary>
        /// This has the same layout as CancelledBillTransactionMessage, with its own body resource.
        /// The method name is spelt as it stands.
        /// </summary>
        public static void NullStatusdBillTransactionMessage()
        {
            ShowWindowHelper.ShowMessage(Resources.Information, Resources.NullStatusdBillTransactionMessage,
                                MessageBoxImage.Information, MessageBoxButton.OK);
        }

        /// <summary>
        /// Example: daysExceeded 12, creditDays 30 and a customer name fill {0}, {1} and {2} as
        /// "12", "30" and the name unchanged. Default integer formatting adds no group separators
        /// in any culture.
        /// </summary>
        public static DialogResult CreditDaysMessage(int daysExceeded, int creditDays, string customerName)
        {
            // The template takes {0} days exceeded, {1} allowed credit days and {2} the customer
            // name. With Yes/No the caller can let the sale continue; the blocked variant below
            // offers only OK.
            return ShowWindowHelper.ShowMessage(Resources.Information, string.Format(CultureInfo.CurrentCulture, Resources.Credit_Sale_Outstanding_days_mismatch,
                daysExceeded, creditDays, customerName), MessageBoxImage.Information, MessageBoxButton.YesNo);
        }

        public static DialogResult SalesmanChangeBlocked()
        {
            // There are no arguments, so Format only processes escaped braces in the resource.
            return ShowWindowHelper.ShowMessage(Resources.Information, string.Format(CultureInfo.CurrentCulture,
                Resources.Salesman_Change_Blocked), MessageBoxImage.Information, MessageBoxButton.OK);
        }

        /// <summary>
        /// The salesman name fills the template with the current culture. SelectedSalesmanInactive
        /// below uses the same layout with its own resource.
        /// </summary>
        public static DialogResult CustomerSalesmanInactive(string salesmanName)
        {
            return ShowWindowHelper.ShowMessage(Resources.Information, string.Format(CultureInfo.CurrentCulture,
                Resources.Customer_Salesman_Inactive,salesmanName), MessageBoxImage.Information, MessageBoxButton.OK);
        }

        /// <summary>
        /// This is the selected-salesman counterpart of CustomerSalesmanInactive, with the same
        /// title, icon and single OK.
        /// </summary>
        public static DialogResult SelectedSalesmanInactive(string salesmanName)
        {
            return ShowWindowHelper.ShowMessage(Resources.Information, string.Format(CultureInfo.CurrentCulture,
                Resources.Selected_Salesman_Inactive, salesmanName), MessageBoxImage.Information, MessageBoxButton.OK);
        }

        /// <summary>
        /// Same three arguments as CreditDaysMessage, but the user can only acknowledge.
        /// </summary>
        public static DialogResult CreditDaysMessageBlocked(int daysExceeded, int creditDays, string customerName)
        {
            // The arguments fill the blocked template in the same order as CreditDaysMessage, so
            // both resources must keep that placeholder order.
            return ShowWindowHelper.ShowMessage(Resources.Information, string.Format(CultureInfo.CurrentCulture, Resources.Credit_Sale_Outstanding_days_mismatch_blocked,
                daysExceeded, creditDays, customerName), MessageBoxImage.Information, MessageBoxButton.OK);
        }

        /// <summary>
        /// {0} outstanding and {1} credit limit are doubles formatted with the current culture. For
        /// example, 1234.5 prints as "1234.5" in en-US and as "1234,5" in de-DE.
        /// </summary>
        public static DialogResult CreditsaleOutstandingMessage(double outstanding, double creditLimit, string customerName)
        {
            // It offers Yes/No with default labels, so the caller decides from the result whether
            // the sale goes on.
            return ShowWindowHelper.ShowMessage(Resources.Information, string.Format(CultureInfo.CurrentCulture, Resources.Credit_Sale_Outstanding_limit_mismatch,
                outstanding, creditLimit, customerName), MessageBoxImage.Information, MessageBoxButton.YesNo);
        }

        /// <summary>
        /// Blocking form of the credit-limit check, with the same arguments and OK only.
        /// </summary>
        public static DialogResult CreditsaleOutstandingMessageBlocked(double outstanding, double creditLimit, string customerName)
        {
            // The placeholder order matches CreditsaleOutstandingMessage, so the two resources
            // have to stay in step.
            return ShowWindowHelper.ShowMessage(Resources.Information, string.Format(CultureInfo.CurrentCulture, Resources.Credit_Sale_Outstanding_limit_mismatch_blocked,
                outstanding, creditLimit, customerName), MessageBoxImage.Information, MessageBoxButton.OK);
        }

        /// <summary>
        /// This is an Information notice with OK only for when outstanding details cannot be shown.
        /// </summary>
        public static void OutstandingDetailsNotAvailable()
        {
            ShowWindowHelper.ShowMessage(Resources.Information, Resources.Outstanding_details_not_available, MessageBoxImage.Information, MessageBoxButton.OK);
        }

        /// <summary>
        /// It is an Information notice with OK only for when last-sale details cannot be shown.
        /// </summary>
        public static void LastSaleDetailsNotAvailable()
        {
            ShowWindowHelper.ShowMessage(Resources.Information, Resources.Last_Sale_Details_Not_Available, MessageBoxImage.Information, MessageBoxButton.OK);
        }

        /// <summary>
        /// It offers Yes/No with default labels and an Information icon, and the result is returned
        /// so the caller can branch on it.
        /// </summary>
        public static DialogResult LoadCrashedSaleMessage()
        {
            return ShowWindowHelper.ShowMessage(Resources.Information, Resources.LoadCrashedSaleMessage,
                MessageBoxImage.Information, MessageBoxButton.YesNo);
        }

        public static DialogResult DiscountRestrictionIfPriceLevelAppliedMessage()
        {
            // The primary button clears and applies; the tertiary button keeps the existing
            // setting.
            return ShowWindowHelper.ShowMessage(Resources.Information,
                Resources.DiscountRestrictionIfPriceLevelAppliedMessage, MessageBoxImage.Information,
                MessageBoxButton.OKCancel, Resources.Clear_And_Apply, tertiaryButtonLabelCustomText: Resources.Keep_Existing);
        }

        /// <summary>
        /// billNo fills the template. The Yes/No buttons are relabelled Confirm and Discard under
        /// the cancel-bill title with a Warning icon.
        /// </summary>
        public static DialogResult BillCancelConfirmation(string billNo)
        {
            return ShowWindowHelper.ShowMessage(Resources.Cancel_Bill, string.Format(CultureInfo.InvariantCulture,
                Resources.BillCancelConfirmation, billNo), MessageBoxImage.Warning, MessageBoxButton.YesNo, Resources.Confirm, Resources.Discard);
        }

        public static DialogResult PriceLevelRestrictionIfDiscountAppliedMessage()
        {
            // Mirrors DiscountRestrictionIfPriceLevelAppliedMessage with the roles of discount and
            // price level swapped.
            return ShowWindowHelper.ShowMessage(Resources.Information,
                Resources.PriceLevelRestrictionIfDiscountAppliedMessage, MessageBoxImage.Information,
                MessageBoxButton.OKCancel, Resources.Clear_And_Apply, tertiaryButtonLabelCustomText: Resources.Keep_Existing);
        }

        /// <summary>
        /// It offers OK/Cancel with a remove-payments label under its own header, and the caller
        /// reads the result.
        /// </summary>
        public static DialogResult RemoveRecorderdPaymentsAlert()
        {
            return ShowWindowHelper.ShowMessage(Resources.Remove_Payments_Alert_Header,
                Resources.Remove_Payments_Alert_Msg, MessageBoxImage.Information, MessageBoxButton.OKCancel, Resources.Remove_Payments);
        }

        public static void BillCancelSuccess(string billNo)
        {
            // Title example: billNo "B-101" gives "B-101-" followed by the localized cancel-bill
            // caption. The date is today's local date, fixed to an invariant English month
            // abbreviation such as "Mar 05, 2024", whatever the UI culture is.
            ShowWindowHelper.ShowMessage(billNo + "-" + Resources.Cancel_Bill,
                string.Format(CultureInfo.InvariantCulture, Resources.BillCancelSuccess, DateTime.Now.ToString("MMM dd, yyyy", CultureInfo.InvariantCulture)),
                MessageBoxImage.Warning, MessageBoxButton.OK);
        }

        /// <summary>
        /// This is the acknowledge-only failure counterpart of BillCancelSuccess, under the plain
        /// cancel-bill title.
        /// </summary>
        public static void BillCancelFailure()
        {
            ShowWindowHelper.ShowMessage(Resources.Cancel_Bill, Resources.BillCancelFailure, MessageBoxImage.Warning, MessageBoxButton.OK);
        }

        public static void SOBillCancelFailure(string description)
        {
            // The description follows the fixed prefix with no separator.
            ShowWindowHelper.ShowMessage(Resources.CancelOrder, Resources.Ordercancelfaileddueto + description, MessageBoxImage.Warning, MessageBoxButton.OK);
        }

        /// <summary>
        /// It uses the cancel-order title with a Warning icon, and its body is the advance-amount
        /// validation resource. The method name is spelt as it stands.
        /// </summary>
        public static void SOBillCancelFailureDutoAdditionalAmount()
        {
            ShowWindowHelper.ShowMessage(Resources.CancelOrder, Resources.AdvanceAmountSOValidation, MessageBoxImage.Warning, MessageBoxButton.OK);
        }

        /// <summary>
        /// This has the same title and icon as the advance-amount variant above, with the
        /// supply-validation body instead.
        /// </summary>
        public static void SOBillCancelFailureDutoPartial()
        {
            ShowWindowHelper.ShowMessage(Resources.CancelOrder, Resources.SOSupplyValidation, MessageBoxImage.Warning, MessageBoxButton.OK);
        }

        /// <summary>
        /// The edit-order title is paired with the advance-amount restriction body, a Warning icon
        /// and OK.
        /// </summary>
        public static void SalesOrderEditAdvanceAmountAlert()
        {
            ShowWindowHelper.ShowMessage(Resources.EditOrder, Resources.SalesOrder_edit_advance_restriction, MessageBoxImage.Warning, MessageBoxButton.OK);
        }
        /// <summary>
        /// All the DoNumber restriction alerts share the edit-order title, the cancel ones
        /// included, so only the body tells edit and cancel apart.
        /// </summary>
        public static void SalesOrderEditDoNumberAlert()
        {
            ShowWindowHelper.ShowMessage(Resources.EditOrder, Resources.SalesOrder_edit_DoNumber_restriction, MessageBoxImage.Warning, MessageBoxButton.OK);
        }
        /// <summary>
        /// This uses the edit-order title although the body is the sales-order cancel restriction.
        /// </summary>
        public static void SalesOrderCancelDoNumberAlert()
        {
            ShowWindowHelper.ShowMessage(Resources.EditOrder, Resources.SalesOrder_cancel_DoNumber_restriction, MessageBoxImage.Warning, MessageBoxButton.OK);
        }
        /// <summary>
        /// It is the sales-bill cancel restriction under the edit-order title, as with the other
        /// DoNumber alerts.
        /// </summary>
        public static void SalesBillCancelDoNumberAlert()
        {
            ShowWindowHelper.ShowMessage(Resources.EditOrder, Resources.SalesBill_cancel_DoNumber_restriction, MessageBoxImage.Warning, MessageBoxButton.OK);
        }
        /// <summary>
        /// This is the sales-bill edit restriction, with the same title, icon and single button as
        /// its siblings.
        /// </summary>
        public static void SalesBillEditDoNumberAlert()
        {
            ShowWindowHelper.ShowMessage(Resources.EditOrder, Resources.SalesBill_edit_DoNumber_restriction, MessageBoxImage.Warning, MessageBoxButton.OK);
        }
        /// <summary>
        /// The edit-order title is paired with the partial-edit restriction body and a Warning
        /// icon.
        /// </summary>
        public static void SalesOrderEditPartialValidation()
        {
            ShowWindowHelper.ShowMessage(Resources.EditOrder, Resources.SalesOrder_edit_partial_restriction, MessageBoxImage.Warning, MessageBoxButton.OK);
        }

        /// <summary>
        /// This uses the bill-edit title with a Warning icon and OK, for when a bill cannot be
        /// loaded for editing.
        /// </summary>
        public static void BillEditLoadFailure()
        {
            ShowWindowHelper.ShowMessage(Resources.Bill_Edit, Resources.BillEditLoadFailure, MessageBoxImage.Warning, MessageBoxButton.OK);
        }

        /// <summary>
        /// It is a Warning notice under the cancel-bill title. The method name is spelt as it
        /// stands, matching its resource.
        /// </summary>
        public static void BillCancelRestiction()
        {
            ShowWindowHelper.ShowMessage(Resources.Cancel_Bill, Resources.BillCancelRestiction, MessageBoxImage.Warning, MessageBoxButton.OK);
        }

        /// <summary>
        /// This is the bill-edit counterpart of BillCancelRestiction, with the bill-edit title.
        /// </summary>
        public static void BillEditRestiction()
        {
            ShowWindowHelper.ShowMessage(Resources.Bill_Edit, Resources.BillEditRestiction, MessageBoxImage.Warning, MessageBoxButton.OK);
        }

        /// <summary>
        /// It is a cancel-bill restriction whose body is the payment-based resource.
        /// </summary>
        public static void BillCancelRestictionBasedOnPayment()
        {
            ShowWindowHelper.ShowMessage(Resources.Cancel_Bill, Resources.BillCancelRestictionBasedOnPayment, MessageBoxImage.Warning, MessageBoxButton.OK);
        }

        /// <summary>
        /// configDays fills the template placeholder. Invariant formatting means a value of 7
        /// appears as "7" in every culture.
        /// </summary>
        public static void BillCancelRestictionBasedOnDate(int configDays)
        {
            ShowWindowHelper.ShowMessage(Resources.Cancel_Bill, string.Format(CultureInfo.InvariantCulture, Resources.BillCancelRestictionBasedOnDate, configDays),
                MessageBoxImage.Warning, MessageBoxButton.OK);
        }

        /// <summary>
        /// This is the bill-edit counterpart of BillCancelRestictionBasedOnDate, formatted the same
        /// way.
        /// </summary>
        public static void BillEditRestictionBasedOnDate(int configDays)
        {
            ShowWindowHelper.ShowMessage(Resources.Bill_Edit, string.Format(CultureInfo.InvariantCulture, Resources.BillEditRestictionBasedOnDate, configDays),
                MessageBoxImage.Warning, MessageBoxButton.OK);
        }

        /// <summary>
        /// It uses the bill-edit title with the split-bill body, a Warning icon and OK.
        /// </summary>
        public static void BillEditRestrictionBasedOnSplit()
        {
            ShowWindowHelper.ShowMessage(Resources.Bill_Edit, Resources.BillEdit_SplitMessageText,
                MessageBoxImage.Warning, MessageBoxButton.OK);
        }

        /// <summary>
        /// This is a cancel-bill restriction with the due-bill-payment body.
        /// </summary>
        public static void BillCancelRestictionBasedOnDueBillPayment()
        {
            ShowWindowHelper.ShowMessage(Resources.Cancel_Bill, Resources.BillCancelRestictionBasedOnDueBillPayment,
                MessageBoxImage.Warning, MessageBoxButton.OK);
        }

        /// <summary>
        /// billNo fills the template unchanged under the cancel-bill title.
        /// </summary>
        public static void BillCancelRestictionForPaidBills(string billNo)
        {
            ShowWindowHelper.ShowMessage(Resources.Cancel_Bill, string.Format(CultureInfo.InvariantCulture, Resources.BillCancelRestictionForPaidBills, billNo),
                MessageBoxImage.Warning, MessageBoxButton.OK);
        }

        /// <summary>
        /// This is the bill-edit counterpart of BillCancelRestictionForPaidBills, and billNo is
        /// inserted the same way.
        /// </summary>
        public static void BillEditRestictionForPaidBills(string billNo)
        {
            ShowWindowHelper.ShowMessage(Resources.Bill_Edit, string.Format(CultureInfo.InvariantCulture, Resources.BillEditRestictionForPaidBills, billNo),
                MessageBoxImage.Warning, MessageBoxButton.OK);
        }

        /// <summary>
        /// billNo fills the sale-return cancel template under the cancel-bill title.
        /// </summary>
        public static void BillCancelRestictionBasedOnSaleReturn(string billNo)
        {
            ShowWindowHelper.ShowMessage(Resources.Cancel_Bill, string.Format(CultureInfo.InvariantCulture, Resources.BillCancelRestictionBasedOnSaleReturn, billNo),
                MessageBoxImage.Warning, MessageBoxButton.OK);
        }

        /// <summary>
        /// It uses the Edit_Bill title where the other bill-edit alerts use Bill_Edit. The method
        /// name is spelt as it stands.
        /// </summary>
        public static void BilEditRestictionBasedOnSaleReturn(string billNo)
        {
            ShowWindowHelper.ShowMessage(Resources.Edit_Bill, string.Format(CultureInfo.InvariantCulture, Resources.BillEditRestictionBasedOnSaleReturn, billNo),
                MessageBoxImage.Warning, MessageBoxButton.OK);
        }

        /// <summary>
        /// This is a cancel-bill warning with OK only, and its body is the no-reason-master
        /// resource.
        /// </summary>
        public static void NoReasonMasterForBillCancel()
        {
            ShowWindowHelper.ShowMessage(Resources.Cancel_Bill, Resources.NoReasonMasterForBillCancel, MessageBoxImage.Warning, MessageBoxButton.OK);
        }

        /// <summary>
        /// It uses the payment title with a Warning icon. The method name is spelt as it stands,
        /// matching the resource key.
        /// </summary>
        public static void NagativeTotalAmountAlertInPayment()
        {
            ShowWindowHelper.ShowMessage(Resources.Payment, Resources.NagativeTotalAmountAlertInPayment, MessageBoxImage.Warning, MessageBoxButton.OK);
        }

        /// <summary>
        /// It offers OK/Cancel with a Remove label under the individual-price-list header, so the
        /// caller can branch on the result.
        /// </summary>
        public static DialogResult PriceListInActiveWarning()
        {
            return ShowWindowHelper.ShowMessage(Resources.Individual_Pricelist_Inactive_Header, Resources.Pricelist_Inactive_Msg, MessageBoxImage.Warning,
                                  MessageBoxButton.OKCancel, Resources.Remove);
        }
        /// <summary>
        /// pricelevelmsg is appended right after the fixed text with no separator, so the caller
        /// supplies any leading space or line break.
        /// </summary>
        public static DialogResult PriceListInActiveRemoveAllWarning(string pricelevelmsg)
        {
            return ShowWindowHelper.ShowMessage(Resources.Pricelist_Inactive_Header, Resources.RemoveAllInactivePricelvl + pricelevelmsg, MessageBoxImage.Warning,
                                  MessageBoxButton.OKCancel, Resources.Remove);
        }

        /// <summary>
        /// This is a Warning notice under the information title with a single OK.
        /// </summary>
        public static void ReprintThroughServerRestrictions()
        {
            ShowWindowHelper.ShowMessage(Resources.Information, Resources.ReprintThroughServerRestrictions, MessageBoxImage.Warning, MessageBoxButton.OK);
        }

        public static DialogResult ExitConfirmation()
        {
            // The same resource supplies the title, with "?" added, and the primary label.
            return ShowWindowHelper.ShowMessage(Resources.Exit_App + "?", Resources.Exit_App_Confirmation, MessageBoxImage.Warning,
                MessageBoxButton.OKCancel, Resources.Exit_App, tertiaryButtonLabelCustomText: Resources.Cancel);
        }

        /// <summary>
        /// It is an Information notice with a single OK, and its body is the export-configure
        /// resource.
        /// </summary>
        public static void ConfigureExportAlert()
        {
            ShowWindowHelper.ShowMessage(Resources.Information, Resources.Export_Configure_Msg, MessageBoxImage.Information, MessageBoxButton.OK);
        }

        /// <summary>
        /// Item names are appended as passed. The caller is responsible for joining and separating
        /// them.
        /// </summary>
        public static void ItemsFailedWhileRecallAction(string itemNameList)
        {
            ShowWindowHelper.ShowMessage(Resources.Information, Resources.Recall_Items_Failed + itemNameList, MessageBoxImage.Information, MessageBoxButton.OK);
        }

        /// <summary>
        /// This is an Information notice with OK only, and its body is the full-bill-return
        /// validation resource.
        /// </summary>
        public static void ValidationFullBillReturn()
        {
            ShowWindowHelper.ShowMessage(Resources.Information, Resources.FullBillReturnValidation, MessageBoxImage.Information, MessageBoxButton.OK);
        }

        /// <summary>
        /// The message is shown as passed. The help link is looked up separately, so the dialog
        /// still opens when no link is configured.
        /// </summary>
        public static void ExpiryAlert(string message)
        {
            // The key is the help entry's name, not a localized text.
            // A missing help entry leaves the link and caption empty instead of throwing.
            HelpInfo helpInfo = GetHelpInfo("LicenceExpireHelp");
            ShowWindowHelper.ShowCustomExcptionMessage(Resources.Warning, message, MessageBoxImage.Warning, MessageBoxButton.OK, hyperLink: helpInfo?.HyperLink ?? string.Empty, helpLinkCaption: helpInfo?.HelpLinkCaption ?? string.Empty);
        }

        /// <summary>
        /// It is an Information notice with a single OK for a failed sales-order fetch.
        /// </summary>
        public static void SOFetchingFailed()
        {
            ShowWindowHelper.ShowMessage(Resources.Information, Resources.SOFetchingFailed, MessageBoxImage.Information, MessageBoxButton.OK);
        }

        /// <summary>
        /// It offers OK/Cancel with a sync-now label under the unable-to-load title, and the caller
        /// can branch on the result.
        /// </summary>
        public static DialogResult UnableToLoadProduct()
        {
            return ShowWindowHelper.ShowMessage(Resources.UnableToLoad, Resources.UnableToLoadMsg, MessageBoxImage.Warning, MessageBoxButton.OKCancel, Resources.Syncnow);
        }

        /// <summary>
        /// The fifth argument here is the StockMismatchInfo text resource, placed in the
        /// custom-label position. The button set stays OK.
        /// </summary>
        public static void SoToSalesVoidProducts()
        {
            ShowWindowHelper.ShowMessage(Resources.Information, Resources.SoToSalesVoidProducts, MessageBoxImage.Information, MessageBoxButton.OK, Resources.StockMismatchInfo);
        }

        /// <summary>
        /// This is an Information notice with one OK for a failed stock check during the conversion
        /// from sales order to sale.
        /// </summary>
        public static void SoToSalesStockValidationFailed()
        {
            ShowWindowHelper.ShowMessage(Resources.Information, Resources.SoToSalesStockValidationFailed, MessageBoxImage.Information, MessageBoxButton.OK);
        }

        /// <summary>
        /// The generic warning title is paired with an Information icon and a single OK.
        /// </summary>
        public static void NonMRPCartValidation()
        {
            ShowWindowHelper.ShowMessage(Resources.Warning, Resources.NonMRPCartValidation, MessageBoxImage.Information, MessageBoxButton.OK);
        }

        /// <summary>
        /// It is an Information notice with OK only for a failed conversion from sales order to
        /// sale.
        /// </summary>
        public static void SoToSalesConversionFailed()
        {
            ShowWindowHelper.ShowMessage(Resources.Information, Resources.SoToSalesConversionFailed, MessageBoxImage.Information, MessageBoxButton.OK);
        }

        /// <summary>
        /// The method name refers to the server connection, but the body is the
        /// unable-to-check-stock-info resource.
        /// </summary>
        public static void ServerConnectionFailed()
        {
            ShowWindowHelper.ShowMessage(Resources.Information, Resources.Unable_Check_Stock_Info, MessageBoxImage.Information, MessageBoxButton.OK);
        }

        public static void ServerDateValidation(DateTime dateTime)
        {
            // Always formats as day-month-year with invariant digits. For example, 5 March 2024
            // becomes "05-03-2024".
            ShowWindowHelper.ShowMessage(Resources.Information, string.Format(CultureInfo.InvariantCulture, Resources.ServerDate_Validation, dateTime.ToString("dd-MM-yyyy", CultureInfo.InvariantCulture)), MessageBoxImage.Information, MessageBoxButton.OK);
        }

        /// <summary>
        /// customerName fills the template unchanged, under the generic title with an Information
        /// icon.
        /// </summary>
        public static void SalesOrdersNotAvailableForThisCustomer(string customerName)
        {
            ShowWindowHelper.ShowMessage(Resources.Information, string.Format(CultureInfo.InvariantCulture, Resources.No_SalesOrder_Customer, customerName), MessageBoxImage.Information, MessageBoxButton.OK);
        }

        public static DialogResult ExitAppSessionCloseMessage()
        {
            // Three results are possible: "Exit app" on the primary button, "Close session" on the
            // secondary one, and cancel.
            return ShowWindowHelper.ShowMessage(Resources.Information, Resources.ExitApp_SessionCloseMessage, MessageBoxImage.Warning,
                System.Windows.MessageBoxButton.YesNoCancel, Resources.Exit_App, Resources.CloseSession);
        }

        public static DialogResult ExitAppSessionCloseMandate()
        {
            // Only the primary label is customised; the second button keeps its default text.
            return ShowWindowHelper.ShowMessage(Resources.Information, Resources.ExitApp_SessionCloseMandate, MessageBoxImage.Warning,
                System.Windows.MessageBoxButton.YesNo, primaryButtonLabelCustomText: Resources.CloseSession);
        }

        public static void DatabaseNotFoundMessage()
        {
            // The two trailing false flags are passed explicitly, in the same positions used by
            // the sales-order alerts below.
            ShowWindowHelper.ShowMessage(Resources.Warning, Resources.PreAppValidation_DB_NotFound, MessageBoxImage.Warning, MessageBoxButton.OK, string.Empty, string.Empty, string.Empty, false, false);
        }

        /// <summary>
        /// salesOrderNo fills the template. The three empty labels and the two false flags follow
        /// the same positional layout as DatabaseNotFoundMessage.
        /// </summary>
        public static void SalesOrderAlreadyLoadedInHold(string salesOrderNo)
        {
            ShowWindowHelper.ShowMessage(Resources.LoadSalesOrder, string.Format(CultureInfo.InvariantCulture, Resources.SalesOrderAlreadyLoadedInHold, salesOrderNo), MessageBoxImage.Information, MessageBoxButton.OK, string.Empty, string.Empty, string.Empty, false, false);
        }

        public static DialogResult ShowSalesOrderAlreadyLoadedInHold()
        {
            // Positional arguments: "Load held invoice" is the primary label, the secondary label
            // is empty, and "Load new" is the tertiary label. The two false flags are the next
            // positional options of ShowMessage.
            return ShowWindowHelper.ShowMessage(Resources.Pending_Invoice, Resources.SOAlreadyLoaded, MessageBoxImage.Warning, MessageBoxButton.OKCancel, Resources.Load_held_invoice,
                string.Empty, Resources.Load_New, false, false, considerBlurEffect: true);
        }

        /// <summary>
        /// It offers OK/Cancel with a select-now label under the missing-serial-or-batch title.
        /// </summary>
        public static DialogResult SODiscrepencyBatch()
        {
            return ShowWindowHelper.ShowMessage(Resources.MissingSerialorBatch, Resources.SODiscrepancyMapSerialOrBatch, MessageBoxImage.Warning, MessageBoxButton.OKCancel, Resources.SelectNow);
        }

        /// <summary>
        /// It offers OK/Cancel with the remove-and-proceed label under the insufficient-stock
        /// title.
        /// </summary>
        public static DialogResult InsufficientStock()
        {
            return ShowWindowHelper.ShowMessage(Resources.Insufficient_Stock, Resources.InsufficientStockMsg, MessageBoxImage.Warning, MessageBoxButton.OKCancel, Resources.RemoveProceed);
        }

        /// <summary>
        /// This shares the remove-and-proceed label with InsufficientStock and uses the
        /// inactive-item title.
        /// </summary>
        public static DialogResult InactiveItemInCart()
        {
            return ShowWindowHelper.ShowMessage(Resources.Inactive_item, Resources.InactiveItemInCart, MessageBoxImage.Warning, MessageBoxButton.OKCancel, Resources.RemoveProceed);
        }

        /// <summary>
        /// This is the acknowledge-only form of the inactive-item alert, with the same title and
        /// icon as InactiveItemInCart.
        /// </summary>
        public static DialogResult InactiveItemWarning()
        {
            return ShowWindowHelper.ShowMessage(Resources.Inactive_item, Resources.InactiveItemWarning, MessageBoxImage.Warning, MessageBoxButton.OK);
        }

        /// <summary>
        /// It has the same positional layout as SalesOrderAlreadyLoadedInHold, plus
        /// considerBlurEffect set to true.
        /// </summary>
        public static void SalesOrderInActiveCustomer()
        {
            ShowWindowHelper.ShowMessage(Resources.LoadSalesOrder, Resources.SalesOrderInActiveCustomer, MessageBoxImage.Information, MessageBoxButton.OK, string.Empty, string.Empty, string.Empty, false, false, considerBlurEffect: true);
        }

        /// <summary>
        /// The caller supplies the full text; no resource is used.
        /// </summary>
        public static void StopBillingMessage(string message)
        {
            // The caller's text is shown under the generic information title with a single OK.
            ShowWindowHelper.ShowMessage(Resources.Information, message, MessageBoxImage.Information, MessageBoxButton.OK);
        }

        public static DialogResult BranchDeletedAlert()
        {
            // A deleted branch offers no retry, only a logout button.
            return ShowWindowHelper.ShowMessage(Resources.Branch_Deleted_Header, Resources.Branch_Deleted_Msg, MessageBoxImage.Warning, MessageBoxButton.OK, Resources.Logout);
        }

        public static DialogResult BranchInactivatedAlert()
        {
            // In this group of access alerts, Yes is the recovery action, such as retrying or
            // selecting a register, and No is logging out.
            return ShowWindowHelper.ShowMessage(Resources.Branch_Inactivated_Header, Resources.Branch_Inactivated_Msg, MessageBoxImage.Warning, MessageBoxButton.YesNo, Resources.Try_Again, Resources.Logout);
        }

        /// <summary>
        /// This uses the same access-denied title and body as UserDeletedAlert, but offers a
        /// try-again choice beside logout.
        /// </summary>
        public static DialogResult UserInactivatedAlert()
        {
            return ShowWindowHelper.ShowMessage(Resources.Access_Denied, Resources.Access_Denied_Msg, MessageBoxImage.Warning, MessageBoxButton.YesNo, Resources.Try_Again, Resources.Logout);
        }

        public static DialogResult UserDeletedAlert()
        {
            // A deleted user, unlike an inactivated one, gets only the logout button.
            return ShowWindowHelper.ShowMessage(Resources.Access_Denied, Resources.Access_Denied_Msg, MessageBoxImage.Warning, MessageBoxButton.OK, Resources.Logout);
        }

        /// <summary>
        /// It offers Yes/No with a select-register label and logout, shown when the register
        /// mapping has been removed.
        /// </summary>
        public static DialogResult RegisterMappingRemovedForThirdParty()
        {
            return ShowWindowHelper.ShowMessage(Resources.Mapping_Removed, Resources.Mapping_Removed_Msg, MessageBoxImage.Warning, MessageBoxButton.YesNo, Resources.Select_Register_CTA, Resources.Logout);
        }

        /// <summary>
        /// It follows the try-again and logout pattern of the access alerts, with
        /// branch-unavailable texts.
        /// </summary>
        public static DialogResult BranchUnavailableAlert()
        {
            return ShowWindowHelper.ShowMessage(Resources.Branch_Unavailable, Resources.Branch_Unavailable_Msg, MessageBoxImage.Warning, MessageBoxButton.YesNo, Resources.Try_Again, Resources.Logout);
        }

        public static DialogResult RegisterClosedAlert()
        {
            // The message resource is passed as the title and the header resource as the body.
            return ShowWindowHelper.ShowMessage(Resources.Register_Closed_Msg, Resources.Register_Closed, MessageBoxImage.Warning, MessageBoxButton.YesNo, Resources.Open_Register_CTA, Resources.Logout);
        }

        /// <summary>
        /// The Yes button offers to open a session and No logs out.
        /// </summary>
        public static DialogResult SessionClosedAlert()
        {
            return ShowWindowHelper.ShowMessage(Resources.Session_Closed_Header, Resources.Session_Closed_Msg, MessageBoxImage.Warning, MessageBoxButton.YesNo, Resources.Open_Session, Resources.Logout);
        }

        /// <summary>
        /// The Yes button offers to select a register and No logs out, as in RegisterDeletedAlert.
        /// </summary>
        public static DialogResult RegisterInactivatedAlert()
        {
            return ShowWindowHelper.ShowMessage(Resources.Register_Inactivated_Header, Resources.Register_Inactivated_Msg, MessageBoxImage.Warning, MessageBoxButton.YesNo, Resources.Select_Register, Resources.Logout);
        }

        /// <summary>
        /// This has the same buttons as RegisterInactivatedAlert under the register-deleted texts.
        /// </summary>
        public static DialogResult RegisterDeletedAlert()
        {
            return ShowWindowHelper.ShowMessage(Resources.Register_Deleted, Resources.Register_Deleted_Msg, MessageBoxImage.Warning, MessageBoxButton.YesNo, Resources.Select_Register, Resources.Logout);
        }

        /// <summary>
        /// It uses the select-register label of RegisterMappingRemovedForThirdParty with
        /// register-unavailable texts.
        /// </summary>
        public static DialogResult RegisterUnavailableWarningForThirdParty()
        {
            return ShowWindowHelper.ShowMessage(Resources.Register_Unavailable, Resources.Register_Unavailable_Msg, MessageBoxImage.Warning, MessageBoxButton.YesNo, Resources.Select_Register_CTA, Resources.Logout);
        }

        /// <summary>
        /// It offers try-again and logout under the close-active-session title.
        /// </summary>
        public static DialogResult CloseActiveSessionWarningForThirdParty()
        {
            return ShowWindowHelper.ShowMessage(Resources.Close_Active_Session, Resources.Close_Active_Session_Msg, MessageBoxImage.Warning, MessageBoxButton.YesNo, Resources.Try_Again, Resources.Logout);
        }

        /// <summary>
        /// This has the same buttons as CloseActiveSessionWarningForThirdParty, with the register
        /// texts.
        /// </summary>
        public static DialogResult CloseActiveRegisterWarningForThirdParty()
        {
            return ShowWindowHelper.ShowMessage(Resources.Close_Active_Register_Header, Resources.Close_Active_Register_Msg, MessageBoxImage.Warning, MessageBoxButton.YesNo, Resources.Try_Again, Resources.Logout);
        }

        /// <summary>
        /// It offers try-again and logout under the warehouse-inactivated title.
        /// </summary>
        public static DialogResult WarehouseInactivatedAlert()
        {
            return ShowWindowHelper.ShowMessage(Resources.Warehouse_Inactivated_Header, Resources.Warehouse_Inactivated_Msg, MessageBoxImage.Warning, MessageBoxButton.YesNo, Resources.Try_Again, Resources.Logout);
        }

        /// <summary>
        /// This shares its title with RegisterMappingRestrictionAlert and PermissionDeniedAlert,
        /// and only the body and button set differ.
        /// </summary>
        public static DialogResult AppPermissionRestrictionAlert()
        {
            return ShowWindowHelper.ShowMessage(Resources.UnauthorizedAccess, Resources.POSAccess_RestrictionMsg, MessageBoxImage.Warning, MessageBoxButton.YesNo, Resources.Try_Again, Resources.Logout);
        }

        /// <summary>
        /// It has the same title and buttons as AppPermissionRestrictionAlert, with the
        /// register-mapping body.
        /// </summary>
        public static DialogResult RegisterMappingRestrictionAlert()
        {
            return ShowWindowHelper.ShowMessage(Resources.UnauthorizedAccess, Resources.RegisterMappingRestrictionAlert, MessageBoxImage.Warning, MessageBoxButton.YesNo, Resources.Try_Again, Resources.Logout);
        }

        /// <summary>
        /// It is Yes/No here, sync or log out, unlike the three sync alerts below, which offer only
        /// the sync button.
        /// </summary>
        public static DialogResult PrimaryStockLocationChangedAlert()
        {
            return ShowWindowHelper.ShowMessage(Resources.Primaryloc_Changed_Header, Resources.Primaryloc_Changed_Msg, MessageBoxImage.Warning, MessageBoxButton.YesNo, Resources.Initiate_Sync, Resources.Logout);
        }

        public static DialogResult MultiWarehouseEnabledAlert()
        {
            // The single button starts a sync, so acknowledging the alert always leads to that
            // action.
            return ShowWindowHelper.ShowMessage(Resources.MultiWarehouse_Enabled_Header, Resources.MultiWarehouse_Enabled_Msg, MessageBoxImage.Warning, MessageBoxButton.OK, Resources.Initiate_Sync);
        }

        /// <summary>
        /// This is a single sync button under the branch-changed title. As with
        /// MultiWarehouseEnabledAlert, acknowledging it means choosing sync.
        /// </summary>
        public static DialogResult BranchMappingChangedAlert()
        {
            return ShowWindowHelper.ShowMessage(Resources.Branch_Changed_Header, Resources.Branch_Changed_Msg, MessageBoxImage.Warning, MessageBoxButton.OK, Resources.Initiate_Sync);
        }

        /// <summary>
        /// It has the same layout as BranchMappingChangedAlert, with the multi-branch texts.
        /// </summary>
        public static DialogResult MultiBranchEnabledAlert()
        {
            return ShowWindowHelper.ShowMessage(Resources.MultiBranch_Enabled_Header, Resources.MultiBranch_Enabled_Msg, MessageBoxImage.Warning, MessageBoxButton.OK, Resources.Initiate_Sync);
        }


        /// <summary>
        /// Both dates arrive as strings that are already formatted, so their layout is set by the
        /// caller. Invariant formatting does not change strings.
        /// </summary>
        public static void LoginDateValidation(string loginDate, string todayDate)
        {
            ShowWindowHelper.ShowMessage(Resources.Information, string.Format(CultureInfo.InvariantCulture, Resources.LoginDateValidationMessage, loginDate, todayDate), MessageBoxImage.Information, MessageBoxButton.OK);
        }

        /// <summary>
        /// This is an Information notice with OK only, shown when another transaction is already
        /// running.
        /// </summary>
        public static void AnotherTransactionRunningMessage()
        {
            ShowWindowHelper.ShowMessage(Resources.Information, Resources.Transaction_Running_Message, MessageBoxImage.Information, MessageBoxButton.OK);
        }

        /// <summary>
        /// It is void with a single OK, unlike the Yes/No access alerts that share the
        /// unauthorized-access title.
        /// </summary>
        public static void PermissionDeniedAlert()
        {
            ShowWindowHelper.ShowMessage(Resources.UnauthorizedAccess, Resources.PermissionDenied_Msg, MessageBoxImage.Warning, MessageBoxButton.OK);
        }

        public static DialogResult RevampedUxImprovementMessage()
        {
            // "Explore now" is the primary button and "Check later" the tertiary one.
            return ShowWindowHelper.ShowMessage(Resources.Information, Resources.Revamped_Ui_Message, MessageBoxImage.Information, MessageBoxButton.OKCancel, Resources.Explore_Now, tertiaryButtonLabelCustomText: Resources.Check_Later);
        }

        /// <summary>
        /// This is an Information notice with OK only for a zero bill amount in refunds.
        /// </summary>
        public static void RefundsZeroBillAmountMessage()
        {
            ShowWindowHelper.ShowMessage(Resources.Information, Resources.RefundsZeroBillAmountMessage, MessageBoxImage.Information, MessageBoxButton.OK);
        }

        public static void ShowUserMenuMessage(string menuName)
        {
            // The key is the help entry's name, not a translated value. The null checks fall back to
            // empty link text when no help entry is configured.
            HelpInfo helpInfo = GetHelpInfo("EnableMenuHelp");
            ShowWindowHelper.ShowCustomExcptionMessage(Resources.Information, string.Format(CultureInfo.InvariantCulture, Resources.UserMenuRestrictionMessage, menuName), MessageBoxImage.Information, MessageBoxButton.OK, hyperLink: helpInfo?.HyperLink ?? string.Empty, helpLinkCaption: helpInfo?.HelpLinkCaption ?? string.Empty);
        }

        public static void BilleditWhenEwayGenerated()
        {
            // Uses the custom-exception window without a help link.
            ShowWindowHelper.ShowCustomExcptionMessage(Resources.Information, Resources.NotAlllowBillEditDuetoEwayGenerated, MessageBoxImage.Information, MessageBoxButton.OK);
        }

        /// <summary>
        /// It offers OK/Cancel with the save-transactions label under the save-offline-transactions
        /// header.
        /// </summary>
        public static DialogResult SessionWarningPendingOfflineBills()
        {
            return ShowWindowHelper.ShowMessage(Resources.Save_offline_transactions_Header, Resources.SessionWarningPendingOfflineBills, MessageBoxImage.Information, MessageBoxButton.OKCancel, primaryButtonLabelCustomText: Resources.SaveTransactions);
        }

        /// <summary>
        /// The customer-selection case replaces the general complete-sale text.
        /// </summary>
        public static void ProcessedPaymentAlert(bool isSelectCustomerClicked = false)
        {
            // The complete-this-sale title stays the same in both cases, and only the body changes
            // with isSelectCustomerClicked.
            ShowWindowHelper.ShowMessage(Resources.Complete_this_Sale, isSelectCustomerClicked ? Resources.RestrictCustomerMsgForIntegratedPayment : Resources.Processed_CompleteSaleMsg, MessageBoxImage.Information, MessageBoxButton.OK);
        }

        /// <summary>
        /// This goes through ShowCustomExcptionMessage, while CustomerNotfoundMessage with isEdit
        /// true shows the same body resource through ShowMessage.
        /// </summary>
        public static void CustomerNotFound()
        {
            ShowWindowHelper.ShowCustomExcptionMessage(Resources.Information, Resources.CustomerNotFound, MessageBoxImage.Information, MessageBoxButton.OK);
        }

        /// <summary>
        /// It has the same header, icon, buttons and label as ValidationBackToSalesReturn, and only
        /// the body resource differs.
        /// </summary>
        public static DialogResult ValidationBackToReceipts()
        {
            return ShowWindowHelper.ShowMessage(Resources.SalesToSalesReturnValidation_Header,
                Resources.ReceiptClearValidation, MessageBoxImage.Asterisk, MessageBoxButton.OKCancel, primaryButtonLabelCustomText: Resources.Clear_Proceed);
        }

        /// <summary>
        /// It has a single button labelled try-again under the bill-posting-in-progress title.
        /// </summary>
        public static DialogResult SavingOfflineBillsAlert()
        {
            return ShowWindowHelper.ShowMessage(Resources.Bill_Posting_Inprogress, Resources.Bill_Posting_Inprogress_Msg, MessageBoxImage.Information, MessageBoxButton.OK, Resources.Try_Again);
        }

        /// <summary>
        /// The enabled alert offers an open-session label on its single button, while
        /// SessionDisabledAlert below only acknowledges.
        /// </summary>
        public static DialogResult SessionEnabledAlert()
        {
            return ShowWindowHelper.ShowMessage(Resources.Session_Tracking_Enabled, Resources.Session_Tracking_Enabled_Msg, MessageBoxImage.Information, MessageBoxButton.OK, Resources.Open_Session);
        }

        /// <summary>
        /// This is an acknowledge-only notice with no custom label, and the result is still
        /// returned.
        /// </summary>
        public static DialogResult SessionDisabledAlert()
        {
            return ShowWindowHelper.ShowMessage(Resources.Session_Tracking_Disabled, Resources.Session_Tracking_Disabled_Msg, MessageBoxImage.Information, MessageBoxButton.OK);
        }

        /// <summary>
        /// The balance is formatted invariantly, e.g. 12.5 prints as "12.5".
        /// </summary>
        public static void ExcessReceiptAmount(double balance)
        {
            ShowWindowHelper.ShowMessage(Resources.Information, string.Format(CultureInfo.InvariantCulture, Resources.ExcessReceiptAmount, balance), MessageBoxImage.Information, MessageBoxButton.OK);
        }

        public static void DownloadLatestVersionInOfflineMode()
        {
            // Blur is switched off explicitly for this warning.
            ShowWindowHelper.ShowCustomExcptionMessage(Resources.Warning, Resources.DownloadLatestVersionInOfflineMode , MessageBoxImage.Warning, MessageBoxButton.OK, considerBlurEffect: false);
        }

        /// <summary>
        /// discountValue is inserted as text, so any formatting it carries, such as a percent sign,
        /// comes from the caller.
        /// </summary>
        public static DialogResult WarnOnPreviousDiscountApplied(string discountValue)
        {
            return ShowWindowHelper.ShowMessage(Resources.Information, string.Format(CultureInfo.InvariantCulture, Resources.Customer_WarnOnAlreadyAppliedDiscount, discountValue), MessageBoxImage.Information, MessageBoxButton.OKCancel, Resources.Apply);
        }

        /// <summary>
        /// This is an Information notice under the pending-invoices title, with its own body and OK
        /// only.
        /// </summary>
        public static void SingleCustomerCollectionEntryWarning()
        {
            ShowWindowHelper.ShowMessage(Resources.Pending_Invoices, Resources.Pending_Invoices_Message, MessageBoxImage.Information, MessageBoxButton.OK);
        }

        public static DialogResult WarnOnPreviousDiscountAppliedWithPriceLevel(string discountValue)
        {
            // Primary clears and applies the customer's discount; tertiary keeps what is already
            // in the cart.
            return ShowWindowHelper.ShowMessage(Resources.Information,
                string.Format(CultureInfo.InvariantCulture, Resources.Customer_WarnAutoDiscountPercentage, discountValue), MessageBoxImage.Information,
                MessageBoxButton.OKCancel, Resources.Clear_And_Apply,
                tertiaryButtonLabelCustomText: Resources.Keep_Existing);
        }

        /// <summary>
        /// It reuses the clear-cart header and the Clear/Cancel labels of CartClearWarning, with a
        /// different body and a Warning icon.
        /// </summary>
        public static DialogResult RemoveAppliedCustomizations()
        {
            return ShowWindowHelper.ShowMessage(Resources.ClearCartHeader, 
                Resources.Remove_Applied_Customization,
                MessageBoxImage.Warning, MessageBoxButton.YesNo, Resources.Clear,Resources.Cancel);
        }

        /// <summary>
        /// Only the date part is kept. The text is built by concatenation, so any spacing around
        /// the date must come from the two resource fragments.
        /// </summary>
        public static void SameDaySettlement(DateTime settlementDate)
        {
            // With no culture argument, the dd-MM-yyyy pattern is applied under the current
            // culture. It produces a two-digit day, a two-digit month and a four-digit year joined
            // by hyphens, using that culture's calendar.
            ShowWindowHelper.ShowMessage(Resources.Information, 
                Resources.Same_Day_Settlement_Message1  +
                settlementDate.Date.ToString("dd-MM-yyyy") +
                Resources.Same_Day_Settlement_Message2,
                MessageBoxImage.Information, MessageBoxButton.OK);
        }

        /// <summary>
        /// The body is a literal string instead of a resource lookup, so its wording is changed on
        /// this line rather than in the resources.
        /// </summary>
        public static DialogResult FullSyncRestriction_SessionOpen()
        {
            return ShowWindowHelper.ShowMessage(Resources.ActiveSessionWarning_Header, 
                               "You have an open session, full sync can be done only after closing session.",
               MessageBoxImage.Information, MessageBoxButton.OKCancel,
               Resources.CloseSession);
        }
        /// <summary>
        /// This is an Information notice under the no-internet title, with the sales-order-specific
        /// body.
        /// </summary>
        public static void SaleOrderInternetError()
        {
            ShowWindowHelper.ShowMessage(Resources.NoInternet, Resources.NoInternetSO, MessageBoxImage.Information, MessageBoxButton.OK);
        }

        /// <summary>
        /// It uses the unable-to-process title with an Information icon and a single OK.
        /// </summary>
        public static void SyncInvoice()
        {
            ShowWindowHelper.ShowMessage(Resources.UnableToProcess, Resources.SyncInvoice, MessageBoxImage.Information, MessageBoxButton.OK);
        }

        /// <summary>
        /// This is an Information notice under the plan-expired title, and the result is returned
        /// though only OK is offered.
        /// </summary>
        public static DialogResult FreePlanDowngradedMessage()
        {
            return ShowWindowHelper.ShowMessage(Resources.Your_Plan_Expired, Resources.Plan_Downgraded_Message,
               MessageBoxImage.Information, MessageBoxButton.OK);
        }

        /// <summary>
        /// The question mark is added to the clear-invoices title here, and the primary label reads
        /// Clear.
        /// </summary>
        public static DialogResult ClearDueBills()
        {
            return ShowWindowHelper.ShowMessage(Resources.Clear_Invoices + "?", Resources.Clear_DueBills, MessageBoxImage.Question, MessageBoxButton.OKCancel, Resources.Clear);
        }

        /// <summary>
        /// The question mark is added to the remove-customer title, and the primary label reads
        /// Remove.
        /// </summary>
        public static DialogResult ClearCustomerForCollectionEntry()
        {
            return ShowWindowHelper.ShowMessage(Resources.Remove_Customer + "?", Resources.Remove_Customer_Content, MessageBoxImage.Information, MessageBoxButton.OKCancel
                , Resources.Remove);
        }
    }
}
