/*
 * Defines the contracts that connect the sales, session and sync-engine libraries to the client UI
 * and to the sync data store. Client-facing bridges expose WPF Visibility values and callbacks for
 * focus, toasts and refresh, while data-facing members are async, take a CancellationToken and
 * report through OperationResult<T>. Many members pass view models, products, customers and offers
 * as dynamic or object, so their shape is checked only at run time. Several members repeat across
 * bridges with differing signatures, so one implementation cannot serve another bridge unchanged.
 * The static import of AppSettings lets types nested in it be named here without qualification.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Interfaces;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.LibraryHelper.VerticalSales;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using static Evvevo.POS.Core.Settings.AppSettings;

namespace Evvevo.POS.Core.LibraryHelper
{
    /// <summary>
    /// Bridge the sales customization layer uses to read and drive the sales screen: Visibility
    /// properties toggle parts of the UI, and the TotalModel* properties expose bill totals and
    /// discounts as doubles.
    /// </summary>
    public interface ISalesCustomizationToClientBridge
    {
        bool IsProductAvailable { get; }
        Visibility ShowToastMsg { get; set; }
        Visibility ShowAlertToastMsg { get; set; }
        string ToastAlertMsg { get; set; }
        bool IsSessionAvialble { get; }
        string LastbillPaymentMode { get; }
        bool ToCheckLastSaleValue { get; }
        Visibility ShowCustomerView { get; }
        Visibility LastSaleVisibility { get; set; }
        Visibility LastSaleBorderVisibility { get; set; }
        bool ShowSalesManView { get; }
        double BillDiscount { get; set; }
        string DeliveryTypeName { get; set; }
        bool IsVirtualKeyBoardRequired { get; }
        string PriceLevelName { get; set; }
        /// <summary>
        /// Settable here, but read-only on ISalesToClientBridge and ISyncEngineToClientBridge, so
        /// only this bridge lets callers replace the cart.
        /// </summary>
        CartSegment CartSegment { get; set; }
        Visibility BillDateVisibility { get; set; }
        string BillDate { get; set; }
        DiscountMode BillDiscountMode { get; set; }
        double TotalModelBillDiscountPercentage { get; set; }
        double TotalModelBillDiscountAmount { get; set; }
        double TotalModelSpecialOfferResult { get; set; }
        double TotalModelSpecialBillDiscountPercent { get; set; }
        double TotalModelSchemeOfferResult { get; set; }
        double TotalModelSchemeBillDiscountPercent { get; set; }
        double TotalModelTotalBillDiscountAmount { get; set; }
        double TotalModelTotalAmount { get; set; }
        IRegisterLibraryAccess RegisterLibraryAccess { get; }
        string BillRemarks { get; set; }
        string DONumber { get; set; }
        string Prescription { get; set; }
        string SONoContent { get; set; }
        Visibility LoadSOVisibility { get; }

        /// <summary>
        /// Returns object here, whereas ISyncEngineToClientBridge returns dynamic, so callers going
        /// through this bridge must cast before using any members.
        /// </summary>
        object GetSyncEngine();
        void PostClientException(InternalException internalException, string title = "");
        void SetCustomerSmartSearch();
        Task LoadSalesOrder(object isEdit);

        bool ValidateAuthTokenStatus();

        Task<bool> ValidateYearEndProcessCheck();

        void SetDeliveryAddress(IDeliveryAddress deliveryAddress);
        void RestartApplication();
        Task DeleteCartId(CancellationToken token);
        void POSTAuditClient(AuditType type, object products, CancellationToken token);
        /// <summary>
        /// Returns a Task here, while ISalesToClientBridge.AssignNewSalesScreen returns void; by
        /// default the current cart type is kept.
        /// </summary>
        Task AssignNewSaleScreen(bool preserveCurrentCartType = true);
        Task RemoveInactivePriceLevel(bool checkInactivePL, bool isPayment);

        void DisableVirtualKeyBoard();

        void EnableVirtualKeyBoard();

        Task<OperationResult<bool>> BillEditBackStockTransferChanges(CancellationToken token);

        /// <summary>
        /// Takes a result of the same OperationResult&lt;bool&gt; shape that
        /// BillEditBackStockTransferChanges returns.
        /// </summary>
        Task AssignReprintView(OperationResult<bool> result);
        /// <summary>
        /// The parameter is named isRemoveSearchFocus here but RemoveSearchFocus on
        /// ISalesToClientBridge, so callers that use named arguments must match the interface they
        /// call through.
        /// </summary>
        void CurrentViewOnFocus(bool isDirectBillGridUpdate = false, bool isRemoveSearchFocus = false);
        void RefreshSalesUI();
        void ClearTagItem();
        void ToSetTouchViewProductSelection();
        Task SalesManBindViewCart(object salesMan);
        void RemoveSalesMan();
        Task CustomerBindViewCart(object customer, bool isNotUpdate = false, bool isHoldRecall = false, bool notCheckValidations = false);
        Task SaveCartId(CancellationToken token, string currentCartId = null);
        void AssignVerticalObjects(Dictionary<string, object> verticalObjects);
        void TotalModelGetTaxBeforeDiscountValue();
        void TriggerUIForHeaderSelection();
        /// <summary>
        /// Same signature as ISalesToClientBridge.PerformPasswordAuthentication, so one
        /// implementation can serve both bridges.
        /// </summary>
        Task<OperationResult<PasswordAuthenticationResult>> PerformPasswordAuthentication(string tagId, CancellationToken token);
        void SetTagBorderVisibility();
        void SetAndTriggerAutoProductFlow(object productList);
        void BindCustomerFromPrescription(object customer);
        object GetParentModel();
        void CustomerClick();
        void RemovePriceLevel();
        void RemoveDeliveryBill();
        void RemoveBillRemarks();
        void RemoveBillDate();
        void RemovePrescription();
        void SalesManClick();
        Task ClearCartFinalAsync(bool isFullSync);
        Task LoadSalesView();
        Task LoadSalesOrderView();
    }

    /// <summary>
    /// Entry points into the sales library; AssignSalesElements hands in an ISalesVerticalMediater
    /// alongside the cart type, and offers and products cross this boundary as dynamic.
    /// </summary>
    public interface ISalesLibraryAccess
    {
        void AssignSalesElements(CartType cartType, ISalesVerticalMediater salesVerticalMediater);
        void CreateSubSalesElements();
        void CreateSubSalesElements(CartType cartType);
        void BindSaleCartViewAsync(bool isNullSelected = false, bool isRemove = false);
        void CreateAndMaintainBillGridModel();
        bool TriggerNotifyOffer(dynamic offers);
        dynamic CalculateSplitBillTax(dynamic products);
    }

    /// <summary>
    /// Bridge the sales library uses to reach the client: it exposes the register, the common
    /// bridge and the cart as read-only, plus flags for which page is active and callbacks for
    /// focus, keyboard, toasts and clearing customization fields.
    /// </summary>
    public interface ISalesToClientBridge
    {
        IRegisterLibraryAccess RegisterLibraryAccess { get; }
        ICommonClientBridge CommonClientBridge { get; }
        CartSegment CartSegment { get; }
        dynamic ParentModel { get; }
        double BillDiscount { get; set; }
        DiscountMode BillDiscountMode { get; set; }
        bool IsProductAvailable { get; set; }
        bool IsSaleReturnPage { get; }
        bool IsProductSelected { get; set; }
        bool IsDeliveryBill { get; set; }
        bool IsTouchView { get; }
        bool IsSalesPage { get; }
        dynamic ActiveOffers { get; }
        dynamic ConfirmBeforeBillingOffers { get; }
        SnapViewFont SnapViewFont { get; }
        bool IsVirtualKeyBoardRequired { get; }
        Visibility DisableBasedOnProdcutAvailable { get; set; }
        bool BillMarginButtonControl { get; set; }
        bool BillMarginButtonControlSplit { get; set; }

        object GetSyncEngine();
        void PostClientException(InternalException internalException, string title = "");

        bool ValidateAuthTokenStatus();

        Task<bool> ValidateYearEndProcessCheck();

        Task<bool> ValidateSameDaySettlement();

        void RestartApplication();
        void MoveLastScrollFocus();
        void DisableVirtualKeyBoard();
        void EnableVirtualKeyBoard();
        void CurrentViewBillGridFocus(bool defaultValue = false, int index = -1);
        void CurrentViewOnFocus(bool isDirectBillGridUpdate = false, bool RemoveSearchFocus = false);
        void SearchViewFocus();
        void SalesCustomizationRefreshUI();
        void SalesCustomizationClearDeliveryBill();
        void PostCustomerPoleDisplay();
        bool SaleCartOrReprintView();
        void SetCustomerSmartSearch();
        void MoveScrollFocusToTop();
        /// <summary>
        /// Takes products as dynamic, while the customization bridge takes object; both accept any
        /// value.
        /// </summary>
        void POSTAuditClient(AuditType type, dynamic products, CancellationToken token);
        void SalesCustomizationClearBillRemarks();
        void SalesCustomizationClearBillDate();
        void SetTagBorderVisibility();
        void SalesCustomizationClearCartRefreshUI();
        void SalesCustomizationClearOtherCharges();
        void SetDefaultPriceLevel();
        Task<OperationResult<PasswordAuthenticationResult>> PerformPasswordAuthentication(string tagId, CancellationToken token);
        void SalesCustomizationClearPrescription();
        void RefreshDataGrid();
        void ShowAlertToast(string text);
        void SetTotalItemCount(int itemCount);
        /// <summary>
        /// Returns void, unlike the Task-returning AssignNewSaleScreen on the customization bridge,
        /// so callers cannot await its completion.
        /// </summary>
        void AssignNewSalesScreen(bool preseverCurrentCartType = true);
    }

    /// <summary>
    /// ActiveSession is dynamic and read-only; RestrictSessionReport is the only settable member.
    /// </summary>
    public interface ISessionLibrary
    {
        bool IsCreateSession { get; }
        bool RestrictSessionReport { get; set; }
        dynamic ActiveSession { get; }
    }

    /// <summary>
    /// Data operations the sync engine exposes; each returns a Task, mostly of
    /// OperationResult&lt;T&gt;, and takes a CancellationToken. The token's position varies:
    /// SyncUnsyncedSales and FetchRegisterLiveAsync take it first.
    /// </summary>
    public interface ISyncEngineDataRepo
    {
        Task<IEnumerable> GetCartIdsAsync(CancellationToken token);
        Task<OperationResult<bool>> DeleteCurrentCartID(string id, CancellationToken token);
        Task<OperationResult<bool>> LiveStockRegisterDirectClearAsync(CartSegment cart, CancellationToken token);
        Task<OperationResult<bool>> SaveAuditsAsync(dynamic audit, bool sync, CancellationToken token);

        Task<OperationResult<bool>> SaveMenuAuditAsync(bool isSync, CancellationToken cancellationToken);
        Task<OperationResult<IVerticalSpecfications>> CreateVerticalObject(int verticalId, CancellationToken token);
        Task<OperationResult<bool>> SyncUnsyncedSales(CancellationToken token, bool isAutoSync);
        Task<OperationResult<bool>> PurgeOldSales(int numberOfDays, CancellationToken cancellationToken);
        Task ComputeRealCombinations(bool shouldFullSyncResources, List<long> ids, CancellationToken token);
        Task<bool> FetchRegisterLiveAsync(CancellationToken token, bool isSaveInvoiceSequence = false);
    }

    /// <summary>
    /// Both sync calls take the calling view model as dynamic and return void, so the caller gets
    /// no task to await.
    /// </summary>
    public interface ISyncEngineLibrary
    {
        void FullSyncCall(dynamic viewModelBase);
        void IncrementalSyncCall(dynamic viewModelBase, bool isNotManual);
    }

    /// <summary>
    /// TableOperation is dynamic and settable, so any object can be assigned, and its shape is
    /// checked only when it is used.
    /// </summary>
    public interface ISyncEngineMasterTableBridge
    {
        dynamic TableOperation { get; set; }
        Task MasterTableMigration();
        Task DropAllTables();
        Task DropUnRegisteredTables();
    }

    /// <summary>
    /// Callbacks the sync engine makes into the client around a sync: closing the window, reporting
    /// full or incremental success, starting services and checking the connection.
    /// </summary>
    public interface ISyncEngineToClientBridge
    {
        CartSegment CartSegment { get; }
        dynamic GetSyncEngine();
        void PostClientException(InternalException internalException, string title = "");
        void InvokeMainWindowClose();
        void FullSyncSuccessResponse();
        Task IncrementalSyncSuccessResponse(); 
        void SetConfigurationFactory();
        void InvokePeripherals();
        void StartMessageService();
        Task AssigneVerticalArguments(bool isFullSyncCall = false);
        Task<bool> PreCheckValidation();
        /// <summary>
        /// Returns a plain Task here, whereas the two sales bridges return Task&lt;bool&gt; for the
        /// same-named check.
        /// </summary>
        Task ValidateYearEndProcessCheck();
        bool SyncExitValidation(bool ignoreBillViewCase = false, bool ignoreHoldCase = false, bool isSync = false);
        Task PerformApiMigrationProcess(CancellationToken token, bool isFullSyncCall = false);
        Task<bool> CheckConnection();
        void SetView();
        void StartNotificationFetch();
        Task PostSyncProcess();
        Task PerformShortcutAsync();
        Task SetOfflineBillsCount();
    }
}
