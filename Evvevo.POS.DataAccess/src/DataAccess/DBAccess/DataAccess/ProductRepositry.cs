/*
 * Reads products, batches (SkuDetail), barcode mappings and translated names from the local SQLite
 * store of a SyncEngine, and writes stock changes back to it after sales, returns, holds and cart
 * edits. Every public method wraps its work in try/catch and reports failures through an
 * OperationResult carrying an InternalException instead of throwing. Most single-product lookups
 * reload the row with GetWithChildren and then pass it through UpdateModifierOptions. The text
 * search instead returns flat rows that SetItemDetails decorates for display.
 * UpdateProductStockAsync acts only when PerformLocalReserveStock is on, while
 * UpdateProductStockAfterTransactionAsync returns early when it is on, so for a given setting only
 * one of the two can change stock.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DataAccess.BusinessAccess.Vertical;
using Evvevo.POS.DataAccess.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Threading;
using System.Threading.Tasks;
using Evvevo.POS.Core.Exceptions;
using System.Linq.Expressions;
using SQLiteNetExtensions.Extensions;
using static Evvevo.POS.CoreHelper.DataBase.Models.Extensions;

namespace Evvevo.POS.DataAccess.DBAccess.DataAccess
{
    /// <summary>
    /// Implements IProductRepostory. Its only fields are three SQL fragments, and no method here
    /// reassigns them; the connection comes from the SyncEngine passed into each call.
    /// </summary>
    public class ProductRepositry : IProductRepostory
    {
        /// <summary>
        /// Appended to product queries so only rows whose Is_Stock_Available_In_Location is 1 come
        /// back. It has no leading space, so the text before it must end in a space or a closing
        /// parenthesis.
        /// </summary>
        string conditionForLocation = "AND Is_Stock_Available_In_Location = 1";
        /// <summary>
        /// Added by the search only when DontAllowItemIfEANCodeMapped is on; it keeps rows whose
        /// EAN_Availability is 0.
        /// </summary>
        string conditionForEanProducts = " AND EAN_Availability = 0";
        /// <summary>
        /// Applied to item-wise returns: keeps products whose allowRefund is 'Y' and drops
        /// services. The alias, EAN, SKU and easy-barcode lookups write the same test inline
        /// instead of using this field.
        /// </summary>
        string conditionForAllowRefund = " AND allowRefund = 'Y' AND productType <> 'Service'";

        /// <summary>
        /// This function Provide Product details for in searched text and catagory 
        /// </summary>
        /// <param name="name"></param>
        /// <param name="syncEngine"></param>
        /// <param name="token"></param>
        /// <returns>Product Models</returns>
        /// 
        public virtual async Task<OperationResult<IEnumerable<Product>>> GetProuctsBySearchAsync(
            string name,
            ProductSearchCatagory catagory,
            SyncEngine syncEngine,
            CancellationToken token,
            bool ignoreZeroStockConfig = false,
           bool isItemwiseReturn = false)
        {
            var operationResult = new OperationResult<IEnumerable<Product>>();

            try
            {

                // Leading spaces are trimmed only when the text also holds a non-space character.
                // So "  tea" becomes "tea", while "   " stays as it is and later falls into the
                // list-everything branch.
                if (!string.IsNullOrEmpty(name)
                   && name.StartsWith(" ")
                   && !string.IsNullOrWhiteSpace(name))
                {
                    name = name.TrimStart();
                }

                // Collects rows from the numeric code lookup and, when that finds none, from the
                // text search; both sets pass through SetItemDetails before being returned.
                List<Product> products = new List<Product>();


                // SQLite LIKE without wildcards acts as a case-insensitive equality for ASCII
                // text, so rows stored as 'Active' or 'ACTIVE' both match.
                var selectQuery = $"SELECT * FROM Product WHERE status like 'ACTIVE' ";

                selectQuery = $"{selectQuery}{conditionForLocation}";

                // The trailing space keeps the next appended fragment from being glued onto the
                // location condition.
                selectQuery += " ";

                //Don't allow products to pos
                if (AppSettings.WebReporter.ConfigurationFactory?.DontAllowItemIfEANCodeMapped ?? false)
                {

                    selectQuery += $"{conditionForEanProducts}";
                }

                if (isItemwiseReturn)
                {
                    selectQuery += $"{conditionForAllowRefund}";
                }

                string childCondition = AppSettings.WebReporter.CurrentBaseProduct.IsChildItem ? $" or preparationStatus = 'Child'" : string.Empty;
                // When DontShowZeroStockItem is on and the caller has not asked to ignore it, a
                // row passes if it is an assembly, is a child item when child items are enabled,
                // allows negative stock, is a service, or has stock left. Matrix products are
                // judged by totalStock and all others by stock. For example, a plain product with
                // stock 0 and allowNegativeStock 0 is dropped, while a matrix product with stock 0
                // and totalStock 4 is kept.
                var zeroStockCondition = (AppSettings.WebReporter.ConfigurationFactory.DontShowZeroStockItem && !ignoreZeroStockConfig) ? $" AND (preparationStatus = 'Assembly' {childCondition} or allowNegativeStock = 1 or (productType = 'Matrix' and totalStock <> 0) or (productType <> 'Matrix' and stock <> 0) or (productType = 'Service')) " : string.Empty;

                if (!AppSettings.WebReporter.CurrentBaseProduct.IsChildItem)
                {
                    // This runs even when the zero-stock filter above is empty, so child items are
                    // hidden whenever IsChildItem is off. ifnull turns a NULL preparationStatus
                    // into '', so those rows survive; a bare NULL <> 'Child' would evaluate to
                    // NULL and reject them.
                    zeroStockCondition += " AND ifnull(preparationStatus,'') <> 'Child'";
                }

                // Used only by the text query below; the numeric code query returns every match
                // without a cap.
                string limit = " LIMIT 50 ";
                long code = 0;

                // For an Id search the text is parsed up front. Text that is not a whole number
                // leaves code at 0, so the Id branch below then searches for id 0.
                if (catagory == ProductSearchCatagory.Id)
                {
                    long.TryParse(name, out code);
                }

                // Numeric text in any other category is first tried as a code. When
                // ScanOnlyByItemAliasName is on, that is a partial alias match; otherwise it is an
                // exact product id. For example, "1024" with the alias setting off runs "... AND
                // id = 1024" with no LIMIT.
                if (DoubleHelper.IsNumeric(name)
                    && catagory != ProductSearchCatagory.Id)
                {
                    bool convert = long.TryParse(name, out code);
                    string codeQuery = selectQuery;
                    codeQuery += " AND ";
                    var codeArgs = new List<object>();
                    if (AppSettings.WebReporter.ConfigurationFactory.ScanOnlyByItemAliasName)
                    {
                        codeQuery += $" aliasName like ? {zeroStockCondition}";
                        // Ranks aliases that start with the text ahead of aliases that only
                        // contain it. The two ? placeholders are bound in order to "%text%" and
                        // "text%".
                        codeQuery += $" order by case when aliasName like ? then 0 else 1 END ";
                        codeArgs.Add("%" + name + "%");
                        codeArgs.Add(name + "%");
                    }
                    else
                    {
                        // The id is a parsed long written into the SQL text, so no arguments are
                        // bound on this branch and codeArgs stays empty.
                        codeQuery += $" id = {code} {zeroStockCondition} ";
                    }

                    Log.Info("Products code full Query --- " + codeQuery, System.Reflection.MethodBase.GetCurrentMethod());

                    // Query maps each row's columns onto Product. The rows are flat: no related
                    // collections such as SkuDetails or ModifierGroups are loaded.
                    products.AddRange(syncEngine.SQLiteConnection.Query<Product>(codeQuery, codeArgs.ToArray()));

                }

                // The text search runs when the code lookup was skipped or returned nothing. So
                // numeric text that matches no id still gets a name, alias and EAN search.
                if (products.Count == 0)
                {
                    var query = selectQuery;
                    var queryArgs = new List<object>();
                    // Single quotes are dropped from the search text, so "O'Brien" is searched as
                    // "OBrien".
                    name = name.Replace("'", string.Empty); // Ignore single quote in query
                    if (string.IsNullOrWhiteSpace(name))
                    {
                        // Blank text lists every active, located product that passes the stock
                        // conditions, capped by the LIMIT added below.
                        query += zeroStockCondition;
                    }
                    else if (catagory == ProductSearchCatagory.Id)
                    {
                        // code was parsed before the numeric check, and that check skips Id
                        // searches, so this is the only lookup an Id search gets.
                        query += $" AND id = {code} {zeroStockCondition}";
                    }
                    else if (!string.IsNullOrEmpty(name) && name != " ")
                    {
                        // Matches the text anywhere in name, alias or EAN code. The ORDER BY then
                        // puts first the rows where any of the three starts with the text, so
                        // searching "tea" ranks "Tea Bag" above "Green Tea", and LIMIT 50 is
                        // applied after that ordering. Six arguments follow: three
                        // contains-patterns for the WHERE, then three starts-with patterns for the
                        // ORDER BY.
                        query += $" AND (name like ? or aliasName like ? or eanCode like ?) {zeroStockCondition}";
                        query += $"  order by case when (name like ? or aliasName like ? or eanCode like ?) THEN 0 else 1 END ";
                        string containsPattern = "%" + name + "%";
                        string startsWithPattern = name + "%";
                        queryArgs.Add(containsPattern);
                        queryArgs.Add(containsPattern);
                        queryArgs.Add(containsPattern);
                        queryArgs.Add(startsWithPattern);
                        queryArgs.Add(startsWithPattern);
                        queryArgs.Add(startsWithPattern);
                    }

                    // Appended after any ORDER BY, because SQLite requires LIMIT to come last.
                    query += limit;
                    Log.Info("Products full Query --- " + query, System.Reflection.MethodBase.GetCurrentMethod());
                    products.AddRange(syncEngine.SQLiteConnection.Query<Product>(query, queryArgs.ToArray()));

                }

                if (products.Count > 0)
                {
                    // Fills display-only fields on the rows; nothing is written back to the
                    // database.
                    SetItemDetails(products, syncEngine);
                }

                operationResult.Result = products;

                return operationResult;
            }
            catch (Exception exception)
            {
                // Errors are not rethrown. They are converted, logged with the calling method and
                // returned on the result, whose Result stays at its default. Callers inside this
                // class check HasError and a null Result before using a lookup. Every other method
                // here handles failures the same way.
                InternalException internalException = ExceptionHandler.Exception(exception, string.Empty);
                Log.Error(internalException, System.Reflection.MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }

        /// <summary>
        /// This function Provide Product details for Id passing
        /// </summary>
        /// <param name="id"></param>
        /// <param name="syncEngine"></param>
        /// <param name="token"></param>
        /// <returns>Product Models</returns>
        public virtual async Task<OperationResult<Product>> GetProuctByIdAsync(
            long id,
            SyncEngine syncEngine,
            CancellationToken token,
            bool isItemwiseReturn = false)
        {
            var operationResult = new OperationResult<Product>();
            try
            {
                Product? product;

                // GetWithChildren reads the row by primary key and, unlike Query or Table, also
                // loads its related collections.
                product = syncEngine.SQLiteConnection.GetWithChildren<Product>(id);
                // UpdateModifierOptions accepts a null product, so no separate check is needed
                // before calling it.
                UpdateModifierOptions(product, syncEngine);

                operationResult.Result = product;

                return operationResult;
            }
            catch (Exception exception)
            {
                InternalException internalException = ExceptionHandler.Exception(exception, string.Empty);
                Log.Error(internalException, System.Reflection.MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }
        /// <summary>
        /// Returns the first active, located product whose alias matches, fully loaded;
        /// isItemwiseReturn adds the refund and non-service test.
        /// </summary>
        public virtual async Task<OperationResult<Product>> GetProuctByAliasNameAsync(
            string aliasName,
            SyncEngine syncEngine,
            CancellationToken token,
            bool isItemwiseReturn = false)

        {
            var operationResult = new OperationResult<Product>();
            try
            {
                // The alias is bound without wildcards, so LIKE compares it against the whole
                // stored value, ignoring ASCII case. Any % or _ inside the alias still act as
                // wildcards.
                var query = $@"SELECT * FROM Product WHERE  status like 'ACTIVE' and aliasName like ? {conditionForLocation} ";

                if (isItemwiseReturn)
                {
                    query += " AND allowRefund = 'Y' AND productType <> 'Service' ";
                }

                // Only the first matching row is used. Its id is then reloaded with children, so
                // the related collections and modifier options come with it.
                var productResult = syncEngine.SQLiteConnection.Query<Product>(query, aliasName)?.FirstOrDefault();
                if (productResult != null)
                {
                    var product = syncEngine.SQLiteConnection.GetWithChildren<Product>(productResult.Id);
                    UpdateModifierOptions(product, syncEngine);
                    operationResult.Result = product;
                }
                return operationResult;
            }
            catch (Exception exception)
            {
                InternalException internalException = ExceptionHandler.Exception(exception, string.Empty);
                Log.Error(internalException, System.Reflection.MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }


        public virtual async Task<OperationResult<List<Product>>> GetProductListByAliasNameAsync(
            string aliasName,
            SyncEngine syncEngine,
            CancellationToken token,
            bool isItemwiseReturn = false)

        {
            var operationResult = new OperationResult<List<Product>>();
            try
            {
                var query = $@"SELECT * FROM Product WHERE  status like 'ACTIVE' and aliasName like ? {conditionForLocation} ";

                if (isItemwiseReturn)
                {
                    query += " AND allowRefund = 'Y' AND productType <> 'Service' ";
                }

                // Unlike the single-alias lookup, every match is returned. Each match costs one
                // extra GetWithChildren query, and no match yields an empty list rather than null.
                var productResult = syncEngine.SQLiteConnection.Query<Product>(query, aliasName);

                var final = new List<Product>();

                foreach (var item in productResult)
                {
                    Product prod = syncEngine.SQLiteConnection.GetWithChildren<Product>(item.Id);
                    UpdateModifierOptions(prod, syncEngine);
                    final.Add(prod);
                }
                operationResult.Result = final;

                return operationResult;
            }
            catch (Exception exception)
            {
                InternalException internalException = ExceptionHandler.Exception(exception, string.Empty);
                Log.Error(internalException, System.Reflection.MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }


        /// <summary>
        /// This function retunts all Product by ID
        /// </summary>
        /// <param name="productIdList"></param>
        /// <param name="syncEngine"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        /// 
        public virtual async Task<OperationResult<List<Product>>> GetItemByIdList(List<long> productIdList, SyncEngine syncEngine, CancellationToken token)
        {
            var operationResult = new OperationResult<List<Product>>();
            try
            {
                // Ids are joined as "1,2,3" into an IN list. An empty list gives "IN ()", which
                // SQLite accepts and which matches nothing. Rows come back flat, filtered only by
                // location and not by status.
                string idList = string.Join(",", productIdList);

                var query = $"SELECT * FROM Product WHERE id IN ({idList})";

                query += conditionForLocation;
                operationResult.Result = syncEngine.SQLiteConnection.Query<Product>(query).ToList();
            }
            catch (Exception exception)
            {
                InternalException internalException = ExceptionHandler.Exception(exception, string.Empty);
                Log.Error(internalException, System.Reflection.MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
            }
            return operationResult;
        }

        /// <summary>
        /// This function retunts Unicode Product by ID
        /// </summary>
        /// <param name="productIdList"></param>
        /// <param name="syncEngine"></param>
        /// <param name="token"></param>
        /// <returns></returns>

        public virtual async Task<OperationResult<List<UnicodeProduct>>> GetItemByID(List<long> productIdList, SyncEngine syncEngine, CancellationToken token)
        {
            var operationResult = new OperationResult<List<UnicodeProduct>>();
            try
            {
                var unicodeProducts = new List<UnicodeProduct>();
                // Adds one entry per id, in input order. An id with no UnicodeProduct row adds
                // null, so callers must expect null items in the list.
                foreach (var id in productIdList)
                {
                    unicodeProducts.Add(syncEngine.SQLiteConnection.Table<UnicodeProduct>().FirstOrDefault(i => i.ItemId == id));
                }
                if (unicodeProducts is not null)
                {
                    operationResult.Result = unicodeProducts;
                }
            }
            catch (Exception exception)
            {
                InternalException internalException = ExceptionHandler.Exception(exception, string.Empty);
                Log.Error(internalException, System.Reflection.MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
            return operationResult;
        }

        /// <summary>
        /// This function Provide Product details for EanCode passing
        /// </summary>
        /// <param name="name"></param>
        /// <param name="syncEngine"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public virtual async Task<OperationResult<List<Product>>> GetProuctListByEanCodeAsync(
            string name,
            SyncEngine syncEngine,
            CancellationToken token,
            bool isItemwiseReturn = false)

        {
            var operationResult = new OperationResult<List<Product>>();
            try
            {
                long code = 0;
                bool convert = long.TryParse(name, out code);
                // Stored EAN codes are trimmed before comparing, so codes saved with stray spaces
                // still match; the bound text itself is not trimmed.
                var query = $"SELECT * FROM Product WHERE (trim(eanCode) like ? ";
                if (convert)
                {
                    // Numeric text also matches a product id, so "00123" finds eanCode "00123" as
                    // well as id 123.
                    query += $" OR id = {code} ";
                }
                query += " ) ";

                if (isItemwiseReturn)
                {
                    query += $" {conditionForAllowRefund} ";
                }

                query += conditionForLocation;

                // Rows are returned flat. Unlike the search, this query has no status filter.
                var productResult = syncEngine.SQLiteConnection.Query<Product>(query, name)?.ToList();
                if (productResult != null)
                {
                    operationResult.Result = productResult;
                }
                return operationResult;
            }
            catch (Exception exception)
            {
                InternalException internalException = ExceptionHandler.Exception(exception, string.Empty);
                Log.Error(internalException, System.Reflection.MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }

        /// <summary>
        /// This function Provide Product details for EanCode passing
        /// </summary>
        /// <param name="name"></param>
        /// <param name="syncEngine"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public virtual async Task<OperationResult<Product>> GetProuctByEanCodeAsync(
            string name,
            SyncEngine syncEngine,
            CancellationToken token,
            bool isItemwiseReturn = false)

        {
            var operationResult = new OperationResult<Product>();
            try
            {
                long code = 0;
                // Non-numeric text leaves code at 0, so the id part of the test below compares
                // against 0.
                long.TryParse(name, out code);

                long productId;

                if (!isItemwiseReturn)
                {
                    // sqlite-net translates ToUpper into SQL, which gives a case-insensitive exact
                    // EAN match. The id alternative lets a typed product number work as well.
                    productId = syncEngine.SQLiteConnection.Table<Product>().FirstOrDefault(p => p.EanCode.ToUpper() == name.ToUpper() || p.Id == code)?.Id ?? 0;
                }
                else
                {
                    productId = syncEngine.SQLiteConnection.Table<Product>().FirstOrDefault(p => p.AllowRefund == "Y" && p.ProductType != "Service" && (p.EanCode.ToUpper() == name.ToUpper() || p.Id == code))?.Id ?? 0;
                }

                // Only a positive id triggers the full load. An unmatched code therefore returns a
                // result with a null Result and no error.
                if (productId > 0)
                {
                    var product = syncEngine.SQLiteConnection.GetWithChildren<Product>(productId);
                    UpdateModifierOptions(product, syncEngine);
                    operationResult.Result = product;
                }
                return operationResult;
            }
            catch (Exception exception)
            {
                InternalException internalException = ExceptionHandler.Exception(exception, string.Empty);
                Log.Error(internalException, System.Reflection.MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }


        /// <summary>
        /// This function Provide SKUdetails details for EanCode passing
        /// </summary>
        /// <param name="barcode"></param>
        /// <param name="syncEngine"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public virtual async Task<OperationResult<IList<SkuDetail>>> GetSkuDetailsListAsync(
            string barcode,
            long id,
            SyncEngine syncEngine,
            CancellationToken token)

        {
            var operationResult = new OperationResult<IList<SkuDetail>>();
            try
            {
                // Finds the EAN detail rows for the trimmed barcode and takes the price of the
                // first one. The batches returned are the item's SKUs priced at exactly that
                // value, compared as doubles.
                var query = "select * from EanCodeDetail where trim(barCode) like ? ";
                var codeDetailResult = syncEngine.SQLiteConnection.Query<EanCodeDetail>(query, barcode);
                double price = codeDetailResult.FirstOrDefault().Price;

                var sku = syncEngine.SQLiteConnection.Table<SkuDetail>().Where(s => s.ItemId == id && s.Price == price).ToList();

                operationResult.Result = sku;

                return operationResult;
            }
            catch (Exception exception)
            {
                InternalException internalException = ExceptionHandler.Exception(exception, string.Empty);
                Log.Error(internalException, System.Reflection.MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }


        /// <summary>
        /// This function Provide SKUdetails details for barcode passing
        /// </summary>
        /// <param name="barcode"></param>
        /// <param name="syncEngine"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public virtual async Task<OperationResult<SkuDetail?>> GetSkuDetailsByBarcodeAsync(
            string barcode,
            SyncEngine syncEngine,
            CancellationToken token)

        {
            var operationResult = new OperationResult<SkuDetail?>();
            try
            {
                // Case-insensitive exact match on the batch barcode; no match gives a null Result
                // without an error.
                var sku = syncEngine.SQLiteConnection.Table<SkuDetail>().FirstOrDefault(s => s.BarCode.ToUpper() == barcode.ToUpper());

                operationResult.Result = sku;

                return operationResult;
            }
            catch (Exception exception)
            {
                InternalException internalException = ExceptionHandler.Exception(exception, string.Empty);
                Log.Error(internalException, System.Reflection.MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }

        /// <summary>
        /// This function Provide Product details for SkuDetails passing
        /// </summary>
        /// <param name="sku"></param>
        /// <param name="syncEngine"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public virtual async Task<OperationResult<Product>> GetProductBySkuDetailsAsync(
            SkuDetail sku,
            SyncEngine syncEngine,
            CancellationToken token,
            bool isItemwiseReturn = false)

        {
            var operationResult = new OperationResult<Product>();
            try
            {
                long id = sku.ItemId;

                // For returns, only a refundable, non-service product is loaded; it is loaded
                // with its children, so the variant is attached below.
                Product? product = !isItemwiseReturn || syncEngine.SQLiteConnection.Table<Product>().FirstOrDefault(i => i.Id == id && i.AllowRefund == "Y" && i.ProductType != "Service") != null ? syncEngine.SQLiteConnection.GetWithChildren<Product>(id) : null;
                UpdateModifierOptions(product, syncEngine);
                // The variant is attached only for an active product that has at least one batch.
                // The loop keeps the last batch whose Id equals sku.Id.
                if (product != null && product.SkuDetails?.Count >= 1 && product.Status.ToUpper() == "ACTIVE")
                {
                    foreach (var s in product.SkuDetails)
                    {
                        if (s.Id == sku.Id)
                        {
                            product.SkuDetail = s;
                        }
                    }
                }

                operationResult.Result = product;

                return operationResult;
            }
            catch (Exception exception)
            {
                InternalException internalException = ExceptionHandler.Exception(exception, string.Empty);
                Log.Error(internalException, System.Reflection.MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }

        /// <summary>
        /// This function Provide Product Uni Code details for Id passing
        /// </summary>
        /// <param name="code"></param>
        /// <param name="syncEngine"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public virtual async Task<OperationResult<string?>?> GetProductUniCodeName(
                    long code,
                    SyncEngine syncEngine,
                    CancellationToken token)
        {
            var operationResult = new OperationResult<string?>();
            try
            {
                long id = code;

                // Takes the first UnicodeProduct for the item and returns its Name; when none
                // exists, Result is left null.
                UnicodeProduct? product = syncEngine.SQLiteConnection.Table<UnicodeProduct>().FirstOrDefault(p => p.ItemId == id);

                if (product != null)
                {
                    operationResult.Result = product.Name;
                }

                return operationResult;
            }
            catch (Exception exception)
            {
                InternalException internalException = ExceptionHandler.Exception(exception, string.Empty);
                Log.Error(internalException, System.Reflection.MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }

        /// <summary>
        /// This function returns unicode product Details by id
        /// </summary>
        /// <param name="products"></param>
        /// <param name="syncEngine"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public virtual async Task<OperationResult<List<UnicodeProduct>>> GetUnicodeProductListAsync(
            List<SaleProduct> products,
            SyncEngine syncEngine,
            CancellationToken cancellationToken)
        {
            var operationResult = new OperationResult<List<UnicodeProduct>>();
            try
            {
                var unicodeProducts = new List<UnicodeProduct>();

                foreach (SaleProduct saleProduct in products)
                {
                    // The same per-item lookup as GetItemByID, keyed by each sale line's product
                    // Id. Duplicate lines give duplicate entries, and items without a translation
                    // give null entries.
                    unicodeProducts.Add(syncEngine.SQLiteConnection.Table<UnicodeProduct>().FirstOrDefault(i => i.ItemId == saleProduct.Id));
                }
                if (unicodeProducts is not null)
                {
                    operationResult.Result = unicodeProducts;
                }
            }
            catch (Exception exception)
            {
                InternalException internalException = ExceptionHandler.Exception(exception, string.Empty);
                Log.Error(internalException, System.Reflection.MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
            return operationResult;
        }


        /// <summary>
        /// This function Provide Is Product Available
        /// </summary>
        /// <returns>Product Models</returns>
        public virtual async Task<OperationResult<bool>> GetProuctAvailableAsync(

            SyncEngine syncEngine,
            CancellationToken token)
        {
            var operationResult = new OperationResult<bool>();
            try
            {
                // Counts every row whatever its status or location, so any stored product yields
                // true.
                int productCount = syncEngine.SQLiteConnection.Table<Product>()?.Count() ?? 0;

                operationResult.Result = productCount > 0;

                return operationResult;
            }
            catch (Exception exception)
            {
                InternalException internalException = ExceptionHandler.Exception(exception, string.Empty);
                Log.Error(internalException, System.Reflection.MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }

        /// <summary>
        /// This function Provide Product details based on prepartion status
        /// </summary>
        /// <param name="prepartionStatus"></param>
        /// <param name="syncEngine"></param>
        /// <param name="token"></param>
        /// <returns>Product Models</returns>
        public virtual async Task<OperationResult<Product?>> GetProuctByPrepartionStatusAsync(
            string prepartionStatus, string productType,
            SyncEngine syncEngine,
            CancellationToken token)
        {
            var operationResult = new OperationResult<Product?>();
            try
            {
                // Takes the first product whose PreparationStatus equals the argument exactly,
                // then reloads it with children and modifier options.
                Product? product = syncEngine.SQLiteConnection.Table<Product?>()?.Where(p => p.PreparationStatus == prepartionStatus)?.FirstOrDefault();

                if (product != null)
                {
                    var productwithChildern = syncEngine.SQLiteConnection.GetWithChildren<Product>(product.Id);
                    UpdateModifierOptions(productwithChildern, syncEngine);
                    operationResult.Result = productwithChildern;
                }

                return operationResult;
            }
            catch (Exception exception)
            {
                InternalException internalException = ExceptionHandler.Exception(exception, string.Empty);
                Log.Error(internalException, System.Reflection.MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }

        /// <summary>
        /// This function Provide matrix Product details for the given ids, or all matrix products when none are given
        /// </summary>
        /// <param name="ids"></param>
        /// <param name="syncEngine"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public virtual async Task<OperationResult<IEnumerable<Product>>> GetMatrixProductsAsync(
           List<long> ids,
            SyncEngine syncEngine,
            CancellationToken token)

        {
            var operationResult = new OperationResult<IEnumerable<Product>>();
            try
            {
                // Given ids are loaded as they are, without checking their type; ids with no row
                // are left out. With a null or empty list, every product whose ProductType is
                // "matrix" in any letter case is loaded instead, at one extra query per product.
                if (ids != null &&
                    ids.Count > 0)
                {
                    List<Product> products = new List<Product>();
                    foreach (var id in ids)
                    {
                        var product = syncEngine.SQLiteConnection.GetWithChildren<Product>(id);
                        if (product != null)
                        {
                            UpdateModifierOptions(product, syncEngine);
                            products.Add(product);
                        }
                    }
                    operationResult.Result = products;
                }
                else
                {
                    var productResult = syncEngine.SQLiteConnection.Table<Product?>()?.Where(i => i.ProductType.ToUpper() == "matrix".ToUpper())?.ToList();
                    List<Product> products = new List<Product>();
                    if (productResult != null)
                    {
                        foreach (Product item in productResult)
                        {
                            var product = syncEngine.SQLiteConnection.GetWithChildren<Product>(item.Id);
                            if (product != null)
                            {
                                UpdateModifierOptions(product, syncEngine);
                                products.Add(product);
                            }
                        }
                    }
                    operationResult.Result = products;
                }


                return operationResult;
            }
            catch (Exception exception)
            {
                InternalException internalException = ExceptionHandler.Exception(exception, string.Empty);
                Log.Error(internalException, System.Reflection.MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }

        /// <summary>
        /// This function Provide Product details for EanCode passing of Product Detail.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="syncEngine"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public virtual async Task<OperationResult<Product>> GetProuctByEanCodeDetailAsync(
            string name,
            SyncEngine syncEngine,
            CancellationToken token,
            bool isItemwiseReturn = false)

        {
            var operationResult = new OperationResult<Product?>();
            try
            {
                // As in GetSkuDetailsListAsync, the barcode is matched against trimmed
                // EanCodeDetail barcodes, and only the first detail row is used.
                var query = "select * from EanCodeDetail where trim(barCode) like ? ";
                var codeDetailResult = syncEngine.SQLiteConnection.Query<EanCodeDetail>(query, name);
                EanCodeDetail? codeDetail = codeDetailResult?.FirstOrDefault();
                if (codeDetail != null)
                {
                    Product? eanProduct;

                    if (!isItemwiseReturn)
                    {
                        eanProduct = syncEngine.SQLiteConnection.GetWithChildren<Product>(codeDetail.ItemId);
                    }
                    else
                    {
                        // For returns the product comes from Table rather than GetWithChildren, so
                        // its related collections are not loaded. Only refundable, non-service
                        // items are found.
                        eanProduct = syncEngine.SQLiteConnection.Table<Product?>().FirstOrDefault(i => i.Id == codeDetail.ItemId && i.AllowRefund == "Y" && i.ProductType != "Service");
                    }

                    Product? temp = eanProduct;

                    // On either path the product must be active. The matched EAN detail row is
                    // then attached as SelectedEanCodeDetail.
                    if (temp != null && temp.Status.ToUpper() == "ACTIVE")
                    {
                        UpdateModifierOptions(temp, syncEngine);

                        temp.SelectedEanCodeDetail = codeDetail;
                        operationResult.Result = temp;
                    }
                }
                return operationResult;
            }
            catch (Exception exception)
            {
                InternalException internalException = ExceptionHandler.Exception(exception, string.Empty);
                Log.Error(internalException, System.Reflection.MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }



        /// <summary>
        /// This function Provide all sku details by active product.
        /// </summary>
        public virtual async Task<OperationResult<List<SkuDetail>?>> GetAllSkuDetail(
            long productId,
            SyncEngine syncEngine,
            CancellationToken token)
        {
            var operationResult = new OperationResult<List<SkuDetail>?>();
            try
            {
                // Returns all batches of the product, whatever their stock.
                var result = syncEngine.SQLiteConnection.Table<SkuDetail?>().Where(i => i.ItemId == productId).ToList();
                operationResult.Result = result;
            }
            catch (Exception exception)
            {
                InternalException internalException = ExceptionHandler.Exception(exception, string.Empty);
                Log.Error(internalException, System.Reflection.MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
            }
            return operationResult;
        }

        /// <summary>
        /// Matches a batch by product id and SkuNo. The overload below matches by batch Id instead,
        /// and the sale-stock code picks between them by which identifier the sale line carries.
        /// </summary>
        public virtual async Task<OperationResult<SkuDetail?>> GetSkuDetailById(
            long productId,
            string skuNo,
            SyncEngine syncEngine,
            CancellationToken token)
        {
            var operationResult = new OperationResult<SkuDetail?>();
            try
            {

                var result = syncEngine.SQLiteConnection.Table<SkuDetail?>()?.FirstOrDefault(i => i.ItemId == productId && skuNo == i.SkuNo);
                operationResult.Result = result;
            }
            catch (Exception exception)
            {
                InternalException internalException = ExceptionHandler.Exception(exception, string.Empty);
                Log.Error(internalException, System.Reflection.MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
            }
            return operationResult;
        }

        /// <summary>
        /// Matches by batch Id within the product. Both RowId and SkuId from a sale line are passed
        /// here.
        /// </summary>
        public virtual async Task<OperationResult<SkuDetail?>> GetSkuDetailById(
    long productId,
    long skuId,
    SyncEngine syncEngine,
    CancellationToken token)
        {
            var operationResult = new OperationResult<SkuDetail?>();
            try
            {

                var result = syncEngine.SQLiteConnection.Table<SkuDetail?>()?.FirstOrDefault(i => i.ItemId == productId && skuId == i.Id);
                operationResult.Result = result;
            }
            catch (Exception exception)
            {
                InternalException internalException = ExceptionHandler.Exception(exception, string.Empty);
                Log.Error(internalException, System.Reflection.MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
            }
            return operationResult;
        }


        /// <summary>
        /// This function update product stock after transaction.
        /// </summary>
        public virtual async Task<OperationResult<bool>> UpdateProductStockAfterTransactionAsync(
            Sale sale,
            SyncEngine syncEngine,
            CartType cartType,
            bool isReAdd,
            DateTime billDate,
            CancellationToken token)
        {
            // Result starts false and becomes true only when processing ends without an exception,
            // including the early configuration exits.
            var operationResult = new OperationResult<bool> { Result = false };
            try
            {
         
            LayoutRepositry layoutRepo = new LayoutRepositry();
            // The "batchSelection" layout decides which batch fields make batches count as one
            // group. The group-by fields are computed once and reused for every sale line. These
            // calls wait synchronously on .Result and run even when the method then returns early.
            var layoutResult = layoutRepo.FindUILayountNameAsync(syncEngine, "batchSelection", CancellationToken.None).Result;

            var uiLayout = layoutResult.Result;
            var layoutFields = layoutRepo.SortedLayoutFieldsAsync(uiLayout, CancellationToken.None).Result.Result;
            var fieldsToGroup = GroupingHelper.GetGroupByFields(layoutFields);

            List<SaleProduct?> saleProducts = sale.Products;
                bool allowNegativeStock = false;

                // With local reserve stock on, this method changes nothing, serial details
                // included; UpdateProductStockAsync is the method that acts under that setting.
                if (AppSettings.WebReporter.AppType.PerformLocalReserveStock)
                {
                    operationResult.Result = true;
                    return operationResult;
                }
                // Without reserve stock, stock is maintained here only when global live stock is
                // enabled.
                if (!AppSettings.WebReporter.AppType.IsReserverStock)
                {
                    if (!AppSettings.WebReporter.IsGlobalLiveStockEnabled)
                    {
                        operationResult.Result = true;
                        return operationResult;
                    }
                }
                // Each sale line is handled on its own. Product-level stock is adjusted first,
                // then batch stock, except for open items.
                foreach (var saleProduct in saleProducts)
                {
                    var productResult = await GetProuctByIdAsync(saleProduct.Id, syncEngine, token);
                    if (productResult.HasError || productResult.Result is null)
                    {
                        // Lines whose product cannot be loaded are skipped, and the loop continues
                        // with the next line.
                        continue;
                    }

                    var product = productResult.Result!.ToModel();

                    // Untracked products and services never change stock.
                    if (!product.IsInventoryTracking || product.ProductType == "Service")
                    {
                        continue;
                    }
                    // Read from the product here. A child item replaces it with its parent's
                    // setting below, and the batch distribution later reads this value.
                    allowNegativeStock = product.AllowNegativeStock;

                    // Matrix products keep their stock in TotalStock. With TotalStock 20,
                    // QuantityWithFree 3 and Meters 1, a sale leaves 17 and a return gives 23; no
                    // unit conversion is applied.
                    if ("matrix".Equals(product.ProductType, StringComparison.OrdinalIgnoreCase))
                    {
                        // Returns and re-adds add the quantity back, as in the other branches.
                        var newStock = cartType == CartType.SalesReturn || cartType == CartType.SalesOrderReturn || isReAdd ?
                            product.TotalStock + (saleProduct.QuantityWithFree * saleProduct.Meters) :
                            product.TotalStock - (saleProduct.QuantityWithFree * saleProduct.Meters);

                        product.TotalStock = newStock;
                    }
                    else if (product.PreparationStatus == "Child")
                    {
                        // A child item's stock is kept on its parent. The parent is loaded through
                        // the line's ParentItemcode, and its Stock is changed instead; if the
                        // parent cannot be loaded, the line is skipped.
                        var parentItemResult = await GetProuctByIdAsync(saleProduct.ParentItemcode, syncEngine, token);
                        if (parentItemResult.HasError || parentItemResult.Result is null)
                            continue;
                        var parentItem = parentItemResult.Result;
                        allowNegativeStock = parentItem.AllowNegativeStock;

                        // Returns and re-adds that have a unit conversion use the converted
                        // quantity, times its conversion factor for a return. Free units are not
                        // included here.
                        double actualQty = (cartType == CartType.SalesReturn || cartType == CartType.SalesOrderReturn || isReAdd) && saleProduct.ConversionId > 0 ? saleProduct.ConversionQuantity * (isReAdd ? 1 : saleProduct.ConversionFactor) : saleProduct.Quantity;

                        if (product.PreparationStatus == "Child")
                        {
                            // Converts child units into parent units by multiplying by
                            // ChildItemConversion over ParentItemConversion. For example, 4 child
                            // units with ChildItemConversion 3 and ParentItemConversion 1 move the
                            // parent by 12, times Meters.
                            actualQty = DoubleHelper.RoundedDouble(actualQty * (saleProduct.ChildItemConversion / saleProduct.ParentItemConversion));
                        }


                        var qty = cartType == CartType.SalesReturn || cartType == CartType.SalesOrderReturn || isReAdd ?
                            parentItem.Stock + (actualQty * (saleProduct.Meters)) :
                            parentItem.Stock - (actualQty * (saleProduct.Meters));

                        parentItem.Stock = qty;
                        // Serializes this write with other code that locks the same connection
                        // object. Commit follows RunInTransaction here, as in the other locked
                        // writes in this class.
                        lock (syncEngine.SQLiteConnection)
                        {
                            syncEngine.SQLiteConnection.RunInTransaction(() =>
                            {
                                syncEngine.SQLiteConnection.UpdateWithChildren(parentItem);
                            });
                            syncEngine.SQLiteConnection.Commit();
                        }

                    }
                    else
                    {
                        // Covers products that are neither matrix nor child. A return with a unit
                        // conversion adds ConversionQuantityWithFree × ConversionFactor, so 2
                        // boxes with factor 12 and Meters 1 add 24. A re-add uses factor 1, and a
                        // sale always subtracts QuantityWithFree × Meters.
                        double conversion = !isReAdd && (cartType == CartType.SalesReturn || cartType == CartType.SalesOrderReturn) ? saleProduct.ConversionFactor : 1;
                        var newStock = cartType == CartType.SalesReturn || cartType == CartType.SalesOrderReturn || isReAdd ?
                            product.Stock + ((saleProduct.ConversionId > 0 ? (saleProduct.ConversionQuantityWithFree * conversion) : saleProduct.QuantityWithFree) * saleProduct.Meters) :
                            product.Stock - (saleProduct.QuantityWithFree * saleProduct.Meters);

                        product.Stock = newStock;
                    }

                    // Child items were saved through their parent above, so only other products
                    // are written here.
                    if (product.PreparationStatus != "Child")
                    {
                        lock (syncEngine.SQLiteConnection)
                        {
                            syncEngine.SQLiteConnection.RunInTransaction(() =>
                            {
                                syncEngine.SQLiteConnection.UpdateWithChildren(product);
                            });
                            syncEngine.SQLiteConnection.Commit();
                        }
                    }

                    // With DoNotGroupBatches on, the stock moves on the single batch the sale line
                    // points to rather than being spread over a group. Open items skip batch stock
                    // entirely.
                    if (AppSettings.WebReporter.ConfigurationFactory.DoNotGroupBatches && !product.IsOpenItem)
                    {
                        OperationResult<SkuDetail?> skuDetailResult;

                        // The batch is looked up by RowId first, then SkuId, then SkuNo. Child
                        // items look up the parent's batches.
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

                        // A batch that cannot be found ends the whole loop over sale lines, so
                        // later lines keep their product and batch stock unchanged. Serial details
                        // below are still processed.
                        if (skuDetailResult.HasError || skuDetailResult.Result is null)
                        {
                            break;
                        }
                        var skuDetail = skuDetailResult.Result.ToModel();

                        // This batch quantity uses the with-free quantities, and returns with a
                        // conversion multiply by the conversion factor.
                        double actualQty = (cartType == CartType.SalesReturn || cartType == CartType.SalesOrderReturn || isReAdd) && saleProduct.ConversionId > 0 ? saleProduct.ConversionQuantityWithFree * (isReAdd ? 1 : saleProduct.ConversionFactor) : saleProduct.QuantityWithFree;
                        if (product.PreparationStatus == "Child")
                        {
                            actualQty = DoubleHelper.RoundedDouble(actualQty * (saleProduct.ChildItemConversion / saleProduct.ParentItemConversion));
                        }
                        var skuQty = cartType == CartType.SalesReturn || cartType == CartType.SalesOrderReturn || isReAdd ?
                            skuDetail.StockQuantity + (actualQty * (saleProduct.Meters)) :
                            skuDetail.StockQuantity - (actualQty * (saleProduct.Meters));

                        skuDetail.StockQuantity = skuQty;
                        lock (syncEngine.SQLiteConnection)
                        {
                            syncEngine.SQLiteConnection.RunInTransaction(() =>
                            {
                                // The product row is written again, together with the batch,
                                // inside one transaction.
                                syncEngine.SQLiteConnection.UpdateWithChildren(product);
                                syncEngine.SQLiteConnection.UpdateWithChildren(skuDetail);
                                
                            });
                            syncEngine.SQLiteConnection.Commit();
                        }
                    }
                    else if (!product.IsOpenItem)
                    {
                        // Child items draw their batches from the parent, so the parent's
                        // SkuDetails replace the child's list before grouping.
                        if (product.PreparationStatus == "Child")
                        {
                            var parentProductResult = await GetProuctByIdAsync(product.ParentItemCode, syncEngine, CancellationToken.None);
                            if (parentProductResult?.Result != null)
                            {
                                product.SkuDetails = parentProductResult.Result.SkuDetails.ToList();
                            }
                        }
                        var skuDetailList = new List<SkuDetail>();

                        var listToGroup = product.SkuDetails;
                        // For a matrix product, the candidate batches come from the matrix
                        // repository for the sale's matrix row whose RowNo equals this line's
                        // RowNo. The first lookup is read through .Result.Result, which blocks
                        // until it finishes. If the SKU lookup fails, the line is skipped.
                        if ("matrix".Equals(product.ProductType, StringComparison.OrdinalIgnoreCase))
                        {
                            var matrixRepositry = new MatrixRepositry();
                            SaleMatrixDetail? saleMatrixDetail = sale.MatrixDetails.FirstOrDefault(i => i.RowNo == saleProduct.RowNo);
                            var matrixDetailResult = matrixRepositry.GetMatrixDeatilBySaleIdAsync(saleMatrixDetail, syncEngine, token);
                            var matrixDetail = matrixDetailResult.Result.Result;

                            var matrixSkuResult = await matrixRepositry.GetMatrixSkuDeatilAsync(product, matrixDetail, syncEngine, token);
                            if (matrixSkuResult is null || matrixSkuResult.HasError)
                            {
                                continue;
                            }
                            listToGroup = matrixSkuResult.Result.ToList();
                        }

                        // With ConsiderStockUptoBackDatedEntry on, a sale or return draws only on
                        // batches purchased on or before the bill date, both compared in local
                        // time. Re-adds keep every batch.
                        if (AppSettings.WebReporter.ConfigurationFactory.ConsiderStockUptoBackDatedEntry && !isReAdd && listToGroup.Where(i => i.PurchaseDate.ToLocalTime() <= billDate.ToLocalTime()) != null)
                            listToGroup = listToGroup.Where(i => i.PurchaseDate.ToLocalTime() <= billDate.ToLocalTime()).ToList();

                        var groupResult = GroupingHelper.GetGroupByResult(listToGroup, fieldsToGroup)?.ToList();

                        if (groupResult != null && groupResult.Count > 0)
                        {
                            IGrouping<string, SkuDetail?>? selectedGrouping = null;
                            // Selects the group containing the batch the line was sold from, by
                            // SkuId. A line without a SkuId selects no group.
                            foreach (var item in groupResult)
                            {
                                if (saleProduct.SkuId != 0 && item.Any(i => i.Id == saleProduct.SkuId))
                                {
                                    selectedGrouping = item;
                                    break;
                                }
                            }
                            // The single-batch path is taken when no group was selected, for a
                            // sales return, for a sales-order return, or for a re-add. Only a
                            // plain sale from a selected group reaches the else branch, which
                            // spreads the quantity over that group's batches.
                            if (!(selectedGrouping != null && cartType != CartType.SalesReturn) || cartType == CartType.SalesOrderReturn || isReAdd)
                            {

                                OperationResult<SkuDetail?> skuDetailResult;

                                // Same lookup order as in the DoNotGroupBatches path: RowId, then
                                // SkuId, then SkuNo, using the parent's id for child items.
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

                                if (skuDetailResult.HasError || skuDetailResult.Result is null)
                                {
                                    // As above, a missing batch ends the loop over all remaining
                                    // sale lines.
                                    break;
                                }
                                var skuDetail = skuDetailResult.Result.ToModel();

                                double actualQty = (cartType == CartType.SalesReturn || cartType == CartType.SalesOrderReturn || isReAdd) && saleProduct.ConversionId > 0 ? saleProduct.ConversionQuantityWithFree * (isReAdd ? 1 : saleProduct.ConversionFactor) : saleProduct.QuantityWithFree;
                                if (product.PreparationStatus == "Child")
                                {
                                    actualQty = DoubleHelper.RoundedDouble(actualQty * (saleProduct.ChildItemConversion / saleProduct.ParentItemConversion));
                                }
                                var skuQty = cartType == CartType.SalesReturn || cartType == CartType.SalesOrderReturn || isReAdd ?
                                    skuDetail.StockQuantity + (actualQty * (saleProduct.Meters)) :
                                    skuDetail.StockQuantity - (actualQty * (saleProduct.Meters));

                                skuDetail.StockQuantity = skuQty;
                                lock (syncEngine.SQLiteConnection)
                                {
                                    syncEngine.SQLiteConnection.RunInTransaction(() =>
                                    {
                                        // Only the batch is written here, since product-level
                                        // stock was handled before this block.
                                        syncEngine.SQLiteConnection.UpdateWithChildren(skuDetail);
                                    });
                                    syncEngine.SQLiteConnection.Commit();
                                }
                            }
                            else
                            {
                                double conversion = !isReAdd && (cartType == CartType.SalesReturn || cartType == CartType.SalesOrderReturn) ? saleProduct.ConversionFactor : 1;
                                // The total to take from the group, in stock units, including free
                                // units and times Meters. For example, 3 units with Meters 2 gives
                                // 6.
                                double stockToReduce = (((cartType == CartType.SalesReturn || cartType == CartType.SalesOrderReturn || isReAdd) && saleProduct.ConversionId > 0 ? (saleProduct.ConversionQuantityWithFree * conversion) : saleProduct.QuantityWithFree) * saleProduct.Meters);


                                if (product.PreparationStatus == "Child")
                                {
                                    stockToReduce = DoubleHelper.RoundedDouble(stockToReduce * (saleProduct.ChildItemConversion / saleProduct.ParentItemConversion));
                                }

                                foreach (var sku in selectedGrouping)
                                {

                                    if (sku != null)
                                    {
                                        skuDetailList.Add(sku.ToModel());
                                    }
                                }

                                // Without negative stock, empty and negative batches are dropped
                                // before the quantity is distributed.
                                if (!allowNegativeStock)
                                    skuDetailList = skuDetailList.Where(i => i.StockQuantity > 0)?.ToList();

                                // Batches are consumed in the order GetSkuBasedOnConfiguration
                                // returns them, and each is saved as soon as it changes. For
                                // example, taking 7 from batches of 5 and 4 empties the first,
                                // leaving 2 still to take, then leaves the second at 2 and stops.
                                foreach (var item in GroupingHelper.GetSkuBasedOnConfiguration(skuDetailList))
                                {
                                    double newStock = 0;
                                    if (item.StockQuantity >= stockToReduce)
                                    {
                                        newStock = item.StockQuantity - stockToReduce;
                                        stockToReduce = 0;
                                    }
                                    else
                                    {
                                        if (item.StockQuantity >= 0)
                                        {
                                            stockToReduce -= item.StockQuantity;
                                            newStock = 0;
                                            item.StockQuantity = newStock;
                                        }

                                        // When negative stock is allowed and no other batch in the
                                        // list still has stock, the remainder is charged to this
                                        // batch. For example, a lone batch of 3 asked for 5 ends
                                        // at -2.
                                        if (!skuDetailList.Any(i => i.Id != item.Id && i.StockQuantity > 0) && allowNegativeStock)
                                        {
                                            newStock = item.StockQuantity - stockToReduce;
                                            stockToReduce = 0;
                                        }
                                    }

                                    item.StockQuantity = newStock;

                                    lock (syncEngine.SQLiteConnection)
                                    {
                                        syncEngine.SQLiteConnection.RunInTransaction(() =>
                                        {
                                            syncEngine.SQLiteConnection.UpdateWithChildren(item);
                                        });
                                        syncEngine.SQLiteConnection.Commit();
                                    }

                                    // Stops as soon as the full quantity has been placed.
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

                // serial item process here.
                Log.Info("Processing Serial item stock for return trans");
                // Each serial on the sale is found by AId and location. Used is cleared;
                // IsAvailable is set true after a return or re-add and false after a sale.
                foreach (var item in sale.SerialDetails)
                {
                    var serialNumberDetail = syncEngine.SQLiteConnection.Table<SerialNumberDetail>().FirstOrDefault(i => i.AId == item.AId && i.LocationId == item.LocationId);
                    if (serialNumberDetail != null)
                    {
                        serialNumberDetail.Used = false;
                        serialNumberDetail.IsAvailable = cartType == CartType.SalesReturn || cartType == CartType.SalesOrderReturn || isReAdd;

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

                // true means the loop finished without an exception, even if some lines were
                // skipped along the way.
                operationResult.Result = true;
            }
            catch (Exception exception)
            {
                InternalException internalException = ExceptionHandler.Exception(exception, string.Empty);
                Log.Error(internalException, System.Reflection.MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
            return operationResult;
        }

        /// <summary>
        /// This function updated the Product stock for return and deleting trans.
        /// </summary>
        public virtual async Task<OperationResult<bool>> UpdateProductStockAsync(List<Product?> products, SyncEngine syncEngine, CartType cartType, CancellationToken token, double wantedQty, double oldStock, bool isClear = false, List<HoldProduct?> holdProducts = null)
        {
            // Result stays false when an exception occurs; every other exit sets it to true.
            var operationResult = new OperationResult<bool> { Result = false };
            try
            {
                // Acts only under local reserve stock, the counterpart of the early exit in
                // UpdateProductStockAfterTransactionAsync.
                if (!AppSettings.WebReporter.AppType.PerformLocalReserveStock)
                {
                    operationResult.Result = true;
                    return operationResult;
                }
                var qty = 0d;
                // Only invoices and normal estimates move stock here; any other cart type just
                // returns true.
                if (cartType == CartType.Invoice || cartType == CartType.EstimateNormal)
                {
                    if (!AppSettings.WebReporter.AppType.IsReserverStock)
                    {
                        if (!AppSettings.WebReporter.IsGlobalLiveStockEnabled)
                        {
                            operationResult.Result = true;
                            return operationResult;
                        }
                    }

                    // Clearing gives reserved quantities back. Each line's Quantity is added to
                    // the product's Stock, or to TotalStock for matrix products, and to its
                    // selected batch.
                    if (isClear)
                    {
                        // When only held lines are passed, products are rebuilt from them. Each
                        // held line's product is loaded, its batch is picked by SkuNo or else by
                        // SkuId, and the held quantity is copied in. A held line whose product or
                        // batch cannot be found stops the building, so later held lines are not
                        // released.
                        if (holdProducts != null && holdProducts.Count > 0 && products == null)
                        {
                            products = new List<Product>();
                            foreach (var holdProduct in holdProducts)
                            {
                                var productResult = await GetProuctByIdAsync(holdProduct.ProductId, syncEngine, token);
                                if (productResult.HasError || productResult.Result is null)
                                {
                                    break;
                                }

                                var productDetails = productResult.Result.ToModel();
                                SkuDetail? skuDetailResult;
                                if (!string.IsNullOrEmpty(holdProduct.SkuNo))
                                {
                                    skuDetailResult = productDetails.SkuDetails?.FirstOrDefault(i => i.SkuNo == holdProduct.SkuNo);
                                }
                                else
                                {
                                    skuDetailResult = productDetails.SkuDetails?.FirstOrDefault(i => i.Id == holdProduct.SkuId);
                                }
                                if (skuDetailResult is null)
                                {
                                    break;
                                }
                                productDetails.SkuDetail = skuDetailResult;
                                productDetails.Quantity = holdProduct.Quantity;

                                products.Add(productDetails.ToModel());
                            }
                        }

                        foreach (var product in products)
                        {
                            // Untracked products and lines marked as sales-order discrepancies are
                            // skipped.
                            if (product.IsInventoryTracking && !product.IsSODiscrepancy && product.SODiscrepancyDetail == SODiscrepancyDetails.None)
                            {
                                // Find re-reads the stored row by primary key, so the addition
                                // applies to the current stored stock rather than to the copy
                                // passed in.
                                var productStockUpdate = syncEngine.SQLiteConnection.Find<Product>(product.Id);
                                if ("matrix".Equals(product.ProductType, StringComparison.OrdinalIgnoreCase))
                                {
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
                                SkuDetail? stockUpdateSku = null;
                                if (product.SkuDetail != null)
                                {
                                    // The batch is re-read by its Id and gets the same quantity
                                    // added back.
                                    stockUpdateSku = syncEngine.SQLiteConnection.Find<SkuDetail>(product.SkuDetail.Id);
                                    stockUpdateSku.StockQuantity += product.Quantity;
                                    syncEngine.SQLiteConnection.Update(stockUpdateSku);
                                }

                                stockUpdateSku = null;
                            }
                        }
                    }
                    else
                    {
                        // Without clearing, a line's cart quantity changed from oldStock to
                        // wantedQty, and only the difference is taken from stock.
                        foreach (var product in products)
                        {
                            if (!product.IsInventoryTracking)
                            {
                                // The first untracked product ends the loop, so any products after
                                // it are not adjusted.
                                break;
                            }

                            var productStockUpdate = syncEngine.SQLiteConnection.Find<Product>(product.Id);
                            // For wantedQty 5 and oldStock 3, the product and its batch lose 2. A
                            // negative difference, such as going from 5 to 2, puts 3 back.
                            var skuQtyToReduce = wantedQty - oldStock;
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

                            SkuDetail? skuDetailResult;
                            // The batch is found in the product's own SkuDetails list, by Id when
                            // the selected batch has one, otherwise by SkuNo. If none is found,
                            // the loop stops after the product row has already been updated.
                            if (product.SkuDetail != null && product.SkuDetail.Id != 0)
                            {
                                skuDetailResult = product.SkuDetails?.FirstOrDefault(i => i.Id == product.SkuDetail.Id);
                            }
                            else
                            {
                                skuDetailResult = product.SkuDetails?.FirstOrDefault(i => i.SkuNo == product.SkuDetail?.SkuNo);
                            }

                            if (skuDetailResult is null)
                            {
                                break;
                            }
                            // After the first line, the old quantity counts as 0, so any further
                            // product loses the full wantedQty.
                            oldStock = 0;

                            SkuDetail? skuDetailStockUpdate;
                            if (skuDetailResult.Id != 0)
                            {
                                skuDetailStockUpdate = syncEngine.SQLiteConnection.Find<SkuDetail>(skuDetailResult.Id);
                            }
                            else
                            {
                                skuDetailStockUpdate = syncEngine.SQLiteConnection.Find<SkuDetail>(skuDetailResult.SkuNo);
                            }

                            // The batch loses the same difference as the product.
                            skuDetailStockUpdate.StockQuantity -= skuQtyToReduce;
                            syncEngine.SQLiteConnection.Update(skuDetailStockUpdate);
                        }
                    }
                }
                operationResult.Result = true;
            }
            catch (Exception exception)
            {
                InternalException internalException = ExceptionHandler.Exception(exception, string.Empty);
                Log.Error(internalException, System.Reflection.MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
            return operationResult;
        }


        /// <summary>
        /// This function Provide  Product details for EasyBarcode passing of Product Detail.
        /// </summary>
        /// <param name="barcode"></param>
        /// <param name="syncEngine"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public virtual async Task<OperationResult<Product>> GetProductByEasyBarcodeAsync(
              string barcode,
              SyncEngine syncEngine,
              CancellationToken token,
              bool isItemwiseReturn = false)
        {
            var operationResult = new OperationResult<Product>();
            try
            {
                // Easy barcodes are matched exactly, ignoring case. The product is read flat from
                // Table, without children or modifier options, and the matched EasyBarcode is
                // attached to it.
                EasyBarcode? easyBarcode = syncEngine.SQLiteConnection.Table<EasyBarcode>().FirstOrDefault(i => i.Barcode.ToUpper() == barcode.ToUpper());
                if (easyBarcode is not null)
                {
                    var product = isItemwiseReturn ? syncEngine.SQLiteConnection.Table<Product>().FirstOrDefault(i => i.Id == easyBarcode.ItemId && i.AllowRefund == "Y" && i.ProductType != "Service") : syncEngine.SQLiteConnection.Table<Product>().FirstOrDefault(i => i.Id == easyBarcode.ItemId);
                    if (product is not null)
                    {
                        product.EasyBarcode = easyBarcode;
                        operationResult.Result = product;
                    }
                }
            }
            catch (Exception exception)
            {
                InternalException internalException = ExceptionHandler.Exception(exception, string.Empty);
                Log.Error(internalException, System.Reflection.MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
            return operationResult;
        }

        /// <summary>
        /// This function Provide  Product details for Name of Product.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="syncEngine"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public virtual async Task<OperationResult<Product>> GetProductByNameAsync(
              string name,
              SyncEngine syncEngine,
              CancellationToken token,
              bool isItemwiseReturn = false)
        {
            var operationResult = new OperationResult<Product>();
            try
            {
                // Exact, case-insensitive name match on active products; for returns the product
                // must also be refundable and not a service. The product is returned flat, without
                // children.
                operationResult.Result = isItemwiseReturn ? syncEngine.SQLiteConnection.Table<Product>()?.FirstOrDefault(p => p.Name.ToUpper() == name.ToUpper() && p.Status.ToUpper() == "ACTIVE" && p.AllowRefund == "Y" && p.ProductType != "Service") : syncEngine.SQLiteConnection.Table<Product>()?.FirstOrDefault(p => p.Name.ToUpper() == name.ToUpper() && p.Status.ToUpper() == "ACTIVE");
            }
            catch (Exception exception)
            {
                InternalException internalException = ExceptionHandler.Exception(exception, string.Empty);
                Log.Error(internalException, System.Reflection.MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
            return operationResult;
        }

        /// <summary>
        /// Applies the same serial status update as the end of
        /// UpdateProductStockAfterTransactionAsync, but driven by each product's SerialNumber and
        /// matched by AId alone, without a location.
        /// </summary>
        public virtual async Task<OperationResult<bool>> UpdateSerialItemDetails(List<Product?> products, SyncEngine syncEngine, CartType cartType, bool isReAdd, CancellationToken token)
        {
            var operationResult = new OperationResult<bool>();
            try
            {
                Log.Info("Processing Serial item stock for return trans");
                foreach (var item in products)
                {
                    var serialNumberDetail = syncEngine.SQLiteConnection.Table<SerialNumberDetail>().FirstOrDefault(i => i.AId == item.SerialNumber.AId);

                    if (serialNumberDetail != null)
                    {
                        serialNumberDetail.Used = false;
                        serialNumberDetail.IsAvailable = cartType == CartType.SalesReturn || cartType == CartType.SalesOrderReturn || isReAdd;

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
                operationResult.Result = true;
            }
            catch (Exception exception)
            {
                InternalException internalException = ExceptionHandler.Exception(exception, string.Empty);
                Log.Error(internalException, System.Reflection.MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
            return operationResult;
        }

        void SetItemDetails(List<Product> products, SyncEngine syncEngine)
        {
            // Matrix rows with Stock 0 show their TotalStock instead, so a matrix with TotalStock
            // 8 displays 8. The type test here is exact and case-sensitive.
            var productMatrix = products.Where(i => i.ProductType == "Matrix");
            foreach (var item in productMatrix)
            {
                if (item.Stock == 0)
                {
                    item.Stock = item.TotalStock;
                }
            }
            // Stock badges and images are set only in the Touch view.
            if (Evvevo.POS.Core.Settings.ConfigFileResolver.ConfigInfo.View == View.Touch)
            {
                foreach (var product in products)
                {
                    // Untracked and child items never show stock badges.
                    if (!product.IsInventoryTracking || product.PreparationStatus == "Child")
                    {
                        product.OutOfStockVisbility = Visibility.Collapsed;
                        product.LimitedStockVisbility = Visibility.Collapsed;
                    }
                    else if (!product.IsFavAdd && !string.Equals(product.ProductType, "matrix", StringComparison.OrdinalIgnoreCase) && product.Stock < 1)
                    {
                        // Out-of-stock applies to non-matrix items without IsFavAdd whose stock is
                        // below 1. It is shown only when ShowOutofStockVisibilityForItem is on.
                        product.OutOfStockVisbility = Evvevo.POS.Core.Settings.AppSettings.WebReporter.CurrentBaseProduct.ShowOutofStockVisibilityForItem ? Visibility.Visible : Visibility.Collapsed;
                    }
                    else if (!product.IsFavAdd && product.Stock >= 1 && product.Stock <= product.MinimumStock)
                    {
                        // Limited stock covers stock from 1 up to MinimumStock inclusive, for
                        // example Stock 3 with MinimumStock 5. Being an else-if, it never also
                        // marks an item that is already out of stock.
                        product.LimitedStockVisbility = Visibility.Visible;
                    }
                    // The image is loaded for every product in the Touch view, including ones
                    // without a badge.
                    product.ImageSource = ImageSourcHelper.GetBitmapImage(product, syncEngine);

                }
            }
        }

        /// <summary>
        /// Replaces product.ModifierOptions with the options loaded for each modifier group whose
        /// Status is exactly "Active" and that is not deleted. A null product, or one with no
        /// groups, is left untouched.
        /// </summary>
        void UpdateModifierOptions(Product? product, SyncEngine syncEngine)
        {
            if (product is not null
                && !product.ModifierGroups.IsNullOrEmpty())
            {
                List<ModifierOption> modifierOptions = new List<ModifierOption>();

                foreach (var item in product.ModifierGroups.Where(i => i.Status == "Active" && !i.IsDeleted))
                {
                    // Selects options whose Id equals the group's Id. The false argument loads
                    // them without following their relationships recursively.
                    modifierOptions.AddRange(syncEngine.SQLiteConnection.GetAllWithChildren<ModifierOption>(i => i.Id == item.Id, false));
                }

                product.ModifierOptions = modifierOptions;
            }
        }
    }
}
