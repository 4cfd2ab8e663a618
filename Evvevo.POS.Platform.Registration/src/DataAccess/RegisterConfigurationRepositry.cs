/*
 * Reads and writes RegisterConfiguration rows in the SyncEngine's SQLite connection: a lookup by
 * tag id, an insert-or-replace, and a fetch of all rows as IRegisterConfiguration. None of the
 * methods awaits anything, so each one runs to completion before its task is returned. Failures
 * are logged with a separate error code in each method and returned in the OperationResult, never
 * thrown.
 */
using SQLiteNetExtensions.Extensions;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Reflection;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Domain.Interfaces;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using System.Collections.Generic;

namespace Evvevo.POS.Platform.Registration.DataAccess
{
    public class RegisterConfigurationRepositry
    {
        public virtual async Task<OperationResult<RegisterConfiguration>> ReadRegisterConfigurationByTagIdAsync(string tagId, SyncEngine.Helpers.SyncEngine syncEngine, CancellationToken token)
        {
            OperationResult<RegisterConfiguration> operationResult = new OperationResult<RegisterConfiguration>();
            try
            {
                // An empty table skips the lookup and leaves Result null. The count runs as a
                // separate query from the lookup below.
                if (syncEngine.SQLiteConnection.Table<RegisterConfiguration>()?.Count() > 0)
                {
                    // Tags are matched case-insensitively by upper-casing both sides, so 'reg1'
                    // finds a row tagged 'REG1'. With no match, Result is null.
                    var result = syncEngine.SQLiteConnection.Table<RegisterConfiguration>()?.FirstOrDefault(p => p.TagId.ToUpper() == tagId.ToUpper());
                    operationResult.Result = result;
                }
                return operationResult;
            }
            catch (Exception ex)
            {
                InternalException internalexception = ExceptionHandler.Exception(ex, string.Empty, string.Empty, string.Empty,
                       string.Empty, InternalExceptionType.Common, ErrorCode.InserationDBError79, exceptionType: ExceptionType.ERROR);
                Log.Error(internalexception, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalexception;
                return operationResult;
            }
        }

        public virtual async Task<OperationResult<bool>> WriteRegisterConfigurationAsync(RegisterConfiguration registerConfiguration, SyncEngine.Helpers.SyncEngine syncEngine, CancellationToken token)
        {
            OperationResult<bool> operationResult = new OperationResult<bool>();
            try
            {
                // The lock on the connection object serializes this write with other code that
                // locks the same instance, such as CommitLoginDetails.
                lock (syncEngine.SQLiteConnection)
                {
                    syncEngine.SQLiteConnection.RunInTransaction(() =>
                    {
                        syncEngine.SQLiteConnection.InsertOrReplaceWithChildren(registerConfiguration, recursive: true);
                        // Set inside the transaction right after the insert, so an insert that
                        // throws leaves Result false and the catch records the error.
                        operationResult.Result = true;
                    });
                    syncEngine.SQLiteConnection.Commit();
                }
                return operationResult;
            }
            catch (Exception ex)
            {
                InternalException internalexception = ExceptionHandler.Exception(ex, string.Empty, string.Empty, string.Empty,
                    string.Empty, InternalExceptionType.Common, ErrorCode.InserationDBError97, exceptionType: ExceptionType.ERROR);
                Log.Error(internalexception, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalexception;
                return operationResult;
            }
        }

        public virtual async Task<OperationResult<List<IRegisterConfiguration>>> FetchRegisterConfigurations(SyncEngine.Helpers.SyncEngine syncEngine, CancellationToken token)
        {
            OperationResult<List<IRegisterConfiguration>> operationResult = new OperationResult<List<IRegisterConfiguration>>();

            try
            {
                // The list is created before the query, so a failing query still returns an empty,
                // non-null list alongside the InternalException.
                operationResult.Result = new List<IRegisterConfiguration>();

                // Loads every row without recursing into children, and adds each
                // RegisterConfiguration as its IRegisterConfiguration interface.
                operationResult.Result.AddRange(syncEngine.SQLiteConnection.GetAllWithChildren<RegisterConfiguration>(null, false));
            }
            catch (Exception ex)
            {
                InternalException internalexception = ExceptionHandler.Exception(ex, string.Empty, string.Empty, string.Empty,
                    string.Empty, InternalExceptionType.Common, ErrorCode.RegConfigGetCode79, exceptionType: ExceptionType.ERROR);
                Log.Error(internalexception, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalexception;
            }
            return operationResult;
        }
    }
}
