/*
 * Reads modifier data for a product. One method hands back the groups already attached to a
 * product object. The other queries the local SQLite store, through the sync engine's connection,
 * for an item's active, non-deleted modifier groups and gathers options for them. Both wrap their
 * outcome in an OperationResult. On any exception they build an InternalException with the
 * modifier-repository error code, log it and attach it instead of throwing, so callers must check
 * InternalException as well as Result.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using SQLiteNetExtensions.Extensions;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;

namespace Evvevo.POS.DataAccess.DBAccess.DataAccess
{
    public class ModifierRepository {
        /// <summary>
        /// Runs no query: the result is the product's own ModifierGroups list, and a null product
        /// ends in the catch block without Result being set.
        /// </summary>
        public virtual async System.Threading.Tasks.Task<Evvevo.POS.Core.Common.OperationResult<System.Collections.Generic.List<Evvevo.POS.CoreHelper.DataBase.Models.ModifierGroup>>> GetModifierGroups(Evvevo.POS.Platform.SyncEngine.Helpers.SyncEngine syncEngine, Evvevo.POS.CoreHelper.DataBase.Models.Product product, Evvevo.POS.CoreHelper.DataBase.Models.Hold hold, Evvevo.POS.CoreHelper.DataBase.Models.HoldProduct holdProduct) {
            OperationResult<List<ModifierGroup>> result = new OperationResult<List<ModifierGroup>>();
            try
            {
                result.Result = product.ModifierGroups;
                return result;
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, "", "", "", InternalExceptionType.DataAccessProcess, ErrorCode.DB_ModifierRepoError, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }
        }
        /// <summary>
        /// Contains no await, so every query runs synchronously and the returned task is already
        /// complete when the caller gets it.
        /// </summary>
        public virtual async System.Threading.Tasks.Task<Evvevo.POS.Core.Common.OperationResult<System.Collections.Generic.List<Evvevo.POS.CoreHelper.DataBase.Models.ModifierOption>>> GetModifierOptions(long itemId, Evvevo.POS.Platform.SyncEngine.Helpers.SyncEngine syncEngine) {
            OperationResult<List<ModifierOption>> result = new OperationResult<List<ModifierOption>>();
            try
            {
                // Set before any query, so an item with no active groups yields an empty list
                // rather than null; if a later query throws, the options gathered so far stay in
                // Result next to the InternalException.
                result.Result = new List<ModifierOption>();
                List<ModifierGroup> modifierGroups = syncEngine.SQLiteConnection.GetAllWithChildren<ModifierGroup>(i => !i.IsDeleted && i.ItemId == itemId && i.Status == "Active", false);
                if (!ListHelper.IsNullOrEmpty(modifierGroups))
                {
                    // Matches from each group's query are appended, in group order, to the one
                    // shared result list.
                    foreach (ModifierGroup item in modifierGroups)
                    {
                        result.Result.AddRange(syncEngine.SQLiteConnection.GetAllWithChildren<ModifierOption>(i => i.Id == item.Id, false));
                    }
                }
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, "", "", "", InternalExceptionType.DataAccessProcess, ErrorCode.DB_ModifierRepoError, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
            }
            return result;
        }
    }
}
