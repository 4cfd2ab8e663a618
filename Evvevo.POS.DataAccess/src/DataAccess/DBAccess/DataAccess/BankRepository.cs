/*
 * Reads all stored Banks rows together with their related child objects from the local SQLite
 * store. On any exception it wraps the error with an error code, logs it and returns it in the
 * result instead of throwing.
 */
namespace Evvevo.POS.DataAccess.DBAccess.DataAccess
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Reflection;
    using Evvevo.POS.Core.Common;
    using Evvevo.POS.Core.Exceptions;
    using Evvevo.POS.CoreHelper.DataBase.Models;
    using Evvevo.POS.Platform.SyncEngine;
    using Evvevo.POS.Platform.SyncEngine.Helpers;
    using System.Collections.Generic;
    using System.Linq;
    using SQLiteNetExtensions.Extensions;

    public class BankRepository
    {
        public virtual async Task<OperationResult<IEnumerable<Banks>>> GetBankDetails(SyncEngine syncEngine, CancellationToken token)
        {
            OperationResult<IEnumerable<Banks>> operationResult = new OperationResult<IEnumerable<Banks>>();
            try
            {
                // GetAllWithChildren loads each row with its relationships. Rows whose Id is null
                // are then dropped, and the rest are copied into a list.
                operationResult.Result = syncEngine.SQLiteConnection.GetAllWithChildren<Banks>()?.Where(p => p.Id != null)?.ToList();
                return operationResult;
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, "", "", "", "", InternalExceptionType.Data, ErrorCode.DBAccessException92);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }
    }
}
