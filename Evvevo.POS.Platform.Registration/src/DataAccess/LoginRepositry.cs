/*
 * Stores and reads the saved login record in the SyncEngine's SQLite connection. Writes first pass
 * through GetLoginDetails, which copies selected fields into a new record with Id 1. That record
 * is then inserted or replaced inside a transaction, under a lock on the connection object. Errors
 * in either direction are logged under the Login68 code and returned in the OperationResult, not
 * thrown.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using SQLiteNetExtensions.Extensions;
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace Evvevo.POS.Platform.Registration.DataAccess
{
   public class LoginRepositry
    {
        public virtual async Task<OperationResult<LoginDetails>> ReadLoginDetails(SyncEngine.Helpers.SyncEngine syncEngine, CancellationToken token)
        {
            OperationResult<LoginDetails> operationResult = new OperationResult<LoginDetails>();
            try
            {
                // Returns the first row, or null when the table is empty. No filter is applied, so
                // if several rows exist, which one comes back is left to the database.
                operationResult.Result = syncEngine.SQLiteConnection.Table<LoginDetails>()?.FirstOrDefault();
            }
            catch (Exception ex)
            {
                InternalException internalexception = ExceptionHandler.Exception(ex, string.Empty, string.Empty, string.Empty,
                    string.Empty, InternalExceptionType.Common, ErrorCode.Login68, exceptionType: ExceptionType.ERROR);
                Log.Error(internalexception, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalexception;
                return operationResult;
            }
            return operationResult;
        }

        public virtual async Task<OperationResult<bool>> CommitLoginDetails(LoginDetails loginDetails, SyncEngine.Helpers.SyncEngine syncEngine, CancellationToken token)
        {
            OperationResult<bool> operationResult = new OperationResult<bool>();
            try
            {
                LoginDetails final = GetLoginDetails(loginDetails);
                // Locking the connection object serializes this write with any other code that
                // locks the same instance, such as the register configuration write.
                lock (syncEngine.SQLiteConnection)
                {
                    syncEngine.SQLiteConnection.RunInTransaction(() =>
                    {
                        syncEngine.SQLiteConnection.InsertOrReplaceWithChildren(final, recursive: true);
                    });
                    syncEngine.SQLiteConnection.Commit();
                }
                // Set only after the write and commit complete. A null loginDetails or a failing
                // insert leaves it false, with InternalException set.
                operationResult.Result = true;
            }
            catch (Exception ex)
            {
                InternalException internalexception = ExceptionHandler.Exception(ex, string.Empty, string.Empty, string.Empty,
                    string.Empty, InternalExceptionType.Common, ErrorCode.Login68, exceptionType: ExceptionType.ERROR);
                Log.Error(internalexception, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalexception;
                return operationResult;
            }
            return operationResult;
        }

        private LoginDetails GetLoginDetails(LoginDetails loginDetails)
        {
            // Id is always 1, so every commit targets the same row id. Only the listed fields are
            // copied. AuthToken is blanked when third-party login access is on, but a null AppType
            // makes the comparison false, so the token is kept.
            LoginDetails finalLoginDetails = new LoginDetails()
            {
                Id = 1,
                UserId = loginDetails.UserId,
                UserName = loginDetails.UserName,
                Password = loginDetails.Password,
                AuthToken = AppSettings.WebReporter.AppType?.ThirdPartyLoginAccess == true ? string.Empty : loginDetails.AuthToken,
                MailId = loginDetails.MailId,
                UserImage = loginDetails.UserImage,
                ThirdPartyUserId = loginDetails.ThirdPartyUserId
            };
            return finalLoginDetails;
        }
    }
}
