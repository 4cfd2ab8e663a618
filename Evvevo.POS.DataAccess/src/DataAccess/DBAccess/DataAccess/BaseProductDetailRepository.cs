/*
 * Stores and reads the base product details record in the local SQLite store through the sync
 * engine's connection. The commit fixes AutoId at 1 and writes under a lock on the shared
 * connection. The read returns the first stored row with its relationships loaded. Both methods
 * return an OperationResult and report any exception through InternalException with the same error
 * code, after logging it.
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
    using Evvevo.POS.Platform.SyncEngine.Client;
    using Evvevo.POS.CoreHelper.HelperModels;
    using Evvevo.POS.Core.Settings;
    using Evvevo.POS.Core.Helpers;
    using Evvevo.POS.CoreHelper;
    using System.Linq;
    using SQLiteNetExtensions.Extensions;

    public class BaseProductDetailRepository
    {
        public virtual async Task<OperationResult<bool>> CommitBaseProductDetailsData(SyncEngine syncEngine, BaseProductDetails baseProductDetails, CancellationToken token)
        {
            OperationResult<bool> operationResult = new OperationResult<bool>();
            try
            {
                // Every commit uses AutoId 1 for the record, whatever value the caller set.
                baseProductDetails.AutoId = 1;
                lock (syncEngine.SQLiteConnection)
                {
                    syncEngine.SQLiteConnection.RunInTransaction(() =>
                    {
                        // The recursive flag is false, so child objects are not written through
                        // this call in the way the analytics and audit writes do.
                        syncEngine.SQLiteConnection.InsertOrReplaceWithChildren(baseProductDetails, false);
                    });
                    syncEngine.SQLiteConnection.Commit();
                }

                operationResult.Result = true;
                return operationResult;
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, "", "", "", "", InternalExceptionType.Data, ErrorCode.DBAccessException108);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }

        public virtual async Task<OperationResult<BaseProductDetails>> ReadBaseProductDetailsData(SyncEngine syncEngine, CancellationToken token)
        {
            OperationResult<BaseProductDetails> operationResult = new OperationResult<BaseProductDetails>();
            try
            {
                // Related children are loaded with the row. When no row is stored, Result is null
                // with no error.
                operationResult.Result = syncEngine.SQLiteConnection.GetAllWithChildren<BaseProductDetails>()?.FirstOrDefault();
                return operationResult;
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, "", "", "", "", InternalExceptionType.Data, ErrorCode.DBAccessException108);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }
    }
}
