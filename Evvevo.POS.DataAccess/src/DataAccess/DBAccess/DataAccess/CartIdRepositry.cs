/*
 * Stores and reads CartId rows through the sync engine's SQLite connection. Each method returns an
 * OperationResult: on success Result is set, and on any exception the error is logged and attached
 * as InternalException while Result keeps its default (null or false). The save and delete calls
 * lock on the connection object, so writers that use the same lock run one at a time. The
 * cancellation tokens are accepted but never consulted.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace Evvevo.POS.DataAccess.DBAccess.DataAccess
{
    /// <summary>
    /// Keeps the ids of carts whose live stock is reserved, so a later sync can release them.
    /// </summary>
    public class CartIdRepositry
    {
        public virtual async Task<OperationResult<IEnumerable<CartId>>> GetCartIdsAsync(SyncEngine syncEngine, CancellationToken token)
        {
            var operationResult = new OperationResult<IEnumerable<CartId>>();
            try
            {
                // ToList reads every stored cart id into memory at once; an empty table gives an
                // empty list, not null.
                operationResult.Result = syncEngine.SQLiteConnection.Table<CartId>()?.ToList();
            }
            catch (Exception ex)
            {
                var internalException = ExceptionHandler.Exception(ex, string.Empty);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
            }
            return operationResult;
        }

        public virtual async Task<OperationResult<bool>> SaveCurrentCartID(CartId cartId, SyncEngine syncEngine, CancellationToken token)
        {
            var operationResult = new OperationResult<bool>();
            try
            {
                // The connection object itself is the lock, the same object that the matrix
                // rebuild locks before writing.
                lock (syncEngine.SQLiteConnection)
                {
                    // InsertOrReplace goes by the primary key, so saving a cart id that is already
                    // stored overwrites that row instead of failing.
                    syncEngine.SQLiteConnection.InsertOrReplace(cartId);
                }
                operationResult.Result = true;
            }
            catch (Exception ex)
            {
                var internalException = ExceptionHandler.Exception(ex, string.Empty);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
            }
            return operationResult;
        }

        public virtual async Task<OperationResult<bool>> DeleteCurrentCartID(string id, SyncEngine syncEngine, CancellationToken token)
        {
            var operationResult = new OperationResult<bool>();
            try
            {
                lock (syncEngine.SQLiteConnection)
                {
                    // Delete by primary key removes nothing when no row has this id, and the
                    // method still reports true.
                    syncEngine.SQLiteConnection.Delete<CartId>(id);
                }
                operationResult.Result = true;
            }
            catch (Exception ex)
            {
                var internalException = ExceptionHandler.Exception(ex, string.Empty);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
            }
            return operationResult;
        }
    }
}
