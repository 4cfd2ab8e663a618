/*
 * Looks up disease records in the local SQLite store, reached through a SyncEngine that is passed
 * in as a plain object. Each query runs only when that object really is a SyncEngine; otherwise
 * the result comes back with no data and no error. Failures are not thrown to the caller. They are
 * logged and attached to the result as an InternalException, so callers should check that property
 * before reading Result.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace Evvevo.POS.DataAccess.DBAccess.DataAccess.Insurance
{
    public class DiseaseRepository
    {
        #region Query
        /// <summary>
        /// Get Insurance Disease By Search Async
        /// </summary>
        /// <param name="name">The name</param>
        /// <param name="syncObj">The syncobj</param>
        /// <param name="token">The token</param>
        /// <returns>DiseaseMaster</returns>
        public virtual async Task<OperationResult<IEnumerable<DiseaseMaster>>> GetInsuranceClaimDiseaseBySearchAsync(string name, object syncObj, CancellationToken token)
        {
            SyncEngine syncEngine;
            OperationResult<IEnumerable<DiseaseMaster>> result = new OperationResult<IEnumerable<DiseaseMaster>>();
            try
            {
                // The type pattern also rejects null. Any object that is not a SyncEngine skips
                // the query and leaves Result unset.
                if (syncObj != null && syncObj is SyncEngine asyncEngine)
                {
                    syncEngine = asyncEngine;
                    // A name of exactly one space asks for the first 50 rows that have a disease
                    // name. Any other text matches names that contain it in either case, so "flu"
                    // matches "Influenza". The result is a lazy table query, so its rows are read
                    // when the caller enumerates Result, not inside this method.
                    result.Result = name == " " ? syncEngine.SQLiteConnection.Table<DiseaseMaster>().Where(p => p.DiseaseName != null).Take(50) : syncEngine.SQLiteConnection.Table<DiseaseMaster>().Where(p => p.DiseaseName.ToUpper().Contains(name.ToUpper()));
                }
                return result;
            }
            catch (Exception exception)
            {
                // The error is wrapped as a data-access read failure, logged with the current
                // method, and returned in the result instead of being rethrown.
                InternalException internalException = ExceptionHandler.Exception(exception, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.DataAccessProcess, ErrorCode.ProfileOperationReadFailed, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }
        }

        /// <summary>
        /// Get Insurance Disease By Id Async
        /// </summary>
        /// <param name="id">The id</param>
        /// <param name="syncObj">The syncobj</param>
        /// <param name="token">The token</param>
        /// <returns>DiseaseMaster</returns>
        public virtual async Task<OperationResult<DiseaseMaster>> GetInsuranceClaimDiseaseByIdAsync(long id, object syncObj, CancellationToken token)
        {
            SyncEngine syncEngine;
            OperationResult<DiseaseMaster> result = new OperationResult<DiseaseMaster>();
            try
            {
                if (syncObj != null && syncObj is SyncEngine asyncEngine)
                {
                    syncEngine = asyncEngine;
                    // Result is null when no row has a DiseasePk equal to id.
                    result.Result = syncEngine.SQLiteConnection.Table<DiseaseMaster>().FirstOrDefault(p => p.DiseasePk == id);
                }
                return result;
            }
            catch (Exception exception)
            {
                InternalException internalException = ExceptionHandler.Exception(exception, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.DataAccessProcess, ErrorCode.ProfileOperationReadFailed, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }
        }
        #endregion
    }
}
