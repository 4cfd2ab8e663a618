/*
 * Reads sales from the local SQLite store through the sync engine's connection and returns them
 * with their related child records. The two async methods wrap their result in an OperationResult
 * and do not throw: a failure is converted, logged and stored on the result, and the result stays
 * null when nothing matches. The lookup by invoice returns a bare Sale without child records.
 */
using System;
using System.Linq;
using Evvevo.POS.CoreHelper.DataBase.Models;
using System.Collections.Generic;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using SQLiteNetExtensions.Extensions;
using System.Threading.Tasks;
using System.Collections.Concurrent;
using SQLite;
using System.Reflection;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Common;
using System.Threading;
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
        /// Fetches all active sales with their child records, newest first.
        /// </summary>
        /// <param name="syncEngine">The synchronize engine.</param>
        /// <returns>List&lt;Sale&gt;.</returns>
        public virtual async Task<OperationResult<IEnumerable<Sale>>> GetSalesAsync(SyncEngine syncEngine, CancellationToken token)
        {
            var operationResult = new OperationResult<IEnumerable<Sale>>();
            try
            {
                // The Where filter runs in the database, but the sort runs in memory because it
                // comes after ToList.
                var sales = syncEngine.SQLiteConnection.Table<Sale>()?.Where(i => i.Status == "Active")?.ToList()?.OrderByDescending(i => i.SaleDate);
                // When no sale is active, Result is left null rather than an empty list.
                if (sales != null && sales.Count() > 0)
                {
                    var salesWithChildren = new List<Sale>();
                    foreach (var sale in sales)
                    {
                        // Each row is fetched again by its ClientUID so its related records are
                        // filled in; false loads only one level of children.
                        salesWithChildren.Add(syncEngine.SQLiteConnection.GetWithChildren<Sale>(sale.ClientUID, false));
                    }
                    // The order of sales is kept, so the list stays newest first.
                    operationResult.Result = salesWithChildren;
                }
            }
            catch (System.Exception exception)
            {
                // The exception is not rethrown, so callers must check InternalException to tell a
                // failure apart from an empty result.
                InternalException internalExeption = ExceptionHandler.Exception(exception);
                Log.Error(internalExeption, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalExeption;
            }
            return operationResult;
        }

        /// <summary>
        /// Fetches the sales details for the given invoice.
        /// </summary>
        /// <param name="syncEngine">The synchronize engine.</param>
        /// <param name="id">The invoice identifier.</param>
        /// <param name="token">The cancellation token.</param>
        /// <returns>Sale.</returns>
        public virtual async Task<OperationResult<Sale>> GetSalesAsyncId(long id, SyncEngine syncEngine, CancellationToken token)
        {
            var operationResult = new OperationResult<Sale>();
            try
            {
                // Unlike the listing above, this filter does not check Status, so inactive sales
                // with this invoice number also match.
                var sales = syncEngine.SQLiteConnection.Table<Sale>()?.Where(i => i.InvoiceNo == id )?.ToList()?.OrderByDescending(i => i.SaleDate);
                if (sales != null && sales.Count() > 0)
                {
                    var salesWithChildren = new List<Sale>();
                    foreach (var sale in sales)
                    {
                        salesWithChildren.Add(syncEngine.SQLiteConnection.GetWithChildren<Sale>(sale.ClientUID, false));
                    }
                    // Every match is loaded, but only the newest is kept; for example, with two
                    // sales on invoice 12 dated Monday and Tuesday, Tuesday's sale is returned.
                    operationResult.Result = salesWithChildren.FirstOrDefault();
                }
            }
            catch (Exception exception)
            {
                InternalException internalExeption = ExceptionHandler.Exception(exception);
                Log.Error(internalExeption, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalExeption;
            }
            return operationResult;
        }

        /// <summary>
        /// Gets the sale by invoice number.
        /// </summary>
        /// <param name="syncEngine">The sync engine.</param>
        /// <param name="invoice">The invoice.</param>
        /// <returns>Sale.</returns>
        public Sale GetSaleByInvioce(SyncEngine syncEngine, long invoice)
        {
            // Only active sales match, and no child records are loaded; returns null when none
            // matches, and exceptions reach the caller because nothing here catches them.
            return syncEngine.SQLiteConnection.Table<Sale>()?.FirstOrDefault(i => i.InvoiceNo == invoice && i.Status == "Active");
        }
        #endregion
    }
}
