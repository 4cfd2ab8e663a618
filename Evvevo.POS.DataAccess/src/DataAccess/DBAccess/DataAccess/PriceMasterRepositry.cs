/*
 * Returns the price master rows for one item from the local SQLite store. It wraps them in an
 * OperationResult and turns any exception into a logged InternalException with the price-master
 * error code, returned instead of thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using SQLiteNetExtensions.Extensions;

namespace Evvevo.POS.DataAccess.DBAccess.DataAccess
{
    public class PriceMasterRepositry {
        public virtual async System.Threading.Tasks.Task<Evvevo.POS.Core.Common.OperationResult<System.Collections.Generic.List<Evvevo.POS.CoreHelper.DataBase.Models.PriceMaster>>> GetPriceMasterByItemIdAsync(long itemId, Evvevo.POS.Platform.SyncEngine.Helpers.SyncEngine syncEngine, System.Threading.CancellationToken token) {
            OperationResult<List<PriceMaster>> result = new OperationResult<List<PriceMaster>>();
            try
            {
                // Every price master row is loaded with its children and then filtered in memory
                // by ItemId, so the cost grows with the whole table rather than with one item's
                // rows. An item with no prices gives an empty list, not an error.
                result.Result = syncEngine.SQLiteConnection.GetAllWithChildren<PriceMaster>(null, false).Where(i => i.ItemId == itemId).ToList();
                return result;
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, "", "", "", InternalExceptionType.DataAccessProcess, ErrorCode.DB_PriceMasterRepoError, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }
        }
    }
}
