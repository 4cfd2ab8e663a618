/*
 * Stores and reads serial-number detail records through the SyncEngine's SQLite connection. The
 * two commit methods lock the connection object, write inside RunInTransaction, and insert or
 * replace each record together with its child rows recursively; they report true only when no
 * exception occurs. The readers select by item id, by AId, or by a serial text matched against
 * five serial columns, with availability chosen by cart type. Errors become an InternalException
 * with a serial-number error code, are logged, and are returned on the result, leaving Result
 * false for the commit methods.
 */
using SQLiteNetExtensions.Extensions;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Core.Domain.Models;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Reflection;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using Evvevo.POS.Core.Helpers;

namespace Evvevo.POS.DataAccess.DBAccess.DataAccess
{
    public class SerialItemRepositry
    {
        public virtual async Task<OperationResult<bool>> CommitSerialNumberDataAsync(SerialNumberDetail serialNumber, SyncEngine syncEngine, CancellationToken token)
        {
            var result = new OperationResult<bool>();
            try
            {
                // Locking the connection object serializes this write with any other code that
                // locks the same object.
                lock (syncEngine.SQLiteConnection)
                {
                    // If the insert throws, RunInTransaction rolls the transaction back and
                    // rethrows, so control reaches the catch block and true is never set.
                    syncEngine.SQLiteConnection.RunInTransaction(() =>
                    {
                        syncEngine.SQLiteConnection.InsertOrReplaceWithChildren(serialNumber, recursive: true);
                    });

                    syncEngine.SQLiteConnection.Commit();
                }
                result.Result = true;
                return result;
            }
            catch (System.Exception ex)
            {
                var internalException = ExceptionHandler.Exception(ex, string.Empty, "", "", "", InternalExceptionType.Data, ErrorCode.SerialNumberError, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }
        }

        /// <summary>
        /// All records in the list are written in one transaction, so a failure on any record rolls
        /// back the whole batch.
        /// </summary>
        public virtual async Task<OperationResult<bool>> CommitSerialNumberDataListAsync(List<SerialNumberDetail> serialNumber, SyncEngine syncEngine, CancellationToken token)
        {
            var result = new OperationResult<bool>();
            try
            {
                lock (syncEngine.SQLiteConnection)
                {
                    syncEngine.SQLiteConnection.RunInTransaction(() =>
                    {
                        syncEngine.SQLiteConnection.InsertOrReplaceAllWithChildren(serialNumber, recursive: true);
                    });

                    syncEngine.SQLiteConnection.Commit();
                }
                result.Result = true;
                return result;
            }
            catch (System.Exception ex)
            {
                var internalException = ExceptionHandler.Exception(ex, string.Empty, "", "", "", InternalExceptionType.Data, ErrorCode.SerialNumberError, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }
        }

        /// <summary>
        /// The id is matched against ItemId, so every serial record of that item is returned
        /// regardless of availability or use. Result is an empty list when the item has none.
        /// </summary>
        public virtual async Task<OperationResult<List<SerialNumberDetail>>> GetSerialNumberAllDataAsync(long id, SyncEngine syncEngine, CancellationToken token)
        {
            var result = new OperationResult<List<SerialNumberDetail>>();
            try
            {
                result.Result = syncEngine.SQLiteConnection.Table<SerialNumberDetail>().Where(i => i.ItemId == id).ToList();
            }
            catch (System.Exception ex)
            {
                var internalException = ExceptionHandler.Exception(ex, string.Empty, "", "", "", InternalExceptionType.Data, ErrorCode.ItemSerialNumberError, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
            }
            return result;
        }

        /// <summary>
        /// Matches on AId and returns the first hit, or a null Result when no record has that AId.
        /// </summary>
        public virtual async Task<OperationResult<SerialNumberDetail>> GetSerialNumberDataAsync(long serialAid, SyncEngine syncEngine, CancellationToken token)
        {
            var operationResult = new OperationResult<SerialNumberDetail>();
            try
            {
                var serial = syncEngine.SQLiteConnection.Table<SerialNumberDetail>().FirstOrDefault(s => s.AId == serialAid);
                operationResult.Result = serial;
                return operationResult;
            }
            catch (System.Exception ex)
            {
                var internalException = ExceptionHandler.Exception(ex, string.Empty, "", "", "", InternalExceptionType.Data, ErrorCode.SerialNumberError, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }

        /// <summary>
        /// Finds serial records whose text matches serialAid in any of the five serial columns and
        /// which are unused and in the state the cart needs.
        /// </summary>
        public virtual async Task<OperationResult<List<SerialNumberDetail>>> GetSerialNumberUsingSerialNo(string serialAid, CartType cartType, SyncEngine syncEngine, CancellationToken token)
        {
            var operationResult = new OperationResult<List<SerialNumberDetail>>();
            try
            {
                // Example: a SalesReturn cart needs isAvailable 0, which means records already
                // sold; every other cart type needs 1. A NULL isAvailable counts as 1 through
                // ifnull.
                var available = cartType == CartType.SalesReturn ? 0 : 1;
                // A null search becomes an empty string. LIKE without wildcards compares the whole
                // value, ignoring ASCII case, so callers must add % themselves to get a partial
                // match.
                var serialPattern = serialAid ?? string.Empty;
                // Only the integer from the ternary is formatted into the SQL; the serial text is
                // bound through the five ? parameters, one per column. Rows with NULL in used are
                // also excluded, because used <> 1 evaluates to NULL for them.
                string query = string.Format("SELECT * FROM SerialNumberDetail WHERE (serialNo1 like ? OR serialNo2 like ? OR serialNo3 like ? OR serialNo4 like ? OR serialNo5 like ?) AND ifnull(isAvailable,1) = {0}  AND used <> 1", available);
                var serial = syncEngine.SQLiteConnection.Query<SerialNumberDetail>(query, serialPattern, serialPattern, serialPattern, serialPattern, serialPattern);
                operationResult.Result = serial;
                
            }
            catch (System.Exception ex)
            {
                var internalException = ExceptionHandler.Exception(ex, string.Empty, "", "", "", InternalExceptionType.Data, ErrorCode.SerialNumberError, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
            }
            return operationResult;
        }
    }
}
