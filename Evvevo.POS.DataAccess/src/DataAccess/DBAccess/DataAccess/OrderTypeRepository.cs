/*
 * Looks up order types in the local SQLite store through the sync engine's connection. Two methods
 * fetch one row by either its Id or its AutoId, with no status or deletion check. The third lists
 * the active, non-deleted order types that apply to the configured location, loading their
 * children. Each method reports failures by logging an InternalException with the order-type error
 * code and returning it inside the OperationResult rather than throwing.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using SQLiteNetExtensions.Extensions;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace Evvevo.POS.DataAccess.DBAccess.DataAccess
{
    public class OrderTypeRepository {
        public virtual async System.Threading.Tasks.Task<Evvevo.POS.Core.Common.OperationResult<Evvevo.POS.CoreHelper.DataBase.Models.OrderType>> GetOrderTypeById(Evvevo.POS.Platform.SyncEngine.Helpers.SyncEngine syncEngine, long holdOrderId) {
            OperationResult<OrderType> result = new OperationResult<OrderType>();
            try
            {
                // FirstOrDefault on the table query yields null when no row has this Id. That null
                // is returned as a successful result with no InternalException.
                result.Result = syncEngine.SQLiteConnection.Table<OrderType>().FirstOrDefault(i => i.Id == holdOrderId);
                return result;
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, "", "", "", InternalExceptionType.DataAccessProcess, ErrorCode.DB_OrderTypeRepoError, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }
        }
        public virtual async System.Threading.Tasks.Task<Evvevo.POS.Core.Common.OperationResult<Evvevo.POS.CoreHelper.DataBase.Models.OrderType>> GetOrderTypeByAutoId(Evvevo.POS.Platform.SyncEngine.Helpers.SyncEngine syncEngine, long holdOrderAutoId) {
            OperationResult<OrderType> result = new OperationResult<OrderType>();
            try
            {
                // Matches the AutoId column instead of Id. A missing key again gives a null Result
                // without an error.
                result.Result = syncEngine.SQLiteConnection.Table<OrderType>().FirstOrDefault(i => i.AutoId == holdOrderAutoId);
                return result;
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, "", "", "", InternalExceptionType.DataAccessProcess, ErrorCode.DB_OrderTypeRepoError, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }
        }
        public virtual async System.Threading.Tasks.Task<Evvevo.POS.Core.Common.OperationResult<System.Collections.Generic.List<Evvevo.POS.CoreHelper.DataBase.Models.OrderType>>> GetOrderTypes(Evvevo.POS.Platform.SyncEngine.Helpers.SyncEngine syncEngine, System.Threading.CancellationToken cancellationToken) {
            OperationResult<List<OrderType>> operationResult = new OperationResult<List<OrderType>>();
            try
            {
                // The configured location id is parsed with the invariant culture. A value that is
                // not a valid integer throws and is reported through the catch block with Result
                // unset.
                long locationId = Convert.ToInt64(AppSettings.WebReporter.LocationId, CultureInfo.InvariantCulture);
                // Rows with LocationId 0 apply to every location. For example, with location 5,
                // types at 5 and at 0 are returned and a type at 7 is not. Status must equal the
                // exact string "Active", and rows flagged IsDeleted are excluded.
                operationResult.Result = syncEngine.SQLiteConnection.GetAllWithChildren<OrderType>(i => (i.LocationId == locationId || i.LocationId == 0L) && i.Status == "Active" && !i.IsDeleted, false);
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, "", "", "", InternalExceptionType.DataAccessProcess, ErrorCode.DB_OrderTypeRepoError, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
            }
            return operationResult;
        }
    }
}
