/*
 * Loads the sales transaction prefix definition for the configured location from the sync engine's
 * SQLite database, with its prefix fields narrowed and ordered. Errors are wrapped, logged and
 * returned in the OperationResult rather than thrown.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using SQLiteNetExtensions.Extensions;
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace Evvevo.POS.DataAccess.DBAccess.DataAccess
{
    public class TranPreFixRepository
    {
        public virtual async Task<OperationResult<TransactionPrefixes>> GetTranPreFix(SyncEngine syncEngine, CancellationToken token)
        {
            OperationResult<TransactionPrefixes> operationResult = new OperationResult<TransactionPrefixes>();
            try
            {
                // Takes the first Sales row whose LocationId is 0 or the configured CompanyId, in
                // load order, so when both exist the earlier row wins. No match gives a null
                // Result without an error.
                var list = syncEngine.SQLiteConnection.GetAllWithChildren<TransactionPrefixes>(null).
                    Where(i => i.Type == "Sales" && (i.LocationId == 0 || i.LocationId == AppSettings.WebReporter.CompanyId)).FirstOrDefault();
                if (list != null && list.ITransactionPrefixFields != null && list.ITransactionPrefixFields.Count > 0)
                {
                    // Keeps only fields with the header's own LocationId, sorted by Position. For
                    // example, under a location-0 header, location-0 fields at positions 3, 1, 2
                    // come back as 1, 2, 3, and fields for other locations are dropped.
                    list.ITransactionPrefixFields = list.ITransactionPrefixFields
                        .Where(i => i.LocationId == list.LocationId)
                        .OrderBy(j => j.Position)
                        .ToList();
                }
                operationResult.Result = list;
                return operationResult;
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.Data, ErrorCode.DB_TranscationPrefix, ExceptionType.ERROR);
                Log.Error(internalException, MethodInfo.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }
    }
}
