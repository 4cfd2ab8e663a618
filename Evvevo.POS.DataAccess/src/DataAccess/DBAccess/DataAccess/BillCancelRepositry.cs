/*
 * Reads the list of active reasons from the local SQLite store. On any exception it wraps the
 * error with an error code, logs it and returns it in the result instead of throwing.
 */
namespace Evvevo.POS.DataAccess.DBAccess.DataAccess
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Reflection;
    using Evvevo.POS.Core.Common;
    using Evvevo.POS.Core.Exceptions;
    using Evvevo.POS.CoreHelper;
    using Evvevo.POS.CoreHelper.DataBase.Models; 
    using Evvevo.POS.Platform.SyncEngine;
    using Evvevo.POS.Platform.SyncEngine.Client;
    using Evvevo.POS.Platform.SyncEngine.Helpers;
    using System.Net.Http;
    using Newtonsoft.Json;
    using System.Collections.Generic;
    using System.Linq;

    public class BillCancelRepositry
    {
        public virtual async Task<OperationResult<IEnumerable<ReasonMaster>>> GetReasonMasterAsync(SyncEngine syncEngine, CancellationToken token)
        {
            OperationResult<IEnumerable<ReasonMaster>> result = new OperationResult<IEnumerable<ReasonMaster>>();
            try
            {
                // Status is upper-cased before the comparison, so "Active", "active" and "ACTIVE"
                // all match; rows with any other status are left out.
                result.Result = syncEngine.SQLiteConnection.Table<ReasonMaster>()?.Where(i => i.Status.ToUpper() == "ACTIVE")?.ToList();
                return result;
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, "", "", "", "", InternalExceptionType.Data, ErrorCode.DBAccessException110);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }
        }

    }
}
