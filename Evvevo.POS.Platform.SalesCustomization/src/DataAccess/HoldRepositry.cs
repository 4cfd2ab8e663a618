/*
 * Saves, deletes, lists and counts held sales (Hold records and their child rows) in the SQLite
 * database reached through the SyncEngine passed to each call. Every method wraps its work in
 * try/catch and returns an OperationResult. On success Result is set. On failure the exception is
 * passed through ExceptionHandler, logged, and placed in InternalException, so callers inspect the
 * result rather than catch. The two write methods lock the shared connection and run inside a
 * transaction, while the read and count methods query without taking the lock.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Exceptions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using Evvevo.POS.CoreHelper.DataBase.Models;
using SQLiteNetExtensions.Extensions;

namespace Evvevo.POS.Platform.SalesCustomization.DataAccess
{
    /// <summary>
    /// Holds no fields, because each method receives the SyncEngine whose connection it uses. All
    /// members are virtual, so a subclass can replace any of them.
    /// </summary>
    public class HoldRepositry
    {
        /// <summary>
        /// Writes the hold and its related objects as a single insert-or-replace. A hold whose
        /// primary key already exists overwrites the stored row instead of adding a second one.
        /// </summary>
        public virtual async Task<OperationResult<bool>> AddHoldAsync(Hold hold, Platform.SyncEngine.Helpers.SyncEngine syncEngine, CancellationToken token = default)
        {
            var result = new OperationResult<bool>();
            try
            {
                // Locking on the connection instance keeps these writes from interleaving with any
                // other code that locks the same object.
                lock (syncEngine.SQLiteConnection)
                {
                    syncEngine.SQLiteConnection.RunInTransaction(() =>
                    {
                        // The recursive flag true makes SQLiteNetExtensions cascade the
                        // insert-or-replace through the hold's child relationships, not just the
                        // top-level row.
                        syncEngine.SQLiteConnection.InsertOrReplaceWithChildren(hold, true);
                    });
                    syncEngine.SQLiteConnection.Commit();
                }
                // Reached only when no exception was thrown; on failure Result keeps the default
                // false of bool.
                result.Result = true;
                return result;
            }
            catch (Exception e)
            {
                var ex = ExceptionHandler.Exception(e);
                Log.Error(ex, MethodBase.GetCurrentMethod());
                result.InternalException = ex;
                return result;
            }
        }

        /// <summary>
        /// Deletes the hold row by primary key, then removes matching rows from four related tables
        /// one at a time. All of it runs in one RunInTransaction block, which rolls back if any
        /// delete throws.
        /// </summary>
        public virtual async Task<OperationResult<bool>> RemoveHoldAsync(Hold hold, Platform.SyncEngine.Helpers.SyncEngine syncEngine, CancellationToken token = default)
        {
            var result = new OperationResult<bool>();
            try
            {
                // Copied to a local so the query lambdas below compare against a plain value.
                var id = hold.Id;
                lock (syncEngine.SQLiteConnection)
                {
                    syncEngine.SQLiteConnection.RunInTransaction(() =>
                    {
                        syncEngine.SQLiteConnection.Delete<Hold>(id);
                        // Each HoldProduct whose HoldId equals the hold's id is deleted by its own
                        // Id; the same pattern repeats for the next two tables.
                        foreach (var holdProduct in syncEngine.SQLiteConnection.Table<HoldProduct>().Where(i => i.HoldId == id))
                        {
                            syncEngine.SQLiteConnection.Delete<HoldProduct>(holdProduct.Id);
                        }
                        foreach (var verticlHold in syncEngine.SQLiteConnection.Table<VerticlHoldObjetcts>().Where(i => i.HoldId == id))
                        {
                            syncEngine.SQLiteConnection.Delete<VerticlHoldObjetcts>(verticlHold.Id);
                        }
                        foreach (var holdOffer in syncEngine.SQLiteConnection.Table<HoldOffers>().Where(i => i.HoldId == id))
                        {
                            syncEngine.SQLiteConnection.Delete<HoldOffers>(holdOffer.Id);
                        }
                        // Here rows are matched on the HomeDeliveryAttribute's own Id equalling
                        // the hold id, not on a HoldId column.
                        foreach (var homeDeliveryAttribute in syncEngine.SQLiteConnection.Table<HomeDeliveryAttribute>().Where(i => i.Id == id))
                        {
                            syncEngine.SQLiteConnection.Delete<HomeDeliveryAttribute>(homeDeliveryAttribute.Id);
                        }
                    });
                    syncEngine.SQLiteConnection.Commit();
                }
                result.Result = true;
                return result;
            }
            catch (Exception e)
            {
                var ex = ExceptionHandler.Exception(e);
                Log.Error(ex, MethodBase.GetCurrentMethod());
                result.InternalException = ex;
                return result;
            }
        }
        /// <summary>
        /// Loads every hold with its children; an empty table yields an empty list.
        /// </summary>
        public virtual async Task<OperationResult<IEnumerable<Hold>>> GeAllHoldsAsync(Platform.SyncEngine.Helpers.SyncEngine syncEngine, CancellationToken token = default)
        {
            var result = new OperationResult<IEnumerable<Hold>>();
            try
            {
                var holds = syncEngine.SQLiteConnection.GetAllWithChildren<Hold>()?.ToList();
                result.Result = holds;
                return result;
            }
            catch (Exception e)
            {
                var ex = ExceptionHandler.Exception(e);
                Log.Error(ex, MethodBase.GetCurrentMethod());
                result.InternalException = ex;
                return result;
            }
        }

        /// <summary>
        /// Loads all holds with children, then filters in memory by exact, case-sensitive equality
        /// of SalesOrderNumberWithPrefix with id. Several holds, or none, can match.
        /// </summary>
        public virtual async Task<OperationResult<IEnumerable<Hold>>> GetHoldsByIdAsync(string id, Platform.SyncEngine.Helpers.SyncEngine syncEngine, CancellationToken token = default)
        {
            var result = new OperationResult<IEnumerable<Hold>>();
            try
            {
                var holds = syncEngine.SQLiteConnection.GetAllWithChildren<Hold>()?.Where(i => i.SalesOrderNumberWithPrefix == id)?.ToList();
                result.Result = holds;
                return result;
            }
            catch (Exception e)
            {
                var ex = ExceptionHandler.Exception(e);
                Log.Error(ex, MethodBase.GetCurrentMethod());
                result.InternalException = ex;
                return result;
            }
        }       

        /// <summary>
        /// Count runs on the Table query, so the number of rows comes from SQL without loading the
        /// holds.
        /// </summary>
        public virtual async Task<OperationResult<int>> GetHoldBillCountAsync(Platform.SyncEngine.Helpers.SyncEngine syncEngine, CancellationToken token = default)
        {
            var result = new OperationResult<int>();
            try
            {
                var holds = syncEngine.SQLiteConnection.Table<Hold>().Count();
                result.Result = holds;
                return result;
            }
            catch (Exception e)
            {
                var ex = ExceptionHandler.Exception(e);
                Log.Error(ex, MethodBase.GetCurrentMethod());
                result.InternalException = ex;
                return result;
            }
        }

        /// <summary>
        /// Same count as GetHoldBillCountAsync, with a fallback to 0 if Table returns null.
        /// </summary>
        public virtual async Task<OperationResult<int>> GeHoldsCountAsync(Platform.SyncEngine.Helpers.SyncEngine syncEngine, CancellationToken token = default)
        {
            var result = new OperationResult<int>();
            try
            {
                var holds = syncEngine.SQLiteConnection.Table<Hold>()?.Count() ?? 0;
                result.Result = holds;
                return result;
            }
            catch (Exception e)
            {
                var ex = ExceptionHandler.Exception(e);
                Log.Error(ex, MethodBase.GetCurrentMethod());
                result.InternalException = ex;
                return result;
            }
        }

        /// <summary>
        /// Returns only holds whose IsCrashedHold flag is true, each loaded with its children
        /// through the predicate overload of GetAllWithChildren.
        /// </summary>
        public virtual async Task<OperationResult<List<Hold>>> GetCrashedHoldAsync(Platform.SyncEngine.Helpers.SyncEngine syncEngine, CancellationToken cancellationToken = default)
        {
            var result = new OperationResult<List<Hold>>();
            try
            {
                var holds = syncEngine.SQLiteConnection.GetAllWithChildren<Hold>(i => i.IsCrashedHold==true)?.ToList();
                result.Result = holds;
                return result;
            }
            catch (Exception ex)
            {
                var exception = ExceptionHandler.Exception(ex);
                Log.Error(exception, MethodBase.GetCurrentMethod());
                result.InternalException = exception;
                return result;
            }
        }
    }
}
