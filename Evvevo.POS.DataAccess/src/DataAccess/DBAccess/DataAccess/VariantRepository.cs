/*
 * Fetches one Variant by Id from the sync engine's SQLite database and returns it in an
 * OperationResult. An unknown Id gives a null Result with no error. Database failures are logged
 * and returned as an InternalException carrying the variant error code.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using System;
using System.Reflection;

namespace Evvevo.POS.DataAccess.DBAccess.DataAccess
{
    public class VariantRepository
    {
        /// <summary>
        /// Takes no cancellation token and has no await, so the query runs synchronously on the
        /// calling thread.
        /// </summary>
        public virtual async System.Threading.Tasks.Task<OperationResult<Variant>> GetVariantById(SyncEngine syncEngine, int id)
        {
            OperationResult<Variant> result = new OperationResult<Variant>();
            try
            {
                result.Result = syncEngine.SQLiteConnection.Table<Variant>().FirstOrDefault(i => i.Id == id);
                return result;
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.Data, ErrorCode.DB_VariantRepoError, ExceptionType.ERROR);
                Log.Error(internalException, MethodInfo.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }
        }
    }
}
