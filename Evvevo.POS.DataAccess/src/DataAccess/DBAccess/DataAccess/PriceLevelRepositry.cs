/*
 * Reads price levels from the SyncEngine's SQLite connection and wraps each outcome in an
 * OperationResult. Every method catches any exception, converts it through
 * ExceptionHandler.Exception with the price-level error code, logs it and puts it on
 * InternalException, so callers check that property rather than catching. The by-id lookup loads
 * all price levels with children and filters in memory. The item lookup runs three SQL queries and
 * attaches only the detail rows and slabs that apply to one item. The two list methods return
 * status 'A' levels ordered by name, one with children and one without.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using SQLiteNetExtensions.Extensions;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace Evvevo.POS.DataAccess.DBAccess.DataAccess
{
    public class PriceLevelRepositry
    {
        /// <summary>
        /// Loads every PriceLevel with its children, then keeps the first whose Id matches; Result
        /// stays null when none match.
        /// </summary>
        public virtual async Task<OperationResult<PriceLevel>> GetPriceLevelByIdAsync(long id, SyncEngine syncEngine, CancellationToken token, bool fetchActiveOnly = false)
        {
            OperationResult<PriceLevel> result = new OperationResult<PriceLevel>();
            try
            {
                if (fetchActiveOnly)
                {
                    // The status check ignores case, so "a" also counts as active. Example: a
                    // level with id 5 and Status "I" gives a null Result here, but is returned
                    // when fetchActiveOnly is false.
                    result.Result = syncEngine.SQLiteConnection.GetAllWithChildren<PriceLevel>()?.FirstOrDefault(i => i.Id == id && i.Status.Equals("A", System.StringComparison.OrdinalIgnoreCase));
                }
                else
                {
                    result.Result = syncEngine.SQLiteConnection.GetAllWithChildren<PriceLevel>()?.FirstOrDefault(i => i.Id == id);
                }
                return result;
            }
            catch (System.Exception ex)
            {
                var internalException = ExceptionHandler.Exception(ex, string.Empty, "", "", "", InternalExceptionType.Data, ErrorCode.PriceLevelError, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }
        }

        /// <summary>
        /// Returns the level with id, but with its PriceLevelDetail and PriceSlabs narrowed to the
        /// rows for productId instead of every item on the level.
        /// </summary>
        public virtual async Task<OperationResult<PriceLevel>> GetPriceLevelOfItemByIdAsync(long id, long productId, SyncEngine syncEngine, CancellationToken token, bool fetchActiveOnly = false)
        {
            OperationResult<PriceLevel> result = new OperationResult<PriceLevel>();
            try
            {
                string priceLevelQuery = $"SELECT * FROM PriceLevel WHERE id == {id}";
                // This query ends in "AND" because the item condition is appended further down,
                // once the level's ItemListType is known.
                string priceLevelDetailQuery = $"SELECT * FROM PriceLevelDetail WHERE priceLevelId == {id} AND";
                string priceSlabsQuery = $"SELECT * FROM PriceSlabs WHERE priceLevelId == {id} AND itemId == {productId}";
                string whereQuery = $"itemId == {productId}";
                if (fetchActiveOnly)
                {
                    // Only the level row is filtered by status; the detail and slab queries take
                    // no status condition.
                    priceLevelQuery += " AND status == 'A'";
                }
                
                // When no row matches, Result stays null and the detail and slab queries are
                // skipped.
                var priceLevel = syncEngine.SQLiteConnection.Query<PriceLevel>(priceLevelQuery)?.FirstOrDefault();
                
                if (priceLevel != null)
                {
                    
                    // Example: id 3, productId 42 and ItemListType "All" give "... priceLevelId ==
                    // 3 AND (itemId == 42 OR itemId == 0)", so detail rows with itemId 0 apply to
                    // every item; any other list type keeps only itemId 42. The string comparison
                    // is exact and case-sensitive.
                    if (priceLevel.ItemListType == "All")
                    {
                        priceLevelDetailQuery += $" ({whereQuery} OR itemId == 0)";
                    }
                    else
                    {
                        priceLevelDetailQuery += $" {whereQuery} ";
                    }

                    // These assignments replace whatever children the queried object held. Slabs
                    // are matched on productId alone, with no itemId 0 fallback.
                    priceLevel.PriceLevelDetail = syncEngine.SQLiteConnection.Query<PriceLevelDetail>(priceLevelDetailQuery)?.ToList();
                    priceLevel.PriceSlabs = syncEngine.SQLiteConnection.Query<PriceSlabs>(priceSlabsQuery)?.ToList();
                    result.Result = priceLevel;
                }
                return result;
            }
            catch (System.Exception ex)
            {
                var internalException = ExceptionHandler.Exception(ex, string.Empty, "", "", "", InternalExceptionType.Data, ErrorCode.PriceLevelError, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }
        }

        /// <summary>
        /// Where and OrderBy are deferred LINQ operators, so the status filter and the ordering by
        /// Name run when the caller enumerates Result. The status match ignores case.
        /// </summary>
        public virtual async Task<OperationResult<IEnumerable<PriceLevel>>> GetPriceLevels(SyncEngine syncEngine, CancellationToken token)
        {
            OperationResult<IEnumerable<PriceLevel>> result = new OperationResult<IEnumerable<PriceLevel>>();
            try
            {
                result.Result = syncEngine.SQLiteConnection.GetAllWithChildren<PriceLevel>().Where(i => i.Status.Equals("A", System.StringComparison.OrdinalIgnoreCase)).OrderBy(i => i.Name);
                return result;
            }
            catch (System.Exception ex)
            {
                var internalException = ExceptionHandler.Exception(ex, string.Empty, "", "", "", InternalExceptionType.Data, ErrorCode.PriceLevelError, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }
        }

        /// <summary>
        /// Reads the same active levels through SQL without loading children; the status test and
        /// the ordering happen in the database.
        /// </summary>
        public virtual async Task<OperationResult<IEnumerable<PriceLevel>>> GetPriceLevelsWithoutChildren(SyncEngine syncEngine, CancellationToken token)
        {
            OperationResult<IEnumerable<PriceLevel>> result = new OperationResult<IEnumerable<PriceLevel>>();
            try
            {
                string query = "SELECT * FROM PriceLevel WHERE status = 'A' ORDER BY name";
                result.Result = syncEngine.SQLiteConnection.Query<PriceLevel>(query);
            }
            catch (System.Exception ex)
            {
                var internalException = ExceptionHandler.Exception(ex, string.Empty, "", "", "", InternalExceptionType.Data, ErrorCode.PriceLevelError, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
            }
            return result;
        }
    }
}
