/*
 * Saves ExceptionAnalytics records through the SyncEngine's SQLite connection and reads back the
 * ones not yet marked as synced. Both methods catch failures, log them and return them in
 * InternalException instead of throwing.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using SQLiteNetExtensions.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace Evvevo.POS.DataAccess.DBAccess.DataAccess
{
    public class ExceptionRepositry
    {
        public virtual async Task<OperationResult<bool>> SaveExceptionAsync(ExceptionAnalytics exception, SyncEngine syncEngine, CancellationToken token)
        {
            var operationResult = new OperationResult<bool>();
            try
            {
                // Locks the connection object, as DoctorRepositry does for saves, and then inserts
                // inside a transaction. With recursive set to true, child objects are written too,
                // and a record with an existing primary key replaces the stored one.
                lock (syncEngine.SQLiteConnection)
                {
                    syncEngine.SQLiteConnection.RunInTransaction(() =>
                    {
                        syncEngine.SQLiteConnection.InsertOrReplaceWithChildren(exception, true);
                    });
                    syncEngine.SQLiteConnection.Commit();
                }
                // Set only when the write completes without an exception.
                operationResult.Result = true;
                return operationResult;
            }
            catch (Exception ex)
            {
                var internalException = ExceptionHandler.Exception(ex, string.Empty);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }

        public virtual async Task<OperationResult<List<ExceptionAnalytics>>> GetUnsyncedExceptions(SyncEngine syncEngine, CancellationToken token)
        {
            var operationResult = new OperationResult<List<ExceptionAnalytics>>();
            try
            {
                // Selects records whose IsSyncComplted flag is false. When every record is synced,
                // the list is empty rather than null.
                operationResult.Result = syncEngine.SQLiteConnection.Table<ExceptionAnalytics>()?.Where(i => i.IsSyncComplted == false)?.ToList();
                return operationResult;
            }
            catch (Exception ex)
            {
                var internalException = ExceptionHandler.Exception(ex, string.Empty);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }
    }
}
