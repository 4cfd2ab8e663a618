/*
 * Refreshes one product from the server into the local database on demand. GetLiveProductAsync
 * builds an id filter query, fetches the product table through the sync engine and writes the
 * returned JSON. It uses the engine's general table update, or UpdateSpecificRealmTable when the
 * barcode path applies. It then reads the product back from the repository. The engine's
 * UpdatedIds and UpdatedProductIds lists are shared state: they trigger a matrix refresh through
 * GetLiveMatrixAsync and an image store, and are reset afterwards. For child products the parent
 * record is fetched and written the same way.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace Evvevo.POS.DataAccess.BusinessAccess
{
    public class ProductAccessHelper
    {
        /// <summary>
        /// Failures are not thrown: they are returned in InternalException, and Result stays null
        /// unless the read-back after the write finds the product.
        /// </summary>
        public virtual async Task<OperationResult<Product>> GetLiveProductAsync(Product product, SyncEngine syncEngine, bool isPerformingEancodeOptimization, CancellationToken token)
        {
            OperationResult<Product> result = new OperationResult<Product>();
            try
            {
                // Keeps the id used for the repository read-back once the server data has been
                // written.
                long tempProductId = product.Id;

                var variables = await syncEngine.GetFullSyncVariables();

                // Picks the first fetchable table entry whose class is Product, or null when none
                // exists.
                var productTable = syncEngine.SyncMeta.TablesSync?.FirstOrDefault(i => i.ShouldFetchData != false && i.ClassName == nameof(Product));

                // For product id 42 the filter is "&q=id==42&".
                var query = "&q=id==" + product.Id + "&";

                // The barcode path applies only when the optimization flag is set and the product
                // has a SKU barcode.
                if (isPerformingEancodeOptimization && product.SkuDetail?.BarCode != null)
                {
                    query = "&q=id==" + product.Id + "&";
                    // With SKU detail id 7 the query becomes "&q=id==42&skuDetail=id==7&".
                    query += "skuDetail=id==" + product.SkuDetail.Id + "&";
                }

                var productResultJson = await syncEngine.GetSyncTableAPIResult(productTable, variables, string.Empty, false, token, false, query, true, 0.3);
                if (productResultJson.IsSuccess)
                {
                    var settings = new JsonSerializerSettings
                    {
                        NullValueHandling = NullValueHandling.Ignore
                    };
                    var value = productResultJson.JSONString;
                    // Uses the same condition as the query to choose the write path, so a
                    // SKU-filtered payload goes through the narrower update.
                    if (isPerformingEancodeOptimization && product.SkuDetail?.BarCode != null)
                    {
                        await UpdateSpecificRealmTable(productTable, value, false, token, true, syncEngine);
                    }
                    else
                    {
                        await syncEngine.UpdateRealmTable(productTable, value, false, token, true, true);
                    }

                    // Reads the stored product back so the caller gets the locally persisted
                    // version.
                    OperationResult<Product> finalProduct = await new ProductRepositry().GetProuctByIdAsync(tempProductId, syncEngine, token,false);
                    if (finalProduct != null && !finalProduct.HasError && finalProduct.Result != null)
                    {
                        result.Result = finalProduct.Result;
                        // The matrix refresh runs only when ids were recorded and the product type
                        // is "matrix", compared case-insensitively.
                        if (syncEngine.UpdatedIds != null && syncEngine.UpdatedIds.Count > 0 && finalProduct.Result.ProductType.Equals("matrix", StringComparison.OrdinalIgnoreCase))
                        {
                            await GetLiveMatrixAsync(finalProduct.Result, syncEngine, token);
                            await syncEngine.ComputeMatrixForIncrementalSync(token);
                            // Clearing the list stops the same ids from driving a later refresh
                            // again.
                            syncEngine.UpdatedIds = new List<long>();
                        }
                        if (syncEngine.UpdatedProductIds != null && syncEngine.UpdatedProductIds.Count > 0)
                        {
                            // Duplicates are dropped before storing images: recorded ids [5, 5, 9]
                            // become [5, 9].
                            await syncEngine.StoreProductImages(false, syncEngine.UpdatedProductIds.Select(x => x).Distinct().ToList(), syncEngine, token);
                            syncEngine.UpdatedProductIds = new List<long>();
                        }
                    }
                    else
                    {
                        // If the read-back returned null, this sets the exception to null, leaving
                        // both Result and InternalException empty.
                        result.InternalException = finalProduct?.InternalException;
                    }
                }
                else
                {
                    if (productResultJson.HasError)
                    {
                        result.InternalException = productResultJson.InternalException;
                    }
                }
                // Runs whether or not the first fetch succeeded, so a child's parent is refreshed
                // even when the child request fails.
                if (product.PreparationStatus == "Child")
                {

                    // The parent is looked up by passing ParentItemCode as the id filter.
                    query = "&q=id==" + product.ParentItemCode + "&";

                    var parentProductResultJson = await syncEngine.GetSyncTableAPIResult(productTable, variables, string.Empty, false, token, false, query, true, 0.3);
                    if (parentProductResultJson.IsSuccess)
                    {
                        var settings = new JsonSerializerSettings
                        {
                            NullValueHandling = NullValueHandling.Ignore
                        };
                        var value = parentProductResultJson.JSONString;
                        // The write path is chosen by the child's flag and barcode, not the
                        // parent's.
                        if (isPerformingEancodeOptimization && product.SkuDetail?.BarCode != null)
                        {
                            await UpdateSpecificRealmTable(productTable, value, false, token, true, syncEngine);
                        }
                        else
                        {
                            await syncEngine.UpdateRealmTable(productTable, value, false, token, true, true);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including rethrows from UpdateSpecificRealmTable, is logged as a
                // server access failure and returned in the result.
                InternalException internalExp = ExceptionHandler.Exception(ex, string.Empty, "", "", "",
                    InternalExceptionType.UnableToAccessServer, ErrorCode.RequestFailed, ExceptionType.ERROR,
                    true, false, false, false, false);
                Log.Error(internalExp, MethodBase.GetCurrentMethod());
                result.InternalException = internalExp;
            }
            return result;
        }

        /// <summary>
        /// Refreshes the matrix categories of one product. Errors are only logged, so the caller
        /// continues even when this fails.
        /// </summary>
        public virtual async Task GetLiveMatrixAsync(Product product, SyncEngine syncEngine, CancellationToken token)
        {
            try
            {
                long tempProductId = product.Id;

				var variables = await syncEngine.GetFullSyncVariables();

                var matrixTable = syncEngine.SyncMeta.TablesSync?.FirstOrDefault(i => i.ShouldFetchData != false && i.ClassName == nameof(MatrixCategory));

                // Nothing is fetched when no fetchable MatrixCategory table entry exists.
                if (matrixTable != null)
                {
                    // For product id 42 the filter is "?q=itemId==42&".
                    var query = "?q=itemId==" + product.Id + "&";

                    var matrixResultJson = await syncEngine.GetSyncTableAPIResult(matrixTable, variables, string.Empty, false, token, false, query, true, 2);
                    if (matrixResultJson.IsSuccess)
                    {
                        var settings = new JsonSerializerSettings
                        {
                            NullValueHandling = NullValueHandling.Ignore
                        };
                        var value = matrixResultJson.JSONString;
                        await syncEngine.UpdateRealmTable(matrixTable, value, false, token, true, true);
                    }
                }
            }
            catch (Exception ex)
            {
                InternalException internalExp = ExceptionHandler.Exception(ex, string.Empty, "", "", "",
                    InternalExceptionType.UnableToAccessServer, ErrorCode.RequestFailed, ExceptionType.ERROR,
                    true, false, false, false, false);
                Log.Error(internalExp, MethodBase.GetCurrentMethod());
            }
        }

        /// <summary>
        /// Stores only the first SKU detail of the first product in the payload, then records the
        /// ids of every product in it for the follow-up steps in GetLiveProductAsync.
        /// </summary>
        private async Task UpdateSpecificRealmTable(TablesSync table, string value, bool isDrop, CancellationToken token, bool incrementalSync, SyncEngine syncEngine)
        {
            try
            {
                var settings = new JsonSerializerSettings
                {
                    NullValueHandling = NullValueHandling.Ignore
                };

                // The parsed result is indexed by class name, so the Product entry holds the
                // fetched products.
                ResultType jsonResult = JsonConvert.DeserializeObject<ResultType>(value, settings);

                // Locking on the shared connection serializes this write with other code that
                // locks the same object.
                lock (syncEngine.SQLiteConnection)
                {
                    syncEngine.SQLiteConnection.RunInTransaction(() =>
                    {
                        // Acts only for non-drop incremental Product updates; other calls commit
                        // without changing data.
                        if (!isDrop && table.ClassName == nameof(Product) && incrementalSync)
                        {
                            var productList = (jsonResult[table.ClassName] as IEnumerable<Product>);
                            var syncProduct = productList.FirstOrDefault();
                            // Ids are recorded only when the first product carries SKU details, so
                            // a product without them triggers no matrix or image follow-up.
                            if (syncProduct.SkuDetails.Count > 0)
                            {
                                syncEngine.SQLiteConnection.InsertOrReplace(syncProduct.SkuDetails.FirstOrDefault());
                                foreach (var item in (IEnumerable<object>)jsonResult[table.ClassName])
                                {
                                    if (item is Product product)
                                    {
                                        // Every product in the payload is queued for image
                                        // storage; matrix products are also queued for the matrix
                                        // refresh.
                                        syncEngine.UpdatedProductIds.Add(product.Id);
                                        if (product.ProductType.Equals("matrix", StringComparison.OrdinalIgnoreCase))
                                        {
                                            syncEngine.UpdatedIds.Add(product.Id);
                                        }
                                    }
                                }
                            }
                        }
                    });
                    syncEngine.SQLiteConnection.Commit();
                }
            }
            catch (Exception ex)
            {
                var internalException = ExceptionHandler.Exception(ex, string.Empty, "", "", "", InternalExceptionType.Data, ErrorCode.InvalidRequest, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                // Rethrows the inner exception of the wrapped error, and GetLiveProductAsync's
                // catch block records it.
                throw internalException.InnerException;
            }
        }
    }
}
