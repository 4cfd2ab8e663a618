/*
 * Loads every stored UserConfiguration row from the local SQLite table in one synchronous query
 * and returns them as a materialised list inside an OperationResult. Failures are logged and
 * returned through InternalException, tagged with the GetConfigurationAsync error code.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace Evvevo.POS.DataAccess.DBAccess.DataAccess
{
    /// <summary>
    /// Reads the user settings stored locally.
    /// </summary>
    public class UserRepositry
    {
        /// <summary>
        /// There is no await inside, so the whole read finishes before the Task is returned, and
        /// the token is ignored.
        /// </summary>
        public virtual async Task<OperationResult<System.Collections.Generic.IEnumerable<UserConfiguration>>> GetConfigurationAsync(SyncEngine syncEngine, CancellationToken token)
        {
            OperationResult<System.Collections.Generic.IEnumerable<UserConfiguration>> operationResult = new OperationResult<System.Collections.Generic.IEnumerable<UserConfiguration>>();
            try
            {
                // Returns every row without filtering. An empty table gives an empty list.
                operationResult.Result = syncEngine.SQLiteConnection.Table<UserConfiguration>()?.ToList();
                return operationResult;
            }
            catch (System.Exception ex)
            {
                // Result is not assigned here, so a caller sees InternalException set alongside
                // whatever Result the new object started with.
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.Data, ErrorCode.GetConfigurationAsync, ExceptionType.ERROR);
                Log.Error(internalException, MethodInfo.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }
    }
}
