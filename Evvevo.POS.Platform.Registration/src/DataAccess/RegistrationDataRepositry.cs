/*
 * Writes and reads the registration record in the local SQLite database through the sync engine's
 * shared connection. The commit locks that connection, wraps an insert-or-replace in a transaction
 * and then commits. The read returns the first stored record with its children. Both methods catch
 * any exception, log it with an error code and return it in the result instead of throwing, so
 * callers must check InternalException as well as Result.
 */
using SQLiteNetExtensions.Extensions;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Reflection;
using System.Threading;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Platform.SyncEngine.Helpers;


namespace Evvevo.POS.Platform.Registration.DataAccess
{
    /// <summary>
    /// Stores the registration record that the location lookup later reads.
    /// </summary>
    public class RegistrationDataRepositry
    {
        /// <summary>
        /// Insert-or-replace means that committing a record whose key is already stored overwrites
        /// that row instead of adding a second one.
        /// </summary>
        public virtual async Task<OperationResult<bool>> CommitRegistrationData(SyncEngine.Helpers.SyncEngine syncEngine, RegistrationData registrationData, CancellationToken token)
        {
            OperationResult<bool> operationResult = new OperationResult<bool>();

            try
            {
                // Locking the shared connection object keeps other writers that lock the same
                // object from interleaving their own transactions with this one.
                lock (syncEngine.SQLiteConnection)
                {
                    syncEngine.SQLiteConnection.RunInTransaction(() =>
                    {
                        // Unlike the other writers this is not recursive, so only the direct
                        // children of the record are written.
                        syncEngine.SQLiteConnection.InsertOrReplaceWithChildren(registrationData);
                    });
                    syncEngine.SQLiteConnection.Commit();
                }
                // This is reached only after the transaction and the commit have returned without
                // throwing; any failure skips it and leaves Result at its default.
                operationResult.Result = true;

                return operationResult;
            }
            catch (Exception ex)
            {
                InternalException internalexception = ExceptionHandler.Exception(ex, string.Empty, string.Empty, string.Empty,
                    string.Empty, InternalExceptionType.Common, ErrorCode.InserationDBError96, exceptionType: ExceptionType.ERROR);
                Log.Error(internalexception, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalexception;
                return operationResult;
            }
        }

        public virtual async Task<OperationResult<RegistrationData>> ReadRegistrationData(SyncEngine.Helpers.SyncEngine syncEngine, CancellationToken token)
        {
            OperationResult<RegistrationData> operationResult = new OperationResult<RegistrationData>();
            
            try
            {
                // Only the first row is returned; null with no error when nothing is registered.
                operationResult.Result = syncEngine.SQLiteConnection.GetAllWithChildren<RegistrationData>()?.FirstOrDefault();

                return operationResult;
            }
            catch (Exception ex)
            {
                // Read failures use the same error code as write failures, so the logged code
                // alone does not show which method failed.
                InternalException internalexception = ExceptionHandler.Exception(ex, string.Empty, string.Empty, string.Empty,
                    string.Empty, InternalExceptionType.Common, ErrorCode.InserationDBError96, exceptionType: ExceptionType.ERROR);
                Log.Error(internalexception, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalexception;
                return operationResult;
            }
        }
    }
}
