/*
 * Fetches the outlets whose Type equals a given string from the sync engine's SQLite connection
 * and returns them as a materialized list inside an OperationResult. Any failure is wrapped with
 * the outlet data-access error code, logged, and returned instead of thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Platform.SyncEngine.Helpers;

namespace Evvevo.POS.DataAccess.DBAccess.DataAccess
{
    /// <summary>
    /// Read-only access to outlets.
    /// </summary>
    public class OutletRepositry {
        /// <summary>
        /// The method runs synchronously despite being async. The token is never consulted, so a
        /// long query cannot be cancelled.
        /// </summary>
        public virtual async System.Threading.Tasks.Task<Evvevo.POS.Core.Common.OperationResult<System.Collections.Generic.IEnumerable<Evvevo.POS.CoreHelper.DataBase.Models.Outlet>>> GetOutletByTypeAsync(string outletType, Evvevo.POS.Platform.SyncEngine.Helpers.SyncEngine syncEngine, System.Threading.CancellationToken token) {
            OperationResult<IEnumerable<Outlet>> result = new OperationResult<IEnumerable<Outlet>>();
            try
            {
                // The type must match exactly as stored; no rows gives an empty list, not null.
                // Errors are logged and returned in InternalException.
                result.Result = syncEngine.SQLiteConnection.Table<Outlet>().Where(p => p.Type == outletType).ToList();
                // Because ToList has already run, the query executes inside the try. Database
                // errors are therefore caught here rather than surfacing later when the caller
                // enumerates.
                return result;
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, "", "", "", InternalExceptionType.DataAccessProcess, ErrorCode.DB_OutletDataAccessingError, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                // On failure, Result is never set, so callers should test InternalException first.
                result.InternalException = internalException;
                return result;
            }
        }
    }
}
