/*
 * Reads every HomeDeliveryType row from the local SQLite store through the SyncEngine passed in,
 * in table order and without filtering. On failure it wraps the exception with ExceptionHandler,
 * logs it and returns the result with InternalException set instead of rethrowing, so callers must
 * check InternalException. The method awaits nothing, so it completes synchronously.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace Evvevo.POS.DataAccess.DBAccess.DataAccess
{
    public class DeliveryTypeRepositry
    {
        public virtual async Task<OperationResult<IEnumerable<HomeDeliveryType>>> GetAllDeliveryTypeAsync(SyncEngine syncEngine, CancellationToken token)
        {
            var result = new OperationResult<IEnumerable<HomeDeliveryType>>();

            try
            {
                result.Result = syncEngine.SQLiteConnection.Table<HomeDeliveryType>()?.ToList();

                // An empty table gives an empty list here, so a null Result only comes from the
                // failure path.
                return result;

            }
            catch (Exception exception)
            {
                var internalException = ExceptionHandler.Exception(exception,
                                                                   string.Empty,
                                                                   nameof(DeliveryTypeRepositry),
                                                                   nameof(GetAllDeliveryTypeAsync),
                                                                   nameof(InternalExceptionType.ClientLogic),
                                                                   InternalExceptionType.ClientLogic,
                                                                   ErrorCode.DB_DeliveryRepoError,
                                                                   ExceptionType.ERROR);

                Log.Error(internalException, MethodBase.GetCurrentMethod());

                result.InternalException = internalException;
                return result;
            }
        }
    }
}
