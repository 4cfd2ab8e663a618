/*
 * Reads delivery modes from the local SQLite store through the SyncEngine passed to each call.
 * Both methods catch any exception, wrap it with ExceptionHandler, log it and return the result
 * with InternalException set and Result left unset, so callers must check InternalException rather
 * than expect an exception. Neither method awaits anything, so each completes synchronously before
 * its task is returned.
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
    public class DeliveryRepositry
    {
        /// <summary>
        /// Returns every DeliveryMode row in table order, with no filtering or sorting. An empty
        /// table gives an empty list, not null.
        /// </summary>
        public virtual async Task<OperationResult<List<DeliveryMode>>> GetDeliveryList(SyncEngine syncEngine, CancellationToken token)
        {
            var result = new OperationResult<List<DeliveryMode>>();

            try
            {
                result.Result = syncEngine.SQLiteConnection.Table<DeliveryMode>()?.ToList();
            }
            catch (Exception exception)
            {
                var internalException = ExceptionHandler.Exception(exception,
                                                                   string.Empty,
                                                                   nameof(DeliveryRepositry),
                                                                   nameof(GetDeliveryList),
                                                                   nameof(InternalExceptionType.ClientLogic),
                                                                   InternalExceptionType.ClientLogic,
                                                                   ErrorCode.DB_DeliveryRepoError,
                                                                   ExceptionType.ERROR);

                Log.Error(internalException, MethodBase.GetCurrentMethod());

                result.InternalException = internalException;
                return result;
            }

            return result;
        }

        /// <summary>
        /// Returns the first mode whose Id equals the given int, or null in Result when none
        /// matches. A null Result with no InternalException therefore means the id was not found,
        /// not that the read failed.
        /// </summary>
        public virtual async Task<OperationResult<DeliveryMode>> GetDeliveryModeById(int id, SyncEngine syncEngine, CancellationToken token)
        {
            var result = new OperationResult<DeliveryMode>();

            try
            {
                result.Result = syncEngine.SQLiteConnection.Table<DeliveryMode>().FirstOrDefault(i => i.Id == id);
            }
            catch (Exception exception)
            {
                var internalException = ExceptionHandler.Exception(exception,
                                                                   string.Empty,
                                                                   nameof(DeliveryRepositry),
                                                                   nameof(GetDeliveryModeById),
                                                                   nameof(InternalExceptionType.ClientLogic),
                                                                   InternalExceptionType.ClientLogic,
                                                                   ErrorCode.DB_DeliveryRepoError,
                                                                   ExceptionType.ERROR);

                Log.Error(internalException, MethodBase.GetCurrentMethod());

                result.InternalException = internalException;
                return result;
            }

            return result;

        }
    }
}
