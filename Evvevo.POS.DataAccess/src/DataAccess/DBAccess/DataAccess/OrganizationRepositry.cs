/*
 * Reads company-wide values from the Organization table, always taking the first row SQLite
 * returns with no ordering. If there are several rows, which one is used depends on stored row
 * order. When the table is empty, the vertical id falls back to 0 and the whole row falls back to
 * a new Organization, while the tax type falls back to null. Each method catches any exception,
 * wraps it with the organization error code, logs it, and returns it in InternalException.
 */
using System;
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
    /// Reads company-level settings from the first Organization row.
    /// </summary>
    public class OrganizationRepositry {
        /// <summary>
        /// The method is declared async without awaiting, so the lookup completes before the task
        /// is returned. The token is accepted but never checked.
        /// </summary>
        public virtual async System.Threading.Tasks.Task<Evvevo.POS.Core.Common.OperationResult<int>> GetVerticalIdAsync(Evvevo.POS.Platform.SyncEngine.Helpers.SyncEngine syncEngine, System.Threading.CancellationToken token) {
            OperationResult<int> result = new OperationResult<int>();
            try
            {
                // With no organization row, the vertical id is 0 rather than an error.
                result.Result = syncEngine.SQLiteConnection.Table<Organization>()?.FirstOrDefault()?.VerticalId ?? 0;
                // A stored VerticalId of 0 and a missing row give the same Result, so callers
                // cannot tell them apart.
                return result;
            }
            catch (Exception ex)
            {
                // All three methods share DB_OrganizationRepoError, so the error code alone does
                // not show which lookup failed.
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, "", "", "", InternalExceptionType.DataAccessProcess, ErrorCode.DB_OrganizationRepoError, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }
        }
        /// <summary>
        /// Unlike GetTaxTypeAsync, this method never yields a null Result for a missing row.
        /// Callers can read fields directly, but they cannot tell an empty table from a row of
        /// defaults.
        /// </summary>
        public virtual async System.Threading.Tasks.Task<Evvevo.POS.Core.Common.OperationResult<Evvevo.POS.CoreHelper.DataBase.Models.Organization>> GetOrganizationAsync(Evvevo.POS.Platform.SyncEngine.Helpers.SyncEngine syncEngine, System.Threading.CancellationToken token) {
            OperationResult<Organization> result = new OperationResult<Organization>();
            try
            {
                // With no organization row, an empty Organization is returned, so callers get no
                // null but its fields hold default values.
                result.Result = syncEngine.SQLiteConnection.Table<Organization>()?.FirstOrDefault() ?? new Organization();
                return result;
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, "", "", "", InternalExceptionType.DataAccessProcess, ErrorCode.DB_OrganizationRepoError, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }
        }
        /// <summary>
        /// Unlike the two lookups above, syncEngine is typed as object here. An empty table or a
        /// null stored TaxType both give a null Result with no error set.
        /// </summary>
        public virtual async System.Threading.Tasks.Task<Evvevo.POS.Core.Common.OperationResult<string>> GetTaxTypeAsync(object syncEngine, System.Threading.CancellationToken token) {
            OperationResult<string> result = new OperationResult<string>();
            try
            {
                // syncEngine is cast with as, so an object that is not a SyncEngine becomes null
                // and the call ends in the catch as a logged error.
                result.Result = (syncEngine as SyncEngine).SQLiteConnection.Table<Organization>()?.FirstOrDefault()?.TaxType;
                // Result is not assigned when the cast or the query throws, so InternalException
                // must be checked before reading it.
                return result;
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, "", "", "", InternalExceptionType.DataAccessProcess, ErrorCode.DB_OrganizationRepoError, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }
        }
    }
}
