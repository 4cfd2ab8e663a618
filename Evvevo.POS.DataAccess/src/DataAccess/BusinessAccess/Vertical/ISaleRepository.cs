/*
 * Declares the asynchronous contract for storing, querying, syncing, cancelling, purging and
 * confirming sales. Each member returns a Task of OperationResult. Most take a SyncEngine and a
 * CancellationToken, but CommitSalesTransaction takes no token and GetPaidStatus takes only a
 * voucher number and a token.
 */
using System.Collections.Generic;
using Evvevo.POS.CoreHelper.DataBase.Models;
using System.Threading.Tasks;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using Evvevo.POS.Core.Common;
using System.Net.Http;
using Newtonsoft.Json;
using System.Threading;
using Evvevo.POS.Core.Domain.Models;
using System.Windows.Forms;
using System.Security.Cryptography;

using static Evvevo.POS.CoreHelper.DataBase.Models.ConfirmInvoice;
using Evvevo.POS.Platform.SyncEngine;


namespace Evvevo.POS.DataAccess.BusinessAccess.Vertical
{
    public interface ISaleRepository
    {
        Task<OperationResult<bool>> SaveSalesAsync(Sale sale, SyncEngine syncEngine, bool isPrintRequired, CancellationToken token);
        /// <summary>
        /// There is no CancellationToken here, so a commit cannot be cancelled through this
        /// signature. status is optional.
        /// </summary>
        Task<OperationResult<bool>> CommitSalesTransaction(Sale salerealm, SyncEngine syncEngine, string status = "");
        Task<OperationResult<IEnumerable<Sale>>> GetSalesAsync(SyncEngine syncEngine, CancellationToken token);
        Task<OperationResult<Sale>> GetSalesAsyncId(long id, SyncEngine syncEngine, CancellationToken token);
        /// <summary>
        /// Paging and filtering are all optional: pageNo defaults to 0, filter to null, and
        /// isSaleasSO, loadmore, noInternet and isDueBill to false. A call that passes only
        /// attributes, customerId, isCustomerSearch, the engine and the token therefore gets all of
        /// those defaults.
        /// </summary>
        Task<OperationResult<IEnumerable<Sale>>> GetSalesAllAsync(string attributes, long customerId, bool isCustomerSearch, SyncEngine syncEngine, CancellationToken token, bool isSaleasSO = false, bool loadmore = false, long pageNo = 0, bool noInternet = false, string filter = null, bool isDueBill = false);
        Task<OperationResult<int>> GetSalesInActiveCount(SyncEngine syncEngine, CancellationToken token);
        Task<OperationResult<IEnumerable<Sale>>> GetSalesInActive(SyncEngine syncEngine, CancellationToken token);
        Task<OperationResult<Sale>> GetLastSaleInCart(CartSegment cartSegment, SyncEngine syncEngine, CancellationToken token);
        Task<OperationResult<Sale>> GetLastSaleAsync(SyncEngine syncEngine, CancellationToken token);
        Task<OperationResult<Sale>> GetLastDueInvoiceSaleAsync(SyncEngine syncEngine, CancellationToken token);
        /// <summary>
        /// isAutosync has no default and comes after the token, so every caller must state it.
        /// </summary>
        Task<OperationResult<bool>> SyncUnsyncedSales(SyncEngine syncEngine, CancellationToken token, bool isAutosync);
        Task<OperationResult<Sale>> GetSaleFromID(Sale sale, SyncEngine syncEngine, CancellationToken token, bool isOrderNo = false);
        Task<OperationResult<bool>> CancelSale(Sale sale, string reason, SyncEngine syncEngine, CancellationToken token);
        /// <summary>
        /// The age threshold comes from numberOfDays, which the caller supplies. The result is only
        /// a bool success value.
        /// </summary>
        Task<OperationResult<bool>> PurgeOldSales(SyncEngine syncEngine, int numberOfDays, CancellationToken cancellationToken);
        Task<OperationResult<bool>> GetPaidStatus(long voucherNo, CancellationToken token);
        Task<OperationResult<Sale>> GetCustomerUpsaleDetails(long customerId, SyncEngine syncEngine, bool isBillEdit, CancellationToken token, string billNo = "");
        Task<OperationResult<IEnumerable<Sale>>> GetSales(string attributes, SyncEngine syncEngine, CancellationToken token, bool isDueBill = false);
        Task<OperationResult<bool>> SaveBulkSalesAsync(List<Sale> sales, SyncEngine syncEngine, CancellationToken token);
        /// <summary>
        /// Takes a ConfirmInvoice rather than a Sale, together with a reason and an isOrder flag.
        /// None of these has a default.
        /// </summary>
        Task<OperationResult<bool>> ConfirmSale(ConfirmInvoice sale, string reason, bool isOrder, SyncEngine syncEngine, CancellationToken token);
    }
}
