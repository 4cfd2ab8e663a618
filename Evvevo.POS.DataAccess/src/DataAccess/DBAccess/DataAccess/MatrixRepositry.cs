/*
 * Reads matrix categories, combinations (MatrixDetail), EAN codes and SKUs of matrix products
 * through the sync engine's SQLite connection, turns combinations into a grid or a text label, and
 * rebuilds the stored combinations after a sync. ComputeRealCombinations writes the MatrixDetail
 * rows with their category ids and cached category names. The read methods then pair those names
 * with the product's main categories by position. Each public method wraps its work in an
 * OperationResult, and any exception is logged by LogException and attached as InternalException.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using SQLiteNetExtensions.Extensions;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace Evvevo.POS.DataAccess.DBAccess.DataAccess
{
    /// <summary>
    /// Matrix (variant) data of matrix products. A matrix detail is one combination of up to ten
    /// sub categories; its Id is the item id and the ten category ids joined by "-", e.g.
    /// "5-3-7-0-0-0-0-0-0-0-0". The n-th main category of the product fills slot n.
    /// </summary>
    public class MatrixRepositry
    {
        public virtual async Task<OperationResult<MatrixCategory>> GetMatrixCategoryAsync(long itemId, SyncEngine syncEngine, CancellationToken token = default)
        {
            OperationResult<MatrixCategory> operationResult = new OperationResult<MatrixCategory>();
            try
            {
                // GetAllWithChildren also loads the related child rows, such as MatrixCategoryIds;
                // only the first match for the item is kept, and Result is null when there is
                // none.
                operationResult.Result = syncEngine.SQLiteConnection.GetAllWithChildren<MatrixCategory>(i => i.ItemId == itemId)?.FirstOrDefault();
            }
            catch (Exception e)
            {
                operationResult.InternalException = LogException(e);
            }
            return operationResult;
        }

        public virtual async Task<OperationResult<IEnumerable<MatrixDetail>>> GetMatrixDeatilAsync(long itemId, SyncEngine syncEngine, CancellationToken token = default)
        {
            OperationResult<IEnumerable<MatrixDetail>> operationResult = new OperationResult<IEnumerable<MatrixDetail>>();
            try
            {
                // An item with no stored combinations gives an empty list.
                operationResult.Result = syncEngine.SQLiteConnection.Table<MatrixDetail>()?.Where(i => i.ItemId == itemId)?.ToList();
            }
            catch (Exception e)
            {
                operationResult.InternalException = LogException(e);
            }
            return operationResult;
        }

        public virtual async Task<OperationResult<MatrixDetail>> GetMatrixDeatilByIdAsync(string id, SyncEngine syncEngine, CancellationToken token = default)
        {
            OperationResult<MatrixDetail> operationResult = new OperationResult<MatrixDetail>();
            try
            {
                // Result is null when no combination has this Id, which the SKU lookup by id turns
                // into an empty list.
                operationResult.Result = syncEngine.SQLiteConnection.Table<MatrixDetail>()?.FirstOrDefault(i => i.Id == id);
            }
            catch (Exception e)
            {
                operationResult.InternalException = LogException(e);
            }
            return operationResult;
        }

        /// <summary>
        /// A sale matrix row carries no item id, so the stored combination with the same ten
        /// category ids is taken.
        /// </summary>
        public virtual async Task<OperationResult<MatrixDetail>> GetMatrixDeatilBySaleIdAsync(SaleMatrixDetail saleMatrixDetail, SyncEngine syncEngine, CancellationToken token = default)
        {
            OperationResult<MatrixDetail> operationResult = new OperationResult<MatrixDetail>();
            try
            {
                // No item id takes part in the match, so the first stored combination of any item
                // with the same ten category ids is returned, or null when none matches.
                operationResult.Result = syncEngine.SQLiteConnection.Table<MatrixDetail>()?.FirstOrDefault(i =>
                    i.Category1 == saleMatrixDetail.Category1 && i.Category2 == saleMatrixDetail.Category2 &&
                    i.Category3 == saleMatrixDetail.Category3 && i.Category4 == saleMatrixDetail.Category4 &&
                    i.Category5 == saleMatrixDetail.Category5 && i.Category6 == saleMatrixDetail.Category6 &&
                    i.Category7 == saleMatrixDetail.Category7 && i.Category8 == saleMatrixDetail.Category8 &&
                    i.Category9 == saleMatrixDetail.Category9 && i.Category10 == saleMatrixDetail.Category10);
            }
            catch (Exception e)
            {
                operationResult.InternalException = LogException(e);
            }
            return operationResult;
        }

        public virtual async Task<OperationResult<MatrixEanCode>> GetMatrixEanCodeAsync(string code, SyncEngine syncEngine, CancellationToken token = default)
        {
            OperationResult<MatrixEanCode> operationResult = new OperationResult<MatrixEanCode>();
            try
            {
                // Result is null when no row has this EAN code.
                operationResult.Result = syncEngine.SQLiteConnection.Table<MatrixEanCode>()?.FirstOrDefault(i => i.EanCode == code);
            }
            catch (Exception e)
            {
                operationResult.InternalException = LogException(e);
            }
            return operationResult;
        }

        /// <summary>
        /// One column per main category id (headed by its category name, filled from the slot of
        /// the same position), then Stock and Rate of the combination's SKUs, then the Id.
        /// </summary>
        public virtual async Task<OperationResult<DataTable>> GetMatrixViewAsync(Product product, string[] ids, IEnumerable<MatrixDetail> matrixDetails, SyncEngine syncEngine, CancellationToken token = default)
        {
            OperationResult<DataTable> operationResult = new OperationResult<DataTable>();
            try
            {
                // With null ids the table has only the Stock, Rate and Id columns, and no category
                // names are copied into the rows.
                string[] mainCategoryIds = ids ?? new string[0];
                DataTable dataTable = new DataTable();
                foreach (string id in mainCategoryIds)
                {
                    // The column is headed by the category name, or by the id text when no
                    // category is found; two ids with the same name make Columns.Add throw, and
                    // that error becomes the result's InternalException.
                    dataTable.Columns.Add(GetCategoryName(id, syncEngine));
                }
                dataTable.Columns.Add("Stock", typeof(double));
                dataTable.Columns.Add("Rate", typeof(double));
                dataTable.Columns.Add("Id");
                foreach (MatrixDetail matrixDetail in matrixDetails ?? Enumerable.Empty<MatrixDetail>())
                {
                    DataRow row = dataTable.NewRow();
                    string[] names = GetCategoryNames(matrixDetail);
                    // Only as many slots as there are main category columns are copied. For
                    // example, two main categories fill columns 0 and 1 from Category1Name and
                    // Category2Name, and slots 3 to 10 are left out.
                    for (int i = 0; i < mainCategoryIds.Length && i < names.Length; i++)
                    {
                        row[i] = names[i];
                    }
                    List<SkuDetail> skuDetails = FilterSkuDetails(product, matrixDetail);
                    // Stock is the sum of StockQuantity over the product's in-memory SKUs that
                    // match all ten slots; it is 0 when none match.
                    row["Stock"] = skuDetails.Sum(i => i.StockQuantity);
                    // Rate is the first matching SKU's price, and the product's own price when no
                    // SKU matches.
                    row["Rate"] = skuDetails.FirstOrDefault()?.Price ?? product.Price;
                    // The Id column lets a chosen row be passed back to the SKU lookup by matrix
                    // id.
                    row["Id"] = matrixDetail.Id;
                    dataTable.Rows.Add(row);
                }
                operationResult.Result = dataTable;
            }
            catch (Exception e)
            {
                operationResult.InternalException = LogException(e);
            }
            return operationResult;
        }

        public virtual async Task<OperationResult<IEnumerable<SkuDetail>>> GetMatrixSkuDeatilAsync(Product product, string matrixId, SyncEngine syncEngine, CancellationToken token = default)
        {
            // When the lookup fails, its exception is passed on unchanged and no SKUs are
            // returned.
            OperationResult<MatrixDetail> matrixDetailResult = await GetMatrixDeatilByIdAsync(matrixId, syncEngine, token);
            if (matrixDetailResult.HasError)
            {
                return new OperationResult<IEnumerable<SkuDetail>>() { InternalException = matrixDetailResult.InternalException };
            }
            // An unknown id gives a null combination, which the overload below turns into an empty
            // list.
            return await GetMatrixSkuDeatilAsync(product, matrixDetailResult.Result, syncEngine, token);
        }

        public virtual async Task<OperationResult<IEnumerable<SkuDetail>>> GetMatrixSkuDeatilAsync(Product product, MatrixDetail matrixDetail, SyncEngine syncEngine, CancellationToken token = default)
        {
            OperationResult<IEnumerable<SkuDetail>> operationResult = new OperationResult<IEnumerable<SkuDetail>>();
            try
            {
                // SKUs come from product.SkuDetails in memory, not from the database, so they
                // reflect whatever the caller loaded onto the product.
                operationResult.Result = matrixDetail == null ? new List<SkuDetail>() : FilterSkuDetails(product, matrixDetail);
            }
            catch (Exception e)
            {
                operationResult.InternalException = LogException(e);
            }
            return operationResult;
        }

        /// <summary>
        /// Gives "Size: M, Colour: Red": each main category name of the item with the sub
        /// category name of its slot.
        /// </summary>
        public virtual async Task<OperationResult<string>> GetMatrixValueString(MatrixDetail matrixDetail, SyncEngine syncEngine, CancellationToken token = default)
        {
            OperationResult<string> operationResult = new OperationResult<string>();
            try
            {
                // Only Result is read here. If the lookup failed or found no category, no main
                // categories are used and the label is an empty string.
                MatrixCategory matrixCategory = (await GetMatrixCategoryAsync(matrixDetail.ItemId, syncEngine, token)).Result;
                // The ids are sorted as text and deduplicated, so position i is paired with slot
                // i+1; for example {"12","4","12"} gives ["12","4"].
                string[] mainCategoryIds = matrixCategory?.MatrixCategoryIds?.OrderBy(i => i.MainCategoryId).Select(i => i.MainCategoryId).Distinct().ToArray() ?? new string[0];
                string[] names = GetCategoryNames(matrixDetail);
                List<string> values = new List<string>();
                for (int i = 0; i < mainCategoryIds.Length && i < names.Length; i++)
                {
                    values.Add(GetCategoryName(mainCategoryIds[i], syncEngine) + ": " + names[i]);
                }
                operationResult.Result = string.Join(", ", values);
            }
            catch (Exception e)
            {
                operationResult.InternalException = LogException(e);
            }
            return operationResult;
        }

        /// <summary>
        /// Rebuilds the stored combinations from the SKUs that really exist: all matrix products on
        /// a full sync, otherwise only the given item ids.
        /// </summary>
        public virtual async Task ComputeRealCombinations(bool shouldFullSyncResources, SyncEngine syncEngine, List<long> ids, CancellationToken token)
        {
            try
            {
                // With null ids, a partial sync selects no product and deletes nothing.
                List<long> itemIds = ids ?? new List<long>();
                // All products are read into memory, and the product type check ignores case. A
                // full sync takes every matrix product; otherwise only those whose Id is in
                // itemIds are taken.
                List<Product> products = syncEngine.SQLiteConnection.Table<Product>().ToList()
                    .Where(i => "matrix".Equals(i.ProductType, StringComparison.OrdinalIgnoreCase) && (shouldFullSyncResources || itemIds.Contains(i.Id))).ToList();
                // Grouping by Id keeps the first name of a repeated id, so ToDictionary never
                // meets a duplicate key.
                Dictionary<long, string> categoryNames = syncEngine.SQLiteConnection.Table<Category>().ToList()
                    .GroupBy(i => i.Id).ToDictionary(i => i.Key, i => i.First().Name);
                List<MatrixDetail> matrixDetails = new List<MatrixDetail>();
                foreach (Product product in products)
                {
                    // Each SKU gives its ten category ids. Grouping by the joined key collapses
                    // SKUs with the same combination, so two SKUs with 5,3 and the rest 0 both map
                    // to "5-3-0-0-0-0-0-0-0-0" and give one combination.
                    var combinations = syncEngine.SQLiteConnection.Table<SkuDetail>().Where(i => i.ItemId == product.Id).ToList()
                        .Select(i => new[] { i.Category1, i.Category2, i.Category3, i.Category4, i.Category5, i.Category6, i.Category7, i.Category8, i.Category9, i.Category10 })
                        .GroupBy(i => string.Join("-", i)).Select(i => i.First());
                    foreach (int[] c in combinations)
                    {
                        // An id with no Category row, including 0 in an unused slot, gets an empty
                        // name.
                        Func<int, string> name = id => categoryNames.TryGetValue(id, out string value) ? value : string.Empty;
                        // For product 12 with slots 5,3 and the rest 0, the Id is
                        // "12-5-3-0-0-0-0-0-0-0-0", which is unique per item and combination.
                        matrixDetails.Add(new MatrixDetail
                        {
                            Id = product.Id + "-" + string.Join("-", c),
                            ItemId = product.Id,
                            Category1 = c[0], Category1Name = name(c[0]),
                            Category2 = c[1], Category2Name = name(c[1]),
                            Category3 = c[2], Category3Name = name(c[2]),
                            Category4 = c[3], Category4Name = name(c[3]),
                            Category5 = c[4], Category5Name = name(c[4]),
                            Category6 = c[5], Category6Name = name(c[5]),
                            Category7 = c[6], Category7Name = name(c[6]),
                            Category8 = c[7], Category8Name = name(c[7]),
                            Category9 = c[8], Category9Name = name(c[8]),
                            Category10 = c[9], Category10Name = name(c[9]),
                        });
                    }
                }
                // All rows are built before taking the lock, so only the writes hold it.
                // RunInTransaction rolls back the deletes and inserts together if any of them
                // throws.
                lock (syncEngine.SQLiteConnection)
                {
                    syncEngine.SQLiteConnection.RunInTransaction(() =>
                    {
                        if (shouldFullSyncResources)
                        {
                            // A full sync clears every combination, including those of products
                            // that are no longer matrix products.
                            syncEngine.SQLiteConnection.DeleteAll<MatrixDetail>();
                        }
                        else
                        {
                            // A partial sync removes only the given items' rows, so a combination
                            // whose SKUs have disappeared is dropped before the new rows are
                            // inserted.
                            foreach (long itemId in itemIds)
                            {
                                syncEngine.SQLiteConnection.Table<MatrixDetail>().Delete(i => i.ItemId == itemId);
                            }
                        }
                        foreach (MatrixDetail matrixDetail in matrixDetails)
                        {
                            syncEngine.SQLiteConnection.InsertOrReplace(matrixDetail);
                        }
                    });
                }
            }
            catch (Exception e)
            {
                // The error is only logged. The method still completes normally, so the caller
                // cannot tell that the rebuild failed.
                LogException(e);
            }
        }

        /// <summary>
        /// A null product or missing SKU list gives an empty result. A SKU matches only when all
        /// ten slots are equal.
        /// </summary>
        private static List<SkuDetail> FilterSkuDetails(Product product, MatrixDetail matrixDetail)
        {
            return (product?.SkuDetails ?? new List<SkuDetail>()).Where(i =>
                i.Category1 == matrixDetail.Category1 && i.Category2 == matrixDetail.Category2 &&
                i.Category3 == matrixDetail.Category3 && i.Category4 == matrixDetail.Category4 &&
                i.Category5 == matrixDetail.Category5 && i.Category6 == matrixDetail.Category6 &&
                i.Category7 == matrixDetail.Category7 && i.Category8 == matrixDetail.Category8 &&
                i.Category9 == matrixDetail.Category9 && i.Category10 == matrixDetail.Category10).ToList();
        }

        /// <summary>
        /// The array order is the slot order, which callers pair by index with the sorted main
        /// categories.
        /// </summary>
        private static string[] GetCategoryNames(MatrixDetail matrixDetail)
        {
            return new[]
            {
                matrixDetail.Category1Name, matrixDetail.Category2Name, matrixDetail.Category3Name, matrixDetail.Category4Name, matrixDetail.Category5Name,
                matrixDetail.Category6Name, matrixDetail.Category7Name, matrixDetail.Category8Name, matrixDetail.Category9Name, matrixDetail.Category10Name,
            };
        }

        private static string GetCategoryName(string id, SyncEngine syncEngine)
        {
            // When the id does not parse, categoryId stays 0, so category 0 is looked up and the
            // id text is returned if it does not exist.
            long.TryParse(id, out long categoryId);
            return syncEngine.SQLiteConnection.Table<Category>()?.FirstOrDefault(i => i.Id == categoryId)?.Name ?? id;
        }

        private static InternalException LogException(Exception e)
        {
            // Every error from this class is recorded as a Data exception with the
            // DB_MatrixRepoAccessError code and ERROR severity.
            InternalException internalException = ExceptionHandler.Exception(e, string.Empty, "", "", "", InternalExceptionType.Data, ErrorCode.DB_MatrixRepoAccessError, ExceptionType.ERROR, true);
            // GetCurrentMethod is called here, so the log names LogException rather than the
            // method whose call failed.
            Log.Error(internalException, MethodBase.GetCurrentMethod());
            return internalException;
        }
    }
}
