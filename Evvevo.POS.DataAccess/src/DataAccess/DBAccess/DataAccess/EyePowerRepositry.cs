/*
 * Reads every EyePower row through the sync engine's SQLite connection and returns it as a list
 * inside an OperationResult. Failures are wrapped with the eye-power data-access error code,
 * logged, and handed back in InternalException rather than thrown.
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
    /// Read-only access to eye-power values.
    /// </summary>
    public class EyePowerRepositry {
        /// <summary>
        /// Nothing here is awaited, so the table read finishes synchronously before the task is
        /// returned. A null syncEngine is reported through the catch rather than thrown.
        /// </summary>
        public virtual async System.Threading.Tasks.Task<Evvevo.POS.Core.Common.OperationResult<System.Collections.Generic.List<Evvevo.POS.CoreHelper.DataBase.Models.EyePower>>> GetEyePowerList(Evvevo.POS.Platform.SyncEngine.Helpers.SyncEngine syncEngine, System.Threading.CancellationToken token) {
            OperationResult<List<EyePower>> operationResult = new OperationResult<List<EyePower>>();
            try
            {
                // Returns every row unfiltered and unordered; the token is not checked, and errors
                // are logged and returned in InternalException.
                operationResult.Result = syncEngine.SQLiteConnection.Table<EyePower>()?.ToList();
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, "", "", "", InternalExceptionType.DataAccessProcess, ErrorCode.DB_EyePowerDataAccessingError, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                // When the read throws, Result is left unset, so InternalException is the field to
                // check first.
                return operationResult;
            }
            return operationResult;
        }
    }
}
