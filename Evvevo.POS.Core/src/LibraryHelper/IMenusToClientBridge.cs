/*
 * The widest client bridge, through which menus reach register and menu library access, cart and
 * session state, toast and keyboard controls, and many Trigger calls for menu, flyout, sync and
 * display actions. Printing goes through GetFlowDocument, whose FlowDocument list matches what
 * ShowPrintPreview takes. Exiting has both validating and direct paths. Only five members are
 * asynchronous: bulk order conversion, the year-end check, transaction restriction, flow documents
 * and the POS access check; the rest return directly.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.LibraryHelper.VerticalSales;
using Evvevo.POS.Core.Settings;
using System.Collections;

namespace Evvevo.POS.Core.LibraryHelper
{
    public interface IMenusToClientBridge
    {
        IRegisterLibraryAccess RegisterLibraryAccess { get; }
        IMenusLibraryAccess MenusLibraryAccess { get; }
        bool ShouldRefreshToSalesScreen { get; }
        bool IsVirtualKeyBoardRequired { get; }
        object RegistrationData { get; }
        bool IsSessionAvialble { get; set; }
        /// <summary>
        /// Uses WPF Visibility values, which ties implementers to System.Windows.
        /// </summary>
        System.Windows.Visibility SessionLastSaleVisibility { get; set; }
        bool IsProductAvailable { get; set; }
        CartSegment CartSegment { get; }
        string ToastMsg { get; set; }
        System.Windows.Visibility ShowToastMsg { get; set; }
        int HoldItemCount { get; set; }
        POSContainer POSContainer { get; }
        bool MainToggleButtonStatus { get; }
        bool HasVirtualKeypad { get; set; }
        object Content { get; set; }
        void DisableVirtualKeyBoard();
        void SetFocus();
        void EnableVirtualKeyBoard();
        Domain.Models.SnapViewFont SnapViewFont { get; set; }
        /// <summary>
        /// headerContent is optional and defaults to null.
        /// </summary>
        void PostClientException(InternalException internalException, string headerContent = null);
        object GetSyncEngine();
        /// <summary>
        /// Takes and returns untyped IEnumerable sequences, with the result wrapped in an
        /// OperationResult that must be awaited.
        /// </summary>
        System.Threading.Tasks.Task<OperationResult<IEnumerable>> BulkOrderConversion(IEnumerable orders);
        void CancelRedircting(object view = null);
        bool ValidateAuthTokenStatus();
        bool CustomerValidation(bool ignoreBillViewCase);
        System.Threading.Tasks.Task<bool> ValidateYearEndProcessCheck();
        void RestartApplication();
        void PrintConfigureRedirection();
        string GetBrandingConstants(string value);
        object GetParentModel();
        void TriggerAddFavItems();
        bool IsDueInvoice();
        void CartAction();
        void SetRightHandUserExperience();
        void SetMarginBasedOnScroll();
        void SetCollapseIconPath();
        void SetCollapseBackground();
        void TriggerFlyOutSettings();
        void TriggerClearScreen();
        void TriggerClearTagItem();
        void TriggerCreatenewCommand();
        void AssignMenuContent();
        void TriggerClientMenus(Evvevo.POS.Core.Settings.AppSettings.MenuList selectedMenu);
        void TriggerClientGeneralMenus(Evvevo.POS.Core.Settings.AppSettings.GeneralMenuList selectedMenu);
        void TriggerFlyoutSettingOpenAction();
        void TriggerIncrementalSyncAction();
        void TriggerFlyoutMenuSettingOpenAction();
        void TriggerClientHelpMenus(Evvevo.POS.Core.Settings.AppSettings.HelpMenuList selectedMenu);
        void TriggerCustomerFacingDisplay();
        void TriggerSnapViewBillChanges();
        void TriggerItemTileSize();
        /// <summary>
        /// All three flags default to false, so a parameterless call passes false for
        /// ignoreBillViewCase, ignoreHoldCase and considerPaymentValidations.
        /// </summary>
        bool TriggerExitValidations(bool ignoreBillViewCase = false, bool ignoreHoldCase = false, bool considerPaymentValidations = false);
        void ViewSelectionChanges(bool initializeCall, ViewItem value);
        System.Threading.Tasks.Task<bool> RestrictTransactionToggle(bool restrictTransactionPage);
        bool CheckSalesViewAvilable();
        bool CheckTransactionViewAvilable();
        /// <summary>
        /// The defaults describe a regular invoice: invoiceTypeName "Retail Invoice",
        /// CartType.Invoice, and both due-bill and collection-preview flags off. The token allows
        /// cancellation, and the result wraps a FlowDocument list that can be passed to
        /// ShowPrintPreview.
        /// </summary>
        System.Threading.Tasks.Task<OperationResult<System.Collections.Generic.List<System.Windows.Documents.FlowDocument>>> GetFlowDocument(object sale, System.Threading.CancellationToken token, string invoiceTypeName = "Retail Invoice", CartType cartType = CartType.Invoice, bool isDueBill = false, bool isCollectionPreview = false);
        void ShowPrintPreview(System.Collections.Generic.List<System.Windows.Documents.FlowDocument> flowDocuments, string headerContent = "");
        string GetProductVersion();
        bool PerformExitValidations(bool considerBlurEffect = false);
        void TriggerExitWithValidations();
        void PerformExit();
        void InitializeTouchViewModel();
        CartType CartType { get; }
        void RefreshSales();
        void SetOfflineBillsCount();
        void CloseSession();
        void CreateSession();
        /// <summary>
        /// Takes its option as a plain string, defaulting to "cashIn".
        /// </summary>
        void CashOut(string selectedOption = "cashIn");
        void ShowMainToastMsg(string message);
        /// <summary>
        /// Both flags default to false, so clearing after a sync and clearing without an alert are
        /// opt-in.
        /// </summary>
        void NewSaleTask(bool triggerIncSyncAfterClear = false, bool clearCartWithoutAlert = false);
        System.Threading.Tasks.Task<bool> CheckPOSAccess();
    } 
}
