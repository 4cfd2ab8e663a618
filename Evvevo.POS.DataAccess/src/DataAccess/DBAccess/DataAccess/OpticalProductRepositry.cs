/*
 * Reads products, batches (SkuDetail), barcode mappings and Unicode names from the SQLite store
 * reached through each call's syncEngine.SQLiteConnection, and writes stock and serial-number
 * changes back after sales, returns and held carts. Every method catches any exception, logs it
 * and puts it on the returned OperationResult as InternalException, so callers test HasError and
 * Result instead of catching. Barcode, alias and EasyBarcode lookups resolve to a product id and
 * mostly load the product with GetWithChildren, either directly or through GetProuctByIdAsync. An
 * isItemwiseReturn flag narrows matches to products with AllowRefund "Y" whose ProductType is not
 * "Service". The two stock writers are gated on opposite values of PerformLocalReserveStock, so
 * for any one setting only one of them changes stock.
 */
namespace Evvevo.POS.DataAccess.DBAccess.DataAccess
{
    using Evvevo.POS.Core.Common;
    using Evvevo.POS.Core.Domain.Models;
    using Evvevo.POS.Core.Exceptions;
    using Evvevo.POS.Core.Helpers;
    using Evvevo.POS.Core.Settings;
    using Evvevo.POS.CoreHelper.DataBase.Models;
    using Evvevo.POS.DataAccess.BusinessAccess.Vertical;
    using Evvevo.POS.Platform.SyncEngine.Helpers;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Threading;
    using System.Threading.Tasks;
    using SQLiteNetExtensions.Extensions;
    using Evvevo.POS.DataAccess.Helpers;
    using Evvevo.POS.CoreHelper;

    /// <summary>
    /// Holds no state of its own; each method takes the connection from the SyncEngine it is given,
    /// and every member is virtual so a subclass can replace a single lookup or stock step. Most
    /// methods contain no await, so their work runs synchronously before the returned task
    /// completes.
    /// </summary>
    public class OpticalProductRepositry : IProductRepostory
    {
        /// <summary>
        /// Searches products for the lookup box and always leaves out PreparationStatus "Lens" and
        /// "Own Lens". A numeric name is first tried as an exact Id, and only if that finds nothing
        /// does the general search run, which returns at most 50 rows. Example: name "123" with a
        /// non-Id category first looks for Id 123, and if none exists falls back to rows whose
        /// Name, AliasName or EanCode contain "123", ignoring case.
        /// </summary>
        public virtual async Task<OperationResult<IEnumerable<Product>>> GetProuctsBySearchAsync(string name, ProductSearchCatagory catagory, SyncEngine syncEngine, CancellationToken token, bool ignoreZeroStockConfig = false, bool isItemwiseReturn = false)
        {
            OperationResult<IEnumerable<Product>> result = new OperationResult<IEnumerable<Product>>();

            try
            {
                List<Product> products = new List<Product>();
                long code = 0;

                // For the Id category the text is only parsed here; a failed parse leaves code at
                // 0, and the actual lookup happens in the general query below.
                if (catagory == ProductSearchCatagory.Id)
                {
                    long.TryParse(name, out code);
                }
                else if (DoubleHelper.IsNumeric(name) && (catagory != ProductSearchCatagory.Id))
                {
                    var convert = long.TryParse(name, out code);

                    if (isItemwiseReturn)
                    {
                        // On the return path the exact-Id match also needs AllowRefund "Y" and a
                        // ProductType other than "Service"; this refund test belongs to the
                        // exact-Id step only.
                        products.AddRange((syncEngine.SQLiteConnection.Table<Product>()?.Where(p => (p.Id == code && p.AllowRefund == "Y" && p.ProductType != "Service")
                                                                                                      && (p.PreparationStatus != "Lens" && p.PreparationStatus != "Own Lens"
                        )))?.ToList());
                    }
                    else
                    {
                        products.AddRange((syncEngine.SQLiteConnection.Table<Product>()?.Where(p => (p.Id == code)
                                                                                                    && (p.PreparationStatus != "Lens" && p.PreparationStatus != "Own Lens")
                        ))?.ToList());
                    }

                    // Only a hit on the exact Id ends the search here; with no hit the same text
                    // goes on to the substring search, so a numeric EAN fragment can still match.
                    if (products.Count > 0)
                    {
                        result.Result = products;
                        return result;
                    }
                }

                // Three cases pick the query: a name of exactly one space lists the first 50
                // non-lens products, the Id category matches code (0 when the text did not parse),
                // and any other input does a case-insensitive substring match on Name, AliasName
                // and EanCode. Take(50) caps each case.
                products.AddRange(
                   name == " " ?
                       syncEngine.SQLiteConnection.Table<Product>()?.Where(p => (p.PreparationStatus != "Lens" && p.PreparationStatus != "Own Lens")).Take(50)
                       : catagory == ProductSearchCatagory.Id ?
                            syncEngine.SQLiteConnection.Table<Product>()?.Where(
                                             p => (p.Id == code)
                                             && (p.PreparationStatus != "Lens"
                                             && p.PreparationStatus != "Own Lens")).Take(50)
                       :
                            syncEngine.SQLiteConnection.Table<Product>()?.Where(
                                                         p => ((p.PreparationStatus != "Lens"
                                                           && p.PreparationStatus != "Own Lens") &&
                                                              (p.Name.ToUpper().Contains(name.ToUpper()) || p.AliasName.ToUpper().Contains(name.ToUpper()) ||
                                                                p.EanCode.ToUpper().Contains(name.ToUpper())))).Take(50));
                // On the success path Result is always a list, possibly empty.
                result.Result = products;
                return result;
            }
            catch (Exception ex)
            {
                // The exception is wrapped, logged with the current method and returned on
                // InternalException, leaving Result unassigned. The same pattern closes every
                // method below.
                var internalException = ExceptionHandler.Exception(ex, string.Empty);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }
        }

        /// <summary>
        /// Looks up one product by primary key. The normal path uses GetWithChildren so related
        /// collections such as SkuDetails are filled. The return path uses a plain table query that
        /// also demands AllowRefund "Y" and a non-"Service" type, gives null when the item fails
        /// those tests, and does not load children.
        /// </summary>
        public virtual async Task<OperationResult<Product>> GetProuctByIdAsync(long id, SyncEngine syncEngine, CancellationToken token, bool isItemwiseReturn = false)
        {
            OperationResult<Product> result = new OperationResult<Product>();

            try
            {
                // On the normal path a missing id does not give a null Result: the library's
                // Get-based lookup throws, and the call returns with InternalException set.
                var product = isItemwiseReturn ? syncEngine.SQLiteConnection.Table<Product>().FirstOrDefault(i => i.Id == id && i.AllowRefund == "Y" && i.ProductType != "Service") : syncEngine.SQLiteConnection.GetWithChildren<Product>(id);
                result.Result = product;
                return result;
            }
            catch (Exception ex)
            {
                var internalException = ExceptionHandler.Exception(ex, string.Empty);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }
        }

        /// <summary>
        /// Returns every product whose trimmed EanCode matches name under SQLite LIKE, plus the
        /// product with that Id when name parses as a long. name is bound as a parameter, so LIKE
        /// wildcards in it still act, and SQLite's LIKE ignores ASCII case. Example: name "00123"
        /// builds "... WHERE (trim(EanCode) like ?  OR Id = 123)" with ? bound to "00123"; children
        /// are not loaded.
        /// </summary>
        public virtual async Task<OperationResult<List<Product>>> GetProuctListByEanCodeAsync(string name, SyncEngine syncEngine, CancellationToken token, bool isItemwiseReturn = false)
        {
            OperationResult<List<Product>> result = new OperationResult<List<Product>>();

            try
            {
                long code = 0;
                var convert = long.TryParse(name, out code);
                var query = "SELECT * FROM " + nameof(Product) + " WHERE (trim(" + nameof(Product.EanCode) + ") like ? ";
                if (convert)
                {
                    query += $" OR {nameof(Product.Id)} = {code}";
                }
                // Closes the OR group so that the return filter applies to both alternatives.
                query = isItemwiseReturn ? query + ") AND allowRefund = 'Y' AND productType <> 'Service' " : query + ")";
                // A null name is bound as an empty string, which matches only rows whose trimmed
                // EanCode is empty.
                var products = syncEngine.SQLiteConnection.Query<Product>(query, name ?? string.Empty)?.ToList();
                // A null query result leaves Result unassigned rather than an empty list.
                if (products != null)
                {
                    result.Result = products;
                }

                return result;
            }
            catch (Exception ex)
            {
                var internalException = ExceptionHandler.Exception(ex, string.Empty);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }
        }

        /// <summary>
        /// Finds the first product whose EanCode equals name ignoring case, or whose Id equals name
        /// parsed as a long, then loads it in full. When name is not numeric code stays 0, so the
        /// Id test compares with 0. When nothing matches, productId is 0 and the final lookup runs
        /// with key 0. On the return path the second query repeats the refundable, non-service test
        /// and gives null if it fails.
        /// </summary>
        public virtual async Task<OperationResult<Product>> GetProuctByEanCodeAsync(string name, SyncEngine syncEngine, CancellationToken token, bool isItemwiseReturn = false)
        {
            OperationResult<Product> result = new OperationResult<Product>();

            try
            {
                long code = 0;
                var convert = long.TryParse(name, out code);
                long productId = syncEngine.SQLiteConnection.Table<Product>()?.FirstOrDefault(p => p.EanCode.ToUpper() == name.ToUpper() || p.Id == code)?.Id ?? 0;
                result.Result = isItemwiseReturn ? syncEngine.SQLiteConnection.Table<Product>().FirstOrDefault(i => i.Id == productId && i.AllowRefund == "Y" && i.ProductType != "Service") : syncEngine.SQLiteConnection.GetWithChildren<Product>(productId);
                return result;
            }
            catch (Exception ex)
            {
                var internalException = ExceptionHandler.Exception(ex, string.Empty);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }
        }

        /// <summary>
        /// Loads matrix products with their children. With a non-empty id list, each id is checked
        /// to exist before GetWithChildren, so unknown ids are skipped instead of failing; order
        /// follows the list, and a repeated id yields a repeated product. With a null or empty
        /// list, every product whose ProductType equals "matrix" in any case is loaded.
        /// </summary>
        public virtual async Task<OperationResult<IEnumerable<Product>>> GetMatrixProductsAsync(List<long> ids, SyncEngine syncEngine, CancellationToken token)
        {
            OperationResult<IEnumerable<Product>> result = new OperationResult<IEnumerable<Product>>();

            try
            {
                if (ids != null && ids.Count > 0)
                {
                    List<Product> products = new List<Product>();

                    foreach (long id in ids)
                    {
                        // This existence check keeps missing ids silent; GetWithChildren is then
                        // called only for rows known to exist.
                        long productId = syncEngine.SQLiteConnection.Table<Product>()?.FirstOrDefault(p => p.Id == id)?.Id ?? 0;
                        if (productId > 0)
                        {
                            var product = syncEngine.SQLiteConnection.GetWithChildren<Product>(id);

                            if (product != null)
                            {
                                products.Add(product);
                            }
                        }
                    }

                    result.Result = products;
                }
                else
                {
                    // Each matching row is reloaded by Id below so its children are filled; no
                    // matches leave Result as an empty list.
                    var products = syncEngine.SQLiteConnection.Table<Product>()
                                   ?.Where(i => i.ProductType.ToUpper() == "matrix".ToUpper())?.ToList();

                    List<Product> productsResults = new List<Product>();

                    if (!products.IsNullOrEmpty())
                    {
                        foreach (var item in products)
                        {
                            var product = syncEngine.SQLiteConnection.GetWithChildren<Product>(item.Id);
                            if (product != null)
                            {
                                productsResults.Add(product);
                            }
                        }
                    }

                    result.Result = productsResults;
                }
                return result;
            }
            catch (Exception ex)
            {
                var internalException = ExceptionHandler.Exception(ex, string.Empty);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }
        }

        /// <summary>
        /// Resolves a barcode through EanCodeDetail, whose BarCode is compared ignoring case, to an
        /// ItemId. No mapping leaves Result unassigned. The normal path loads the item with
        /// children; the return path loads the bare row, and only if it is refundable and not a
        /// service item.
        /// </summary>
        public virtual async Task<OperationResult<Product>> GetProuctByEanCodeDetailAsync(string name, SyncEngine syncEngine, CancellationToken token, bool isItemwiseReturn = false)
        {
            OperationResult<Product> result = new OperationResult<Product>();
            try
            {
                var codeDetail = syncEngine.SQLiteConnection.Table<EanCodeDetail>()?.FirstOrDefault(p => p.BarCode.ToUpper() == name.ToUpper());
                if(codeDetail != null)
                {
                    var temp = !isItemwiseReturn ? syncEngine.SQLiteConnection.GetWithChildren<Product>(codeDetail.ItemId) : syncEngine.SQLiteConnection.Table<Product>()?.FirstOrDefault(p => p.Id == codeDetail.ItemId && p.AllowRefund == "Y" && p.ProductType != "Service");
                    result.Result = temp;
                }
                return result;
            }
            catch (Exception ex)
            {
                var internalException = ExceptionHandler.Exception(ex, string.Empty);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }
        }

        /// <summary>
        /// Lists the batches of item id that carry the same Price as the EanCodeDetail row for
        /// barcode. An unknown barcode makes FirstOrDefault give null and reading Price then
        /// throws, so the call comes back with InternalException set. Example: a barcode priced at
        /// 250 returns those batches of item id whose Price is 250.
        /// </summary>
        public virtual async Task<OperationResult<IList<SkuDetail>>> GetSkuDetailsListAsync(string barcode, long id, SyncEngine syncEngine, CancellationToken token)
        {
            OperationResult<IList<SkuDetail>> operationResult = new OperationResult<IList<SkuDetail>>();

            try
            {
                var price = syncEngine.SQLiteConnection.Table<EanCodeDetail>()?.FirstOrDefault(p => p.BarCode.ToUpper() == barcode.ToUpper()).Price;

                var sku = syncEngine.SQLiteConnection.Table<SkuDetail>()?.Where(s => s.ItemId == id && s.Price == price).ToList();
                operationResult.Result = sku;
                return operationResult;
            }
            catch (Exception ex)
            {
                var internalException = ExceptionHandler.Exception(ex, string.Empty);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }

        /// <summary>
        /// Returns the first batch whose BarCode equals barcode ignoring case, or null when none
        /// does.
        /// </summary>
        public virtual async Task<OperationResult<SkuDetail>> GetSkuDetailsByBarcodeAsync(string barcode, SyncEngine syncEngine, CancellationToken token)
        {
            OperationResult<SkuDetail> operationResult = new OperationResult<SkuDetail>();

            try
            {
                var sku = syncEngine.SQLiteConnection.Table<SkuDetail>()?.FirstOrDefault(s => s.BarCode.ToUpper() == barcode.ToUpper());
                operationResult.Result = sku;
                return operationResult;
            }
            catch (Exception ex)
            {
                var internalException = ExceptionHandler.Exception(ex, string.Empty);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }

        /// <summary>
        /// Loads products whose ids are in productIdList with one SQL IN query, without children.
        /// The ids are long values joined with commas, so [5, 9] gives "... WHERE id IN (5,9)"; row
        /// order is whatever SQLite returns, not the list order. A null list makes string.Join
        /// throw, and the call returns with InternalException.
        /// </summary>
        public virtual async Task<OperationResult<List<Product>>> GetItemByIdList(List<long> productIdList, SyncEngine syncEngine, CancellationToken token)
        {
            OperationResult<List<Product>> result = new OperationResult<List<Product>>();
            try
            {
                var idList = string.Join(",", productIdList);
                var query = "SELECT * FROM Product WHERE id IN (" + idList + ")";

                result.Result = syncEngine.SQLiteConnection.Query<Product>(query);
            }
            catch (Exception ex)
            {
                var internalException = ExceptionHandler.Exception(ex, string.Empty);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
            }
            return result;

        }

        /// <summary>
        /// Loads the product that owns a batch, with its children, and sets product.SkuDetail to
        /// that batch. The return path loads only a refundable, non-service product.
        /// </summary>
        public virtual async Task<OperationResult<Product>> GetProductBySkuDetailsAsync(SkuDetail sku, SyncEngine syncEngine, CancellationToken token, bool isItemwiseReturn = false)
        {
            OperationResult<Product> result = new OperationResult<Product>();
            try
            {
                long id = sku.ItemId;
                // With isItemwiseReturn false the product is loaded straight away. When true, the
                // bare-row check for AllowRefund "Y" and a non-service type must pass first;
                // otherwise product is null and the batch step is skipped. sku.ItemId is read
                // before any check, so a null sku ends in the catch block.
                var product = !isItemwiseReturn || syncEngine.SQLiteConnection.Table<Product>().Where(i => i.Id == id && i.AllowRefund == "Y" && i.ProductType != "Service")?.FirstOrDefault() != null ? syncEngine.SQLiteConnection.GetWithChildren<Product>(id) : null;

                // Scans all loaded batches, and the one whose Id equals sku.Id becomes
                // product.SkuDetail; if none matches, SkuDetail keeps whatever value the load gave
                // it.
                if (product != null && product.SkuDetails != null && product.SkuDetails.Count >= 1)
                {
                    foreach (var item in product.SkuDetails)
                    {
                        if (item.Id == sku.Id)
                        {
                            product.SkuDetail = item;
                        }
                    }
                }

                result.Result = product;
                return result;
            }
            catch (Exception ex)
            {
                var internalException = ExceptionHandler.Exception(ex, string.Empty);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }

        }

        /// <summary>
        /// Returns the Name of the UnicodeProduct whose ItemId is code; Result stays unassigned
        /// when there is none.
        /// </summary>
        public virtual async Task<OperationResult<string>> GetProductUniCodeName(long code, SyncEngine syncEngine, CancellationToken token)
        {
            OperationResult<string> operationResult = new OperationResult<string>();

            try
            {
                long id = code;
                var product = syncEngine.SQLiteConnection.Table<UnicodeProduct>().FirstOrDefault(p => p.ItemId == id);
                if (product != null)
                {
                    operationResult.Result = product.Name;
                }

                return operationResult;
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }

        /// <summary>
        /// Builds one entry per sale line, in the same order, holding the UnicodeProduct whose
        /// ItemId equals the line's product Id. Lines without one add null, so the list length
        /// equals products.Count. A null products list throws and returns InternalException.
        /// </summary>
        public virtual async Task<OperationResult<List<UnicodeProduct>>> GetUnicodeProductListAsync(List<SaleProduct> products, SyncEngine syncEngine, CancellationToken cancellationToken)
        {
            OperationResult<List<UnicodeProduct>> operationResult = new OperationResult<List<UnicodeProduct>>();

            try
            {
                List<UnicodeProduct> unicodeProducts = new List<UnicodeProduct>();
                foreach (var saleProduct in products)
                {
                    unicodeProducts.Add(syncEngine.SQLiteConnection.Table<UnicodeProduct>().FirstOrDefault(i => i.ItemId == saleProduct.Id));
                }

                if (unicodeProducts != null)
                {
                    operationResult.Result = unicodeProducts;
                }
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
            return operationResult;
        }

        /// <summary>
        /// Result is true when the Product table holds at least one row.
        /// </summary>
        public virtual async Task<OperationResult<bool>> GetProuctAvailableAsync(SyncEngine syncEngine, CancellationToken token)
        {
            OperationResult<bool> result = new OperationResult<bool>();

            try
            {
                var productCount = syncEngine.SQLiteConnection.Table<Product>()?.Count() ?? 0;
                result.Result = productCount > 0;
                return result;
            }
            catch (Exception ex)
            {
                var internalException = ExceptionHandler.Exception(ex, string.Empty);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }
        }

        /// <summary>
        /// Finds the first product whose PreparationStatus and ProductType equal the arguments
        /// exactly, with case counting; Result stays unassigned when none matches.
        /// </summary>
        public virtual async Task<OperationResult<Product>> GetProuctByPrepartionStatusAsync(string prepartionStatus, string productType,
            SyncEngine syncEngine, CancellationToken token)
        {
            OperationResult<Product> result = new OperationResult<Product>();

            try
            {
                Product product = syncEngine.SQLiteConnection.Table<Product>()?
                   .Where(p => p.PreparationStatus == prepartionStatus && p.ProductType == productType)?.FirstOrDefault();
                if (product != null)
                {
                    Product productwithChildern = syncEngine.SQLiteConnection.GetWithChildren<Product>(product.Id);
                    result.Result = product;
                }

                return result;
            }
            catch (Exception ex)
            {
                var internalException = ExceptionHandler.Exception(ex, string.Empty);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }
        }

        /// <summary>
        /// Does the same per-id lookup as GetUnicodeProductListAsync but from plain ids: one entry
        /// per id in order, null where no UnicodeProduct exists. Result starts as an empty list, so
        /// after an exception the caller still gets an empty list alongside InternalException.
        /// </summary>
        public virtual async Task<OperationResult<List<UnicodeProduct>>> GetItemByID(List<long> productIdList, SyncEngine syncEngine, CancellationToken token)
        {
            OperationResult<List<UnicodeProduct>> result = new OperationResult<List<UnicodeProduct>> { Result = new List<UnicodeProduct>() };
            try
            {
                List<UnicodeProduct> unicodeProducts = new List<UnicodeProduct>();
                foreach (var id in productIdList)
                {
                    unicodeProducts.Add(syncEngine.SQLiteConnection.Table<UnicodeProduct>().FirstOrDefault(i => i.ItemId == id));
                }
                if (unicodeProducts != null)
                {
                    result.Result = unicodeProducts;
                }
            }
            catch (Exception ex)
            {
                var internalException = ExceptionHandler.Exception(ex, string.Empty);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }
            return result;
        }


        /// <summary>
        /// Finds the first active product, meaning Status equals "ACTIVE" ignoring case, whose
        /// AliasName equals aliasName ignoring case. The return path also requires AllowRefund "Y"
        /// and a non-service type. No match gives a null Result.
        /// </summary>
        public virtual async Task<OperationResult<Product>> GetProuctByAliasNameAsync(string aliasName, SyncEngine syncEngine, CancellationToken token, bool isItemwiseReturn = false)
        {
            OperationResult<Product> result = new OperationResult<Product>();

            try
            {
                Product product = isItemwiseReturn ? syncEngine.SQLiteConnection.Table<Product>()?.FirstOrDefault(p => p.AliasName.ToUpper() == aliasName.ToUpper() && p.Status.ToUpper() == "ACTIVE" && p.AllowRefund == "Y" && p.ProductType != "Service"): syncEngine.SQLiteConnection.Table<Product>()?.FirstOrDefault(p => p.AliasName.ToUpper() == aliasName.ToUpper() && p.Status.ToUpper() == "ACTIVE");
                // The alias match is a bare row, so it is reloaded by Id to fill SkuDetails and
                // other children.
                result.Result = product != null ? syncEngine.SQLiteConnection.GetWithChildren<Product>(product.Id) : null;
                return result;
            }
            catch (Exception ex)
            {
                var internalException = ExceptionHandler.Exception(ex, string.Empty);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }
        }

        /// <summary>
        /// Looks up one batch by its owning item and its SkuNo, with SkuNo compared exactly; gives
        /// null when none matches.
        /// </summary>
        public virtual async Task<OperationResult<SkuDetail>> GetSkuDetailById(long productId, string skuNo, SyncEngine syncEngine, CancellationToken token)
        {
            OperationResult<SkuDetail> result = new OperationResult<SkuDetail>();

            try
            {
                result.Result = syncEngine.SQLiteConnection.Table<SkuDetail>()?.FirstOrDefault(i => i.ItemId == productId && skuNo == i.SkuNo);
            }
            catch (Exception ex)
            {
                var internalException = ExceptionHandler.Exception(ex, string.Empty);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
            }
            return result;
        }

        /// <summary>
        /// Returns every SkuDetail row in the table as a list.
        /// </summary>
        public virtual async Task<OperationResult<List<SkuDetail>>> GetAllSkuDetail(long productId, SyncEngine syncEngine
            , CancellationToken token)
        {
            OperationResult<List<SkuDetail>> result = new OperationResult<List<SkuDetail>>();

            try
            {
                result.Result = syncEngine.SQLiteConnection.Table<SkuDetail>().ToList();
            }
            catch (Exception ex)
            {
                var internalException = ExceptionHandler.Exception(ex, string.Empty);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
            }
            return result;
        }

        /// <summary>
        /// Applies a finished sale, return or re-add to local stock in three steps: product-level
        /// Stock or TotalStock first, then the matching batch or batches, then serial numbers.
        /// Returns and re-adds (isReAdd) add quantity back, and every other cart type subtracts.
        /// The method does nothing and reports true when PerformLocalReserveStock is on, or when
        /// neither IsReserverStock nor IsGlobalLiveStockEnabled is on.
        /// </summary>
        public virtual async Task<OperationResult<bool>> UpdateProductStockAfterTransactionAsync(Sale sale, SyncEngine syncEngine
            , CartType cartType, bool isReAdd, DateTime billDate, CancellationToken token)
        {
            OperationResult<bool> result = new OperationResult<bool> { Result = false };

            try
            {
                List<SaleProduct> saleProducts = sale.Products;
                // UpdateProductStockAsync acts only when this flag is on, so for any one setting
                // just one of the two methods changes stock.
                if(AppSettings.WebReporter.AppType.PerformLocalReserveStock)
                {
                    result.Result = true;
                    return result;
                }
                if (!AppSettings.WebReporter.AppType.IsReserverStock)
                {
                    if (!AppSettings.WebReporter.IsGlobalLiveStockEnabled)
                    {
                        result.Result = true;
                        return result;
                    }
                }
                foreach (var saleProduct in saleProducts)
                {
                    // The product is loaded with children so SkuDetails is there for the batch
                    // steps below. This is the unfiltered variant, so refundability does not block
                    // a return's stock update.
                    var productResult = await GetProuctByIdAsync(saleProduct.Id, syncEngine, token);

                    // A line whose product cannot be read is skipped; the lines after it are
                    // still updated.
                    if (productResult.HasError || productResult.Result == null)
                    {
                        continue;
                    }

                    Product product = productResult.Result.ToModel();
                    // A non-tracked item is skipped; the lines after it are still updated.
                    if (!product.IsInventoryTracking)
                    {
                        continue;
                    }

                    // Main product stock update.
                    if ("matrix".Equals(product.ProductType, StringComparison.OrdinalIgnoreCase))
                    {
                        // Matrix items keep their count in TotalStock. Example: TotalStock 20,
                        // QuantityWithFree 3, Meters 1: a sale leaves 17, and a return or re-add
                        // gives 23. The non-short-circuit | on two bools yields the same value as
                        // ||.
                        double newStock = ((cartType == CartType.SalesReturn) | isReAdd) ? product.TotalStock + (saleProduct.QuantityWithFree * saleProduct.Meters) : product.TotalStock - (saleProduct.QuantityWithFree * saleProduct.Meters);
                        product.TotalStock = newStock;
                    }
                    else if (product.PreparationStatus != "Child")
                    {
                        // A Return with a unit conversion adds back the converted quantity times
                        // its ConversionFactor, the base quantity a sale subtracts; a re-add uses a
                        // factor of 1. Child items are skipped here; their stock sits on the
                        // parent's batches.
                        double newStock = ((cartType == CartType.SalesReturn) | isReAdd) ? product.Stock + (saleProduct.ConversionId > 0 ? (saleProduct.ConversionQuantityWithFree * (isReAdd ? 1 : saleProduct.ConversionFactor) * saleProduct.Meters) : (saleProduct.QuantityWithFree * saleProduct.Meters)) : product.Stock - (saleProduct.QuantityWithFree * saleProduct.Meters);
                        // Example: a return of ConversionQuantityWithFree 2 with ConversionFactor
                        // 12 and Meters 1 raises Stock from 100 to 124; a sale of QuantityWithFree
                        // 24 would bring it back to 100.
                        product.Stock = newStock;
                    }

                    // Locking the shared connection object keeps other code that locks the same
                    // object out while the transaction and Commit run. The product row is saved
                    // even for Child items, whose stock was not changed above.
                    lock (syncEngine.SQLiteConnection)
                    {
                        syncEngine.SQLiteConnection.RunInTransaction(() =>
                        {
                            syncEngine.SQLiteConnection.UpdateWithChildren(product);
                        });

                        syncEngine.SQLiteConnection.Commit();
                    }

                    // With DoNotGroupBatches exactly one batch is changed. It is found by RowId,
                    // else SkuId, else SkuNo. For Child items the search always uses the parent's
                    // id, because their batches belong to the parent. Open items skip batch work
                    // entirely.
                    if (AppSettings.WebReporter.ConfigurationFactory.DoNotGroupBatches && !product.IsOpenItem)
                    {
                        OperationResult<SkuDetail> skuDetailResult;
                        if (saleProduct.RowId != 0)
                        {
                            skuDetailResult = await GetSkuDetailById(product.PreparationStatus == "Child" ? product.ParentItemCode : product.Id, saleProduct.RowId, syncEngine, token);
                        }
                        else if (saleProduct.SkuId != 0)
                        {
                            skuDetailResult = await GetSkuDetailById(product.PreparationStatus == "Child" ? product.ParentItemCode : product.Id, saleProduct.SkuId, syncEngine, token);

                        }
                        else
                        {
                            skuDetailResult = await GetSkuDetailById(product.PreparationStatus == "Child" ? product.ParentItemCode : product.Id, saleProduct.SkuNo, syncEngine, token);
                        }

                        if (skuDetailResult.HasError || skuDetailResult.Result == null)
                        {
                            // This break ends the loop over all sale lines, not just this one. The
                            // serial-number step after the loop still runs, and Result still ends
                            // true.
                            break;
                        }
                        SkuDetail skuDetail = skuDetailResult.Result.ToModel();

                        // The batch quantity uses the converted quantity when the line has a
                        // ConversionId, and a Child item multiplies it by ChildConversionFactor to
                        // reach parent units. Example: a Child with factor 10 sold at quantity 2
                        // and Meters 1 takes 20 from the parent batch.
                        double actualQty = (saleProduct.ConversionId > 0) ? saleProduct.ConversionQuantityWithFree : saleProduct.QuantityWithFree;
                        if (product.PreparationStatus == "Child")
                        {
                            actualQty *= product.ChildConversionFactor;
                        }
                        double skuQty = ((cartType == CartType.SalesReturn) | isReAdd) ? skuDetail.StockQuantity + (actualQty * saleProduct.Meters) : skuDetail.StockQuantity - (actualQty * saleProduct.Meters);
                        skuDetail.StockQuantity = skuQty;

                        // Product and batch are saved in one transaction, so the product row is
                        // written a second time here.
                        lock (syncEngine.SQLiteConnection)
                        {
                            syncEngine.SQLiteConnection.RunInTransaction(() =>
                            {
                                syncEngine.SQLiteConnection.UpdateWithChildren(product);
                                syncEngine.SQLiteConnection.UpdateWithChildren(skuDetail);
                            });

                            syncEngine.SQLiteConnection.Commit();
                        }
                    }
                    else if (!product.IsOpenItem)
                    {
                        // I need to update batch wise sku details..
                        LayoutRepositry layoutRepo = new LayoutRepositry();

                        // .Result blocks this thread until each layout lookup finishes. The sorted
                        // fields of the "batchSelection" layout become fieldsToGroup, the keys
                        // handed to GetGroupByResult below.
                        UiLayout uiLayout = layoutRepo.FindUILayountNameAsync(syncEngine, "batchSelection", CancellationToken.None).Result.Result;

                        List<LayoutField> layoutFields
                       = layoutRepo.SortedLayoutFieldsAsync(uiLayout, CancellationToken.None).Result.Result;
                        var fieldsToGroup = GroupingHelper.GetGroupByFields(layoutFields);

                        if (product.PreparationStatus == "Child")
                        {
                            // A Child item's stock lives on the parent's batches, so the parent's
                            // SkuDetails replace the child's list; if the parent cannot be loaded,
                            // the child's own list is kept.
                            var parentProductResult = await GetProuctByIdAsync(product.ParentItemCode, syncEngine, CancellationToken.None);
                            if (parentProductResult?.Result != null)
                            {
                                product.SkuDetails = parentProductResult.Result.SkuDetails.ToList();
                            }
                        }

                        List<SkuDetail> skuDetailList = new List<SkuDetail>();
                        var listToGroup = product.SkuDetails;
                        // For matrix items the candidate batches come from the sale's matrix row
                        // with the same RowNo. If that lookup fails, this line is skipped with
                        // continue, unlike the break used for a missing batch.
                        if ("matrix".Equals(product.ProductType, StringComparison.OrdinalIgnoreCase))
                        {
                            MatrixRepositry matrixRepositry = new MatrixRepositry();
                            var saleMatrixDetail = sale.MatrixDetails.FirstOrDefault(i => i.RowNo == saleProduct.RowNo);
                            var matrixDetail = matrixRepositry.GetMatrixDeatilBySaleIdAsync(saleMatrixDetail, syncEngine, token).Result.Result;
                            var matrixSkuResult = await matrixRepositry.GetMatrixSkuDeatilAsync(product, matrixDetail, syncEngine, token);
                            if (matrixSkuResult == null || matrixSkuResult.HasError)
                            {
                                continue;
                            }
                            listToGroup = matrixSkuResult.Result.ToList();
                        }

                        // With ConsiderStockUptoBackDatedEntry on, a sale may draw only from
                        // batches purchased on or before the bill date, with both dates compared
                        // in local time; re-adds keep every batch.
                        if (AppSettings.WebReporter.ConfigurationFactory.ConsiderStockUptoBackDatedEntry && !isReAdd)
                            if (listToGroup.Where(i => i.PurchaseDate.ToLocalTime() <= billDate.ToLocalTime()) != null)
                                listToGroup = listToGroup.Where(i => i.PurchaseDate.ToLocalTime() <= billDate.ToLocalTime()).ToList();

                        // A null or empty grouping leaves this line without any batch change.
                        var groupResult = GroupingHelper.GetGroupByResult(listToGroup, fieldsToGroup)?.ToList();

                        if (groupResult != null && groupResult.Count > 0)
                        {
                            IGrouping<string, SkuDetail> selectedGrouping = null;
                            // The group picked is the first one that contains the batch whose Id
                            // is the line's SkuId. A SkuId of 0 picks none, which sends the line
                            // to the single-batch path below.
                            foreach (var item in groupResult)
                            {
                                if (saleProduct.SkuId != 0 && item.Any(i => i.Id == saleProduct.SkuId))
                                {
                                    selectedGrouping = item;
                                    break;
                                }
                            }

                            // Returns, re-adds and sales whose batch group was not found change
                            // one batch directly, chosen as in the DoNotGroupBatches path. Only
                            // the batch is saved, since the product row was written above.
                            if (selectedGrouping == null || (((cartType == CartType.SalesReturn)) | isReAdd))
                            {
                                OperationResult<SkuDetail> skuDetailResult;
                                if (saleProduct.RowId != 0)
                                {
                                    skuDetailResult = await GetSkuDetailById(product.PreparationStatus == "Child" ? product.ParentItemCode : product.Id, saleProduct.RowId, syncEngine, token);
                                }
                                else if (saleProduct.SkuId != 0)
                                {
                                    skuDetailResult = await GetSkuDetailById(product.PreparationStatus == "Child" ? product.ParentItemCode : product.Id, saleProduct.SkuId, syncEngine, token);

                                }
                                else
                                {
                                    skuDetailResult = await GetSkuDetailById(product.PreparationStatus == "Child" ? product.ParentItemCode : product.Id, saleProduct.SkuNo, syncEngine, token);
                                }


                                if (skuDetailResult.HasError || skuDetailResult.Result == null)
                                {
                                    // This break abandons the stock updates for all later sale
                                    // lines.
                                    break;
                                }
                                SkuDetail skuDetail = skuDetailResult.Result.ToModel();

                                double actualQty = (saleProduct.ConversionId > 0) ? saleProduct.ConversionQuantityWithFree : saleProduct.QuantityWithFree;
                                if (product.PreparationStatus == "Child")
                                {
                                    actualQty *= product.ChildConversionFactor;
                                }
                                double skuQty = ((cartType == CartType.SalesReturn) | isReAdd) ? skuDetail.StockQuantity + (actualQty * saleProduct.Meters) : skuDetail.StockQuantity - (actualQty * saleProduct.Meters);
                                skuDetail.StockQuantity = skuQty;

                                lock (syncEngine.SQLiteConnection)
                                {
                                    syncEngine.SQLiteConnection.RunInTransaction(() =>
                                    {
                                        syncEngine.SQLiteConnection.UpdateWithChildren(skuDetail);
                                    });

                                    syncEngine.SQLiteConnection.Commit();
                                }
                            }
                            else
                            {
                                // A sale with a known group spreads its quantity across the
                                // group's batches. stockToReduce is in batch units: the converted
                                // quantity when a ConversionId is set, times Meters, and times
                                // ChildConversionFactor for Child items.
                                double stockToReduce = ((saleProduct.ConversionId > 0) ? saleProduct.ConversionQuantityWithFree
                                                                  : saleProduct.QuantityWithFree) * saleProduct.Meters;

                                if (product.PreparationStatus == "Child")
                                {
                                    stockToReduce *= product.ChildConversionFactor;
                                }

                                List<SkuDetail> skuDetailsList = new List<SkuDetail>();

                                foreach (var sku in selectedGrouping)
                                {
                                    if (sku != null)
                                    {
                                        // Only the selected group's batches, passed through
                                        // ToModel, become candidates for the draw.
                                        skuDetailList.Add(sku.ToModel());
                                    }
                                }

                                // Without negative stock, batches with zero or negative stock
                                // take no part in the draw.
                                if (!product.AllowNegativeStock)
                                    skuDetailList = skuDetailList.Where(i => i.StockQuantity > 0).ToList();

                                // Batches are drawn in the order GetSkuBasedOnConfiguration
                                // returns them, and each is saved as soon as its new stock is
                                // known. Example: needing 5 from A with 3 then B with 4, A drops
                                // to 0 leaving 2, then B drops to 2 and the loop stops.
                                foreach (var item in GroupingHelper.GetSkuBasedOnConfiguration(skuDetailList))
                                {
                                    var skuDetail = item;
                                    double newStock = 0;
                                    if (skuDetail.StockQuantity >= stockToReduce)
                                    {
                                        newStock = skuDetail.StockQuantity - stockToReduce;
                                        stockToReduce = 0;
                                    }
                                    else
                                    {
                                        // A batch already at zero or below gives nothing here; a
                                        // positive one is emptied and its stock comes off
                                        // stockToReduce.
                                        if (skuDetail.StockQuantity >= 0)
                                        {
                                            stockToReduce = stockToReduce - skuDetail.StockQuantity;
                                            newStock = 0;
                                            skuDetail.StockQuantity = newStock;
                                        }

                                        // When negative stock is allowed and no other batch in the
                                        // list still has stock, this batch takes the whole
                                        // remainder and goes below zero. Example: a single batch
                                        // of 3 asked for 5 ends at -2.
                                        if (!skuDetailList.Any(i => i.Id != item.Id && i.StockQuantity > 0) && product.AllowNegativeStock)
                                        {
                                            newStock = skuDetail.StockQuantity - stockToReduce;
                                            stockToReduce = 0;
                                        }
                                    }

                                    skuDetail.StockQuantity = newStock;

                                    lock (syncEngine.SQLiteConnection)
                                    {
                                        syncEngine.SQLiteConnection.RunInTransaction(() =>
                                        {
                                            syncEngine.SQLiteConnection.UpdateWithChildren(skuDetail);
                                        });

                                        syncEngine.SQLiteConnection.Commit();
                                    }

                                    // If the batches run out before stockToReduce reaches 0, the
                                    // remainder is not written to any batch.
                                    if (stockToReduce == 0)
                                    {
                                        break;
                                    }
                                }
                            }

                            selectedGrouping = null;
                        }
                    }
                }

                // Runs after the sale-line loop, including after an early break. Each serial on
                // the sale is matched by AId and LocationId. A return or re-add makes the serial
                // available and unused; any other cart type marks it used and unavailable. Serials
                // with no local row are skipped.
                Log.Info("Processing Serial item stock for return trans", null);
                foreach (var item in sale.SerialDetails)
                {
                    SerialNumberDetail serialNumberDetail = syncEngine.SQLiteConnection.Table<SerialNumberDetail>().FirstOrDefault(i => i.AId == item.AId && i.LocationId == item.LocationId);
                    if (serialNumberDetail != null)
                    {
                        serialNumberDetail.Used = !(((cartType == CartType.SalesReturn) | isReAdd));
                        serialNumberDetail.IsAvailable = ((cartType == CartType.SalesReturn) | isReAdd);

                        lock (syncEngine.SQLiteConnection)
                        {
                            syncEngine.SQLiteConnection.RunInTransaction(() =>
                            {
                                syncEngine.SQLiteConnection.UpdateWithChildren(serialNumberDetail);
                            });

                            syncEngine.SQLiteConnection.Commit();
                        }
                    }
                }

                // Result is true on any path that did not throw, including lines skipped or cut
                // short above; it stays false only when an exception was caught.
                result.Result = true;
            }
            catch (Exception ex)
            {
                var internalException = ExceptionHandler.Exception(ex, string.Empty);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
            }
            return result;
        }

        /// <summary>
        /// Moves stock live while a cart is edited, but only when PerformLocalReserveStock is on
        /// and only for Invoice or SuspendSale carts; other cases return true with no change. With
        /// isClear it puts back the quantities of the listed products, or of holdProducts when
        /// products is null. Otherwise it takes wantedQty minus oldStock from each product and its
        /// selected batch.
        /// </summary>
        public virtual async Task<OperationResult<bool>> UpdateProductStockAsync(List<Product> products, SyncEngine syncEngine
            , CartType cartType, CancellationToken token, double wantedQty, double oldStock, bool isClear = false, List<HoldProduct> holdProducts = null)
        {
            OperationResult<bool> result = new OperationResult<bool> { Result = false };

            try
            {
                if(!AppSettings.WebReporter.AppType.PerformLocalReserveStock)
                {
                    result.Result = true;
                    return result;
                }
                double qty = 0;

                if (cartType == CartType.Invoice || cartType == CartType.SuspendSale)
                {
                    if (!AppSettings.WebReporter.AppType.IsReserverStock)
                    {
                        if (!AppSettings.WebReporter.IsGlobalLiveStockEnabled)
                        {
                            result.Result = true;
                            return result;
                        }
                    }
                    if (isClear)
                    {
                        // Held lines are turned into products only when no product list was
                        // passed. Each one needs its product and a batch, matched by SkuNo when
                        // the hold line has one and by SkuId otherwise. The first failure stops
                        // the rebuild, keeping the lines gathered so far.
                        if (holdProducts != null && holdProducts.Count > 0 && products == null)
                        {
                            products = new List<Product>();
                            foreach (var holdProduct in holdProducts)
                            {
                                var productResult = await GetProuctByIdAsync(holdProduct.ProductId, syncEngine, token);
                                if (productResult.HasError || productResult.Result == null)
                                {
                                    break;
                                }

                                Product productDetails = productResult.Result.ToModel();
                                var skuDetailResult = !string.IsNullOrEmpty(holdProduct.SkuNo) ?
                                    productDetails.SkuDetails?.FirstOrDefault(i => i.SkuNo == holdProduct.SkuNo) :
                                    productDetails.SkuDetails?.FirstOrDefault(i => i.Id == holdProduct.SkuId);

                                if (skuDetailResult == null)
                                {
                                    break;
                                }

                                productDetails.SkuDetail = skuDetailResult;
                                productDetails.Quantity = holdProduct.Quantity;
                                // Each rebuilt entry carries the held Quantity and batch, which
                                // the restore loop below adds back.
                                products.Add(productDetails.ToModel());
                            }
                        }
                        // A null products list with no hold lines throws here and ends in the
                        // catch block.
                        foreach (var product in products)
                        {
                            // The first product that is not tracked, or that allows negative
                            // stock, ends the loop, so the products after it are not restored.
                            if (!product.IsInventoryTracking || product.AllowNegativeStock)
                            {
                                break;
                            }

                            Product productStockUpdate = syncEngine.SQLiteConnection.Find<Product>(product.Id);

                            if ("matrix".Equals(product.ProductType, StringComparison.OrdinalIgnoreCase))
                            {
                                // Quantity is added to the stored row read by Find, not to the
                                // copy in products.
                                productStockUpdate.TotalStock += product.Quantity;
                            }
                            else
                            {
                                productStockUpdate.Stock += product.Quantity;
                            }

                            lock (syncEngine.SQLiteConnection)
                            {
                                syncEngine.SQLiteConnection.RunInTransaction(() =>
                                {
                                    syncEngine.SQLiteConnection.Update(productStockUpdate);
                                });

                                syncEngine.SQLiteConnection.Commit();
                            }

                            SkuDetail stockUpdateSku = null;
                            // The batch is restored only when the product carries a selected
                            // SkuDetail; its stored row is read by Id before adding.
                            if (product.SkuDetail != null)
                            {
                                stockUpdateSku = syncEngine.SQLiteConnection.Find<SkuDetail>(product.SkuDetail.Id);
                                stockUpdateSku.StockQuantity += product.Quantity;
                                syncEngine.SQLiteConnection.Update(stockUpdateSku);
                            }

                            stockUpdateSku = null;
                        }
                    }
                    else
                    {
                        foreach (var product in products)
                        {
                            if (!product.IsInventoryTracking || product.AllowNegativeStock)
                            {
                                break;
                            }

                            Product productStockUpdate = syncEngine.SQLiteConnection.Find<Product>(product.Id);
                            // skuQtyToReduce is the change in wanted quantity. Example: raising a
                            // line from 3 to 5 (wantedQty 5, oldStock 3) takes 2 more, and
                            // lowering from 5 to 3 gives -2, which puts 2 back.
                            double skuQtyToReduce = wantedQty - oldStock;

                            if ("matrix".Equals(product.ProductType, StringComparison.OrdinalIgnoreCase))
                            {
                                qty = productStockUpdate.TotalStock - skuQtyToReduce;
                                productStockUpdate.TotalStock = qty;
                            }
                            else
                            {
                                qty = productStockUpdate.Stock - skuQtyToReduce;
                                productStockUpdate.Stock = qty;
                            }

                            syncEngine.SQLiteConnection.Update(productStockUpdate);

                            // The batch comes from the product's own SkuDetails, by Id when the
                            // selected SkuDetail has one and by SkuNo otherwise, so
                            // product.SkuDetail must be set. A missing batch ends the loop after
                            // the product row has already been written.
                            var skuDetailResult = product.SkuDetail.Id != 0 ? product.SkuDetails?.FirstOrDefault(i => i.Id == product.SkuDetail.Id) : product.SkuDetails?.FirstOrDefault(i => i.SkuNo == product.SkuDetail.SkuNo);

                            if (skuDetailResult == null)
                            {
                                break;
                            }

                            // oldStock is cleared after the first product, so every later product
                            // in the list is reduced by the full wantedQty. Example: with
                            // wantedQty 5 and oldStock 3, the first product loses 2 and the second
                            // loses 5.
                            oldStock = 0;

                            // The stored batch is read again by key, using Id or SkuNo when Id is
                            // 0, before the subtraction.
                            var skuDetailStockUpdate = skuDetailResult.Id != 0 ? syncEngine.SQLiteConnection.Find<SkuDetail>(skuDetailResult.Id) : syncEngine.SQLiteConnection.Find<SkuDetail>(skuDetailResult.SkuNo);

                            skuDetailStockUpdate.StockQuantity -= skuQtyToReduce;

                            syncEngine.SQLiteConnection.Update(skuDetailStockUpdate);
                        }
                    }
                }

                result.Result = true;
            }
            catch (Exception ex)
            {
                var internalException = ExceptionHandler.Exception(ex, string.Empty);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
            }
            return result;
        }

        /// <summary>
        /// Looks up a batch by its own Id together with the owning item id, so an Id that belongs
        /// to another item gives null.
        /// </summary>
        public virtual async Task<OperationResult<SkuDetail>> GetSkuDetailById(long productId, long skuId, SyncEngine syncEngine, CancellationToken token)
        {
            OperationResult<SkuDetail> result = new OperationResult<SkuDetail>();

            try
            {
                result.Result = syncEngine.SQLiteConnection.Table<SkuDetail>()?.FirstOrDefault(i => i.ItemId == productId && skuId == i.Id);
            }
            catch (Exception ex)
            {
                var internalException = ExceptionHandler.Exception(ex, string.Empty);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
            }
            return result;
        }

        /// <summary>
        /// Resolves a barcode through EasyBarcode, comparing with ToUpperInvariant on both sides.
        /// It then loads the item through GetProuctByIdAsync with the same return flag and attaches
        /// the EasyBarcode row to it. If that inner load fails, its error is not copied over:
        /// Result stays unassigned and InternalException is not set here.
        /// </summary>
        public virtual async Task<OperationResult<Product>> GetProductByEasyBarcodeAsync(string barcode, SyncEngine syncEngine, CancellationToken token, bool isItemwiseReturn = false)
        {
            OperationResult<Product> result = new OperationResult<Product>();

            try
            {
                EasyBarcode easyBarcode = syncEngine.SQLiteConnection.Table<EasyBarcode>().FirstOrDefault(i => i.Barcode.ToUpperInvariant() == barcode.ToUpperInvariant());
                if (easyBarcode != null)
                {
                    OperationResult<Product> productResult = await GetProuctByIdAsync(easyBarcode.ItemId, syncEngine, token, isItemwiseReturn);
                    if (!productResult.HasError && productResult.Result != null)
                    {
                        Product product = productResult.Result;
                        product.EasyBarcode = easyBarcode;
                        result.Result = product;
                    }
                }
            }
            catch (Exception ex)
            {
                var internalException = ExceptionHandler.Exception(ex, string.Empty);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
            }
            return result;
        }

        /// <summary>
        /// Finds the first active product whose Name equals name ignoring case. Unlike the alias
        /// lookup, the row is returned without loading its children. The return path adds the
        /// refundable, non-service test.
        /// </summary>
        public virtual async Task<OperationResult<Product>> GetProductByNameAsync(string name, SyncEngine syncEngine, CancellationToken token, bool isItemwiseReturn = false)
        {
            OperationResult<Product> result = new OperationResult<Product>();

            try
            {
                result.Result = isItemwiseReturn ? syncEngine.SQLiteConnection.Table<Product>()?.FirstOrDefault(p => p.Name.ToUpper() == name.ToUpper() && p.Status.ToUpper() == "ACTIVE" && p.AllowRefund == "Y" && p.ProductType != "Service") : syncEngine.SQLiteConnection.Table<Product>()?.FirstOrDefault(p => p.Name.ToUpper() == name.ToUpper() && p.Status.ToUpper() == "ACTIVE");
            }
            catch (Exception ex)
            {
                var internalException = ExceptionHandler.Exception(ex, string.Empty);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
            }
            return result;
        }

        /// <summary>
        /// Returns all active products with that alias, compared ignoring case, as bare rows; the
        /// list can be empty.
        /// </summary>
        public virtual async Task<OperationResult<List<Product>>> GetProductListByAliasNameAsync(string aliasName, SyncEngine syncEngine, CancellationToken token, bool isItemwiseReturn = false)
        {
            OperationResult<List<Product>> result = new OperationResult<List<Product>>();

            try
            {
                List<Product> product = isItemwiseReturn ? syncEngine.SQLiteConnection.Table<Product>()?.Where(p => p.AliasName.ToUpper() == aliasName.ToUpper() && p.Status.ToUpper() == "ACTIVE" && p.AllowRefund == "Y" && p.ProductType != "Service")?.ToList() : syncEngine.SQLiteConnection.Table<Product>()?.Where(p => p.AliasName.ToUpper() == aliasName.ToUpper() && p.Status.ToUpper() == "ACTIVE")?.ToList();
                result.Result = product;
                return result;
            }
            catch (Exception ex)
            {
                var internalException = ExceptionHandler.Exception(ex, string.Empty);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }
        }

        /// <summary>
        /// Sets serial-number rows after a cart change, with each product's SerialNumber.AId and
        /// LocationId picking the row. Used is cleared for every cart type, and IsAvailable is true
        /// only for returns, voids or re-adds. A product without a SerialNumber throws, leaving
        /// earlier rows already committed and the rest untouched.
        /// </summary>
        public virtual async Task<OperationResult<bool>> UpdateSerialItemDetails(List<Product> products, SyncEngine syncEngine, CartType cartType, bool isReAdd, CancellationToken token)
        {
            OperationResult<bool> result = new OperationResult<bool>();

            try
            {
                Log.Info("Processing Serial item stock for return trans", null);
                foreach (var item in products)
                {
                    SerialNumberDetail serialNumberDetail = syncEngine.SQLiteConnection.Table<SerialNumberDetail>().FirstOrDefault(i => i.AId == item.SerialNumber.AId && i.LocationId == item.LocationId);
                    if (serialNumberDetail != null)
                    {
                        serialNumberDetail.Used = false;
                        serialNumberDetail.IsAvailable = ((cartType == CartType.SalesReturn || cartType == CartType.Void) | isReAdd);

                        lock (syncEngine.SQLiteConnection)
                        {
                            syncEngine.SQLiteConnection.RunInTransaction(() =>
                            {
                                syncEngine.SQLiteConnection.UpdateWithChildren(serialNumberDetail);
                            });

                            syncEngine.SQLiteConnection.Commit();
                        }
                    }
                }

                result.Result = true;
            }
            catch (Exception ex)
            {
                var internalException = ExceptionHandler.Exception(ex, string.Empty);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
            }
            return result;
        }
    }
}
