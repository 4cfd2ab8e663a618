using System;
using System.Linq;
using Evvevo.POS.CoreHelper.DataBase.Models;
using System.Collections.Generic;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using SQLiteNetExtensions.Extensions;
using System.Threading.Tasks;
using Evvevo.POS.CoreHelper.CommonUtility;
using System.Collections.Concurrent;
using SQLite;
using System.Reflection;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Common;
using System.Threading;
using Evvevo.POS.CoreHelper.Diagnostics;
using Evvevo.POS.DataAccess.BusinessAccess.Vertical;

namespace Evvevo.POS.DataAccess.DBAccess.DataAccess
{
    /// <summary>
    /// Class SaleRepositry.
    /// Implements the <see cref="Evvevo.POS.DataAccess.BusinessAccess.Vertical.ISaleRepository" />
    /// </summary>
    /// <seealso cref="Evvevo.POS.DataAccess.BusinessAccess.Vertical.ISaleRepository" />
    public partial class SaleRepositry: ISaleRepository
    {
        #region Renfac Code

        /// <summary>
        /// Fetches the sales details.
        /// </summary>
        /// <param name="syncEngine">The synchronize engine.</param>
        /// <param name="attributes">The attributes; used to concatenate with the SELECT-Queries.</param>
        /// <param name="loadmore">by default:false, used if scrolling past 20 records.</param>
        /// <param name="pageNo">by default:0, the page number to be displayed.</param>
        /// <param name="filter">used within DUETODAY Sale/bill.</param>
        /// <param name="noInternet">Used to check is there is no internet connection.</param>
        /// <param name="token">The token; used to return output within a background worker. Usually returned when AutoResetEvent is unable to set.</param>
        /// <param name="isCustomerSearch">by default:false, to load the sales-list of some customer.</param>
        /// <param name="customerId">by default:0, if isCustomerSearch==true then we got customerId.</param>
        /// <param name="isSaleasSO">if condition is satisfied then get sales with salestype as SO else get suspended sales.</param>
        /// <param name="isDueBill">by default:false, if user tries for Due-Payments.</param>
        /// <returns>List&lt;Sale&gt;.</returns>
        public async Task<OperationResult<IEnumerable<Sale>>> FetchSales(SyncEngine syncEngine, string attributes, bool loadmore,long pageNo, bool noInternet, string filter, 
            CancellationToken token, bool isCustomerSearch = false, long customerId = 0, bool isSaleasSO = false, bool isDueBill = false)
        {   
            // The paging, filter, customer and due-bill parameters are not read here; every call
            // returns the same active list.
            var operationResult = new OperationResult<IEnumerable<Sale>>();
            try
            {
                await syncEngine.SQLiteConnection.TableChanged(typeof(Sale), token, () => {
                                                                                           // Runs each time the Sale table changes; filters on
                                                                                           // the Active status name, sorts newest first and
                                                                                           // keeps only the top-level rows, with no child
                                                                                           // records loaded.
                                                                                           var sales1 = syncEngine.SQLiteConnection.Table<Sale>()?.Where(i => i.Status == EnumSaleStatus.Active.ToString())?.ToList()?.OrderByDescending(i => i.SaleDate);
                                                                                           if (sales1 != null && sales1.Count() > 0)
                                                                                           {
                                                                                               // Result stays null when no active sale exists, so
                                                                                               // callers must treat null as an empty list rather
                                                                                               // than expect an empty sequence.
                                                                                               operationResult.Result = sales1;
                                                                                           }
                });

            }
            catch (System.Exception sys)
            {
                // Failures are not rethrown; the converted exception is logged and carried on the
                // result, so callers check InternalException as well as Result.
                InternalException internalExeption = ExceptionHandler.Exception(sys);
                Log.Error(internalExeption, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalExeption;
            }
            return operationResult;
        }

        /// <summary>
        /// Fetches all active sales with their child records, newest first.
        /// </summary>
        /// <param name="syncEngine">The synchronize engine.</param>
        /// <returns>List&lt;Sale&gt;.</returns>
        private static async Task<OperationResult<IEnumerable<Sale>>> FetchActiveSales(SyncEngine syncEngine)
        {
            var operationResult = new OperationResult<IEnumerable<Sale>>();
            try
            {
                // Sorting happens in memory after ToList, so the whole active set is read before
                // ordering by SaleDate.
                var sales1 = syncEngine.SQLiteConnection.Table<Sale>()?.Where(i => i.Status == "Active")?.ToList()?.OrderByDescending(i => i.SaleDate);
                if (sales1 != null && sales1.Count() > 0)
                {
                    var salesWithChildren = new List<Sale>();
                    foreach (var sale in sales1)
                    {
                        // One extra lookup per sale by ClientUID; the false argument keeps the
                        // load non-recursive, so only direct children are filled. Ten active sales
                        // cost eleven queries.
                        salesWithChildren.Add(syncEngine.SQLiteConnection.GetWithChildren<Sale>(sale.ClientUID, false));
                    }
                    // The order of sales1 is kept, so the list stays newest first.
                    operationResult.Result = salesWithChildren;
                }
            }
            catch (System.Exception sys)
            {
                InternalException internalExeption = ExceptionHandler.Exception(sys);
                Log.Error(internalExeption, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalExeption;
            }
            return operationResult;
        }

        /// <summary>
        /// Gets the sales differed detail.
        /// </summary>
        /// <param name="syncEngine">The sync engine.</param>
        /// <param name="PageSize">Size of the page.</param>
        /// <param name="pageNumber">The page number.</param>
        /// <returns>IEnumerable&lt;Sale&gt;.</returns>
        public IEnumerable<Sale> GetSalesDifferedDetail(SyncEngine syncEngine, int PageSize, int pageNumber)
        {
            List<Sale> listSales = new List<Sale>()
            {
                new Sale()
                {
                    InvoiceNo = 2,
                    InvoiceId = 2,
                    Customers = new List<SaleCustomer>(),
                    SaleDate = "13-08-2022 12:00",
                    InvoiceAmount=500,
                    OrigInvoiceNo=2,
                    ROrInvoiceNo=2,
                    BillType="T",
                    TransactionMode="Cash",
                    TaxType="T",
                    Reason="Testing",
                    CreatedFrom="offline",
                    SessionId=1,
                    MachineCode="S1T6"
                },

            };
            // Pages are numbered from 1: with PageSize 20, page 1 skips 0 and page 3 skips 40.
            // Page 0 gives a negative skip, which Skip treats as zero.
            return listSales.Skip((pageNumber - 1) * PageSize).Take(PageSize);
        }

        /// <summary>
        /// Fetches the sales details for the given invoice.
        /// </summary>
        /// <param name="syncEngine">The synchronize engine.</param>
        /// <param name="id">The invoice identifier.</param>
        /// <param name="token">The cancellation token.</param>
        /// <returns>Sale.</returns>
        public async Task<OperationResult<Sale>> FetchSales(SyncEngine syncEngine, long id, CancellationToken token)
        {
            var operationResult = new OperationResult<Sale>();
            try
            {
                // Several rows can share an invoice number; sorting newest first lets
                // FirstOrDefault below pick the most recent, whatever its status.
                var sales1 = syncEngine.SQLiteConnection.Table<Sale>()?.Where(i => i.InvoiceNo == id )?.ToList()?.OrderByDescending(i => i.SaleDate);
                if (sales1 != null && sales1.Count() > 0)
                {
                    var salesWithChildren = new List<Sale>();
                    foreach (var sale in sales1)
                    {
                        salesWithChildren.Add(syncEngine.SQLiteConnection.GetWithChildren<Sale>(sale.ClientUID, false));
                    }
                    // Only the newest match is returned; its children are loaded with the rest,
                    // though only this one is used.
                    operationResult.Result = salesWithChildren.FirstOrDefault();
                }
            }
            catch (Exception sys)
            {
                InternalException internalExeption = ExceptionHandler.Exception(sys);
                Log.Error(internalExeption, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalExeption;
            }
            return operationResult;
        }

        /// <summary>
        /// Method to validate invoiceNo with the nonCancelled sales.
        /// </summary>
        /// <param name="syncEngine">sync engine intance</param>
        /// <param name="invoice">invoce No</param>
        /// <returns>bool value</returns>
        public bool IsNonCancelledInvoice(SyncEngine syncEngine, long invoice)
        {
            SaleContainer container = null;
            try
            {
                // Blocks on the async query through Result; a failure surfaces as an exception
                // caught below, and the method then returns false.
                container = syncEngine.SqliteConnection.QueryAsync<SaleContainer>(SqlQueries.GetSaleIncludingSaletypesByInvoiceNo, invoice)?.Result?.FirstOrDefault();
            }
            catch (System.Exception ex)
            {
                InternalExceptionLog.PostLogException(ex, MethodBase.GetCurrentMethod());
            }
            // A sale counts as non-cancelled only when the query returned a row whose
            // TransactionMode is set; a missing row, a null mode or a failed query all give false.
            if (container != null && container.TransactionMode != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Gets the sale by invoice number.
        /// </summary>
        /// <param name="syncEngine">The sync engine.</param>
        /// <param name="invoice">The invoice.</param>
        /// <returns>Sale.</returns>
        public Sale GetSaleByInvioce(SyncEngine syncEngine, long invoice)
        {
            // Unlike the invoice lookup above, this one only matches Active sales and returns the
            // first stored row, not the newest. It has no exception handling, so store errors
            // reach the caller.
            return syncEngine.SQLiteConnection.Table<Sale>()?.FirstOrDefault(i => i.InvoiceNo == invoice && i.Status == "Active");
        }
        #endregion
    }
}
