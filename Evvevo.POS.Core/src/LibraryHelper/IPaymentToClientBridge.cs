/*
 * What the payment flow needs from the client, starting with cart totals and the advance amount,
 * held as a double plus a string for the UI. It also gives access to the sales and register
 * libraries and the session, and read-only untyped values for returns, outstanding bills,
 * customers and offers. The rest are calls for focus, customer, doctor and salesman selection,
 * saving, export and printing. Only the year-end check, customer save and print-selection warning
 * are asynchronous; the rest return directly.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Interfaces;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Exceptions;
using System.Collections;
using System.Threading;
using System.Threading.Tasks;

namespace Evvevo.POS.Core.LibraryHelper
{
    public interface IPaymentToClientBridge
    {
        bool IsProductAvailable { get; }
        bool IsVirtualKeyBoardRequired { get; }
        Domain.Models.CartSegment CartSegment { get; }
        double TotalAmount { get; set; }
        double AdvanceAmount { get; set; }
        string UIAdvanceAmount { get; set; }
        string DeliveryTypeName { get; set; }
        ISalesLibraryAccess SalesLibraryAccess { get; }
        IRegisterLibraryAccess RegisterLibraryAccess { get; }
        object RegistrationData { get; }
        ISessionLibrary SessionLibrary { get; }
        object SaleReturn { get; }
        object OutStandingBill { get; }
        object CustomerOutStandingBill { get; }
        object ReceiptCustomer { get; }
        IEnumerable CollectionEntrySale { get; }
        object ActiveOffers { get; }
        bool IsBindItemRunning { get; }
        object GetSyncEngine();
        void PostClientException(InternalException internalException, string title = "");
        void CustomerClick();
        void EditShippingAddress();
        void DoctorClick();
        void SalesManClick();
        void DoctorSearchClick();
        void DisableVirtualKeyBoard();
        void SearchViewFocus();
        void CollectionSearchFocus();
        void EnableDefaultSmartSerach();
        void AssignSaleForView(string invoiceNo, object sale);
        bool ValidateAuthTokenStatus();
        /// <summary>
        /// cartType defaults to CartType.Invoice, unlike the parameterless year-end check on the
        /// menus bridge.
        /// </summary>
        Task<bool> ValidateYearEndProcessCheck(CartType cartType = CartType.Invoice);
        void RestartApplication();
        void CurrentViewOnFocus(bool isDirectBillGridUpdate = false, bool isRemoveSearchFocus = false);
        Task SaveCustomer(CancellationToken token);
        void PaymentSubmitFocus();
        void PaymentTextBlockFocus();
        void AssignPaymentContent();
        /// <summary>
        /// Returns a bool, with isSelectCustomerClicked and isRecordPayment both defaulting to
        /// false.
        /// </summary>
        bool PaymentPageCancel(bool isSelectCustomerClicked = false, bool isRecordPayment = false);
        void SetCustomerSmartSearch();
        /// <summary>
        /// Receives the finished sale untyped along with an enablePaymentRunning callback;
        /// AfterBulkSalesComplete has the same signature for bulk sales.
        /// </summary>
        void AfterSalesComplete(object localSale, System.Action enablePaymentRunning);
        void AfterBulkSalesComplete(object localSale, System.Action enablePaymentRunning);
        void UpdateProductStockAfterTransactionAsync();
        object CallSaveSalesModel(string returnItem);
        /// <summary>
        /// Accepts an untyped sales model, and cartType defaults to CartType.Invoice.
        /// </summary>
        void TriggerExport(object saveSalesModel, CartType cartType = CartType.Invoice);
        IEnumerable ConfirmBeforeBillingOffers();
        bool PrinterConfigValidationTrigger(object item, CartType cartType, object model);
        void CustomerEditTrigger();
        void ClearSearchText();
        Task<bool> PrintSelectionWarning();
        void RecordPaymentSuccess();
        void NewSaleTask(bool triggerIncSyncAfterClear = false, bool clearCartWithoutAlert = false);
        void ShowSuccessToast(string message);
        void CollectionEntryToast(string message);
    }
}
