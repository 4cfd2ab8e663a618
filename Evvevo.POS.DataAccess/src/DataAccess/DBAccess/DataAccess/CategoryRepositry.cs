/*
 * Reads and updates the point-of-sale catalogue held in the SQLite connection of a SyncEngine. It
 * returns categories that have items, active in-stock products filtered by application settings,
 * and paged product lists with stock badges and images, and it keeps the favourites grid. Each
 * public method wraps its work in an OperationResult; on an exception it builds an
 * InternalException, logs it, and returns with Result left at its default. GetProductsCount,
 * GetProductsCategoryWiseCount and GetProductsByIndex build the same SQL filter from
 * AppSettings.WebReporter flags. GetProductsByIndex and GetFavItems apply the same stock-badge
 * rules. Favourites are ItemFavourite slots ordered by Position: InsertProductToFavItem fills a
 * slot, DeleteProductToFavItem empties one and closes the gap, and GetFavItems reads the occupied
 * slots plus one empty slot through GetFavProducts.
 */
#region using

using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Platform.SyncEngine;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using SQLiteNetExtensions.Extensions;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using ImageSourcHelper = Evvevo.POS.DataAccess.Helpers.ImageSourcHelper;
#endregion

namespace Evvevo.POS.DataAccess.DBAccess.DataAccess
{
    /// <summary>
    /// Holds no state: every method is given the SyncEngine whose SQLiteConnection it uses, so one
    /// instance can serve any engine, and all public members are virtual so they can be overridden.
    /// </summary>
    public class CategoryRepositry
    {
        /// <summary>
        /// Returns only categories whose ItemCount is above zero, ordered by DisplayOrder; a table
        /// with no such rows gives an empty list rather than null.
        /// </summary>
        public virtual async Task<OperationResult<IEnumerable<Category>>> GetCategoriesAsync(SyncEngine syncEngine, CancellationToken token)
        {
            OperationResult<IEnumerable<Category>> operationResult = new OperationResult<IEnumerable<Category>>();
            try
            {
                operationResult.Result = syncEngine.SQLiteConnection
                                              .Table<Category>()
                                              ?.Where(i => i.ItemCount > 0)
                                              ?.OrderBy(i => i.DisplayOrder)
                                              ?.ToList();
                return operationResult;
            }
            catch (Exception e)
            {
                // On failure Result stays null and the caller receives an InternalException tagged
                // DB_CategoryRepoAccessError, which is also logged; callers must check
                // InternalException, because nothing is rethrown.
                InternalException internalException = ExceptionHandler.Exception(e, string.Empty, "", "", "", InternalExceptionType.Data, ErrorCode.DB_CategoryRepoAccessError, ExceptionType.ERROR, true);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }

        /// <summary>
        /// Lists the products of one category that are ACTIVE in any letter case and flagged as in
        /// stock for the location; unlike the other product queries it ignores the EAN, zero-stock
        /// and child-item settings.
        /// </summary>
        public virtual async Task<OperationResult<IEnumerable<Product>>> GetProductsByCategoryAsync(Category category, SyncEngine syncEngine, CancellationToken token)
        {
            OperationResult<IEnumerable<Product>> operationResult = new OperationResult<IEnumerable<Product>>();
            try
            {
                // A category Id of 0 skips the query entirely, so Result stays null instead of
                // becoming an empty list.
                if (category.Id != 0)
                {
                    operationResult.Result = syncEngine.SQLiteConnection
                                                  .Table<Product>()
                                                  ?.Where(i => i.CategoryId == category.Id && i.Status.ToUpper() == "ACTIVE" && i.IsStockAvailableInLocation == true)
                                                  ?.ToList();

                }
                return operationResult;
            }
            catch (Exception e)
            {
                InternalException internalException = ExceptionHandler.Exception(e, string.Empty, "", "", "", InternalExceptionType.Data, ErrorCode.DB_ProductAccessError, ExceptionType.ERROR, true);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }

        /// <summary>
        /// Counts the products that pass the same SQL filter as GetProductsByIndex, so a pager
        /// using both agrees on the total; every matching row is loaded and then counted in memory.
        /// </summary>
        public virtual async Task<OperationResult<int>> GetProductsCount(SyncEngine syncEngine, CancellationToken token, bool isItemWiseSalesReturn = false)
        {
            OperationResult<int> operationResult = new OperationResult<int>();
            try
            {
                // Base filter: LIKE with no wildcard works as an equality test that in SQLite
                // ignores ASCII case, so 'active' rows match too; the trailing space lets the next
                // clause be appended directly.
                string selectQuery = $@"SELECT * FROM Product WHERE status like 'ACTIVE' AND Is_Stock_Available_In_Location = 1 ";

                // When EAN-mapped items must not be offered, rows with EAN_Availability set are
                // removed from the count.
                if (AppSettings.WebReporter.ConfigurationFactory.DontAllowItemIfEANCodeMapped)
                {
                    selectQuery += "AND EAN_Availability = 0 ";
                }
                // For an item-wise sales return, service products are excluded; this clause is
                // appended last, after the stock clauses.
                string serviceItemQuery = isItemWiseSalesReturn == true ? " AND (productType <> 'Service') " : string.Empty;
                // A Child row can pass the zero-stock test whatever its stock only when child
                // items are shown.
                string childCondition = AppSettings.WebReporter.CurrentBaseProduct.IsChildItem ? " or preparationStatus = 'Child'" : string.Empty;
                // The zero-stock rule is read from DontShowZeroStockItem, as in the other two
                // queries. When on, a product passes if it is an assembly, optionally a child,
                // allows negative stock, is a service, or has nonzero stock; matrix items use
                // totalStock and others use stock.
                string zeroStockCondition = AppSettings.WebReporter.ConfigurationFactory.DontShowZeroStockItem ? " AND (preparationStatus = 'Assembly' " + childCondition + " or allowNegativeStock = 1 or (productType = 'Matrix' and totalStock <> 0) or (productType <> 'Matrix' and stock <> 0) or (productType = 'Service')) " : string.Empty;

                // When child items are hidden, Child rows are excluded outright. ifnull turns a
                // NULL status into '' so those rows still pass, because NULL <> 'Child' evaluates
                // to NULL and would drop them. Example: with both settings off and IsChildItem
                // false, the query is the base filter plus only this clause.
                if (!AppSettings.WebReporter.CurrentBaseProduct.IsChildItem)
                {
                    zeroStockCondition += @" AND ifnull(preparationStatus,'') <> 'Child'";
                }

                string query = selectQuery;
                query += zeroStockCondition;
                query += serviceItemQuery;


                // The ?? 0 gives a count of zero if the query result is null.
                operationResult.Result = syncEngine.SQLiteConnection
                                              .Query<Product>(query)?.Count() ?? 0;
                return operationResult;
            }
            catch (Exception e)
            {
                InternalException internalException = ExceptionHandler.Exception(e, string.Empty, "", "", "", InternalExceptionType.Data, ErrorCode.DB_ProductAccessError, ExceptionType.ERROR, true);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }

        /// <summary>
        /// Applies the same filter as GetProductsCount, then narrows to category.Id in memory after
        /// loading every filtered row; here an Id of 0 matches only products whose CategoryId is 0,
        /// whereas in GetProductsByIndex 0 means all categories.
        /// </summary>
        public virtual async Task<OperationResult<int>> GetProductsCategoryWiseCount(Category category, SyncEngine syncEngine, CancellationToken token, bool isItemWiseSalesReturn = false)
        {
            OperationResult<int> operationResult = new OperationResult<int>();
            try
            {
                // This block repeats GetProductsCount clause for clause; keep the three copies
                // identical or counts and pages will disagree.
                string selectQuery = $@"SELECT * FROM Product WHERE status like 'ACTIVE' AND Is_Stock_Available_In_Location = 1 ";

                if (AppSettings.WebReporter.ConfigurationFactory.DontAllowItemIfEANCodeMapped)
                {
                    selectQuery += "AND EAN_Availability = 0 ";
                }

                string serviceItemQuery = isItemWiseSalesReturn == true ? " AND (productType <> 'Service') " : string.Empty;
                string childCondition = AppSettings.WebReporter.CurrentBaseProduct.IsChildItem ? " or preparationStatus = 'Child'" : string.Empty;
                string zeroStockCondition = AppSettings.WebReporter.ConfigurationFactory.DontShowZeroStockItem ? " AND (preparationStatus = 'Assembly' " + childCondition + " or allowNegativeStock = 1 or (productType = 'Matrix' and totalStock <> 0) or (productType <> 'Matrix' and stock <> 0) or (productType = 'Service')) " : string.Empty;

                if (!AppSettings.WebReporter.CurrentBaseProduct.IsChildItem)
                {
                    zeroStockCondition += @" AND ifnull(preparationStatus,'') <> 'Child'";
                }

                string query = selectQuery;
                query += zeroStockCondition;
                query += serviceItemQuery;
                operationResult.Result = syncEngine.SQLiteConnection
                                              .Query<Product>(query)?.Where(i=>i.CategoryId == category.Id)?.Count() ?? 0;
                return operationResult;
            }
            catch (Exception e)
            {
                InternalException internalException = ExceptionHandler.Exception(e, string.Empty, "", "", "", InternalExceptionType.Data, ErrorCode.DB_ProductAccessError, ExceptionType.ERROR, true);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }

        /// <summary>
        /// Returns one page of filtered products sorted by Name, each with its stock badges and
        /// image set; skip and limit count rows, so skip 20 with limit 10 gives the 21st to 30th
        /// products in name order.
        /// </summary>
        public virtual async Task<OperationResult<IEnumerable<Product>>> GetProductsByIndex(Category category, int limit, int skip, SyncEngine syncEngine, CancellationToken token, bool isItemWiseSalesReturn = false)
        {
            OperationResult<IEnumerable<Product>> operationResult = new OperationResult<IEnumerable<Product>>();
            try
            {
                var initialProducts = new List<Product>();
                string selectQuery = $@"SELECT * FROM Product WHERE status like 'ACTIVE' AND Is_Stock_Available_In_Location = 1 ";

                if (AppSettings.WebReporter.ConfigurationFactory.DontAllowItemIfEANCodeMapped)
                {
                    selectQuery += "AND EAN_Availability = 0 ";
                }

                string serviceItemQuery = isItemWiseSalesReturn == true ? " AND (productType <> 'Service') " : string.Empty;
                string childCondition = AppSettings.WebReporter.CurrentBaseProduct.IsChildItem ? " or preparationStatus = 'Child'" : string.Empty;
                string zeroStockCondition = AppSettings.WebReporter.ConfigurationFactory.DontShowZeroStockItem ? " AND (preparationStatus = 'Assembly' " + childCondition + " or allowNegativeStock = 1 or (productType = 'Matrix' and totalStock <> 0) or (productType <> 'Matrix' and stock <> 0) or (productType = 'Service')) " : string.Empty;

                if (!AppSettings.WebReporter.CurrentBaseProduct.IsChildItem)
                {
                    zeroStockCondition += @" AND ifnull(preparationStatus,'') <> 'Child'";
                }

                string query = selectQuery;
                query += zeroStockCondition;
                query += serviceItemQuery;
                // Id 0 pages through all filtered products; any other Id filters by category
                // before Skip and Take, so offsets count within that category only.
                if (category.Id == 0)
                {
                    initialProducts.AddRange(syncEngine.SQLiteConnection
                                              .Query<Product>(query)?.ToArray()?.OrderBy(i => i.Name)?.Skip(skip)?.Take(limit));
                }
                else
                {
                    initialProducts.AddRange(syncEngine.SQLiteConnection
                                                  .Query<Product>(query)?.ToArray()?.OrderBy(i => i.Name)?.Where(i=>i.CategoryId == category.Id)?.Skip(skip)?.Take(limit));
                }
                // An empty page leaves Result null rather than an empty list, so a caller reading
                // past the end receives null.
                if (initialProducts.Count > 0)
                {
                    operationResult.Result = initialProducts;
                }
                foreach (Product product in initialProducts)
                {
                    // Badge rules, checked in order: untracked or Child products get no badge;
                    // otherwise a real product (IsFavAdd false) that is not a matrix and has Stock
                    // below 1 gets the out-of-stock badge, shown or collapsed by setting;
                    // otherwise a Stock from 1 up to MinimumStock gets the limited badge. Example:
                    // Stock 3 with MinimumStock 5 shows limited, and a matrix with Stock 0 gets no
                    // badge.
                    if (product.IsInventoryTracking == false || product.PreparationStatus == "Child")
                    {
                        product.OutOfStockVisbility = Visibility.Hidden;
                        product.LimitedStockVisbility = Visibility.Hidden;
                    }
                    else if (product.IsFavAdd == false && !string.Equals(product.ProductType, "matrix", StringComparison.OrdinalIgnoreCase) && product.Stock < 1)
                    {
                        product.OutOfStockVisbility = AppSettings.WebReporter.CurrentBaseProduct.ShowOutofStockVisibilityForItem ? Visibility.Visible : Visibility.Collapsed;
                    }
                    else if (product.IsFavAdd == false && product.Stock >= 1 && product.Stock <= product.MinimumStock)
                    {
                        product.LimitedStockVisbility = Visibility.Visible;
                    }

                    // The image is resolved for every product on the page after its badges are
                    // set.
                    product.ImageSource = ImageSourcHelper.GetBitmapImage(product, syncEngine);

                }

                return operationResult;
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, "", "", "", InternalExceptionType.Data, ErrorCode.DB_ProductAccessError, ExceptionType.ERROR, true);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }


        /// <summary>
        /// Puts a product into the favourite slot with Id favId, replacing any product already
        /// there, and leaves Position unchanged; if no slot has that Id, nothing is written and
        /// Result stays false.
        /// </summary>
        public virtual async Task<OperationResult<bool>> InsertProductToFavItem(long favId, Product product, SyncEngine syncEngine, CancellationToken token)
        {
            OperationResult<bool> operationResult = new OperationResult<bool>();
            try
            {
                ItemFavourite itemFavourite = syncEngine.SQLiteConnection.Table<ItemFavourite>().FirstOrDefault(i => i.Id == favId);
                if (itemFavourite != null)
                {
                    itemFavourite.ItemId = product.Id; //Add Product Id
                    // IsChanged is set to true before saving, as on every favourite write in this
                    // class.
                    itemFavourite.IsChanged = true;
                    // With recursive set to true, SQLiteNetExtensions saves the slot together with
                    // its related child objects.
                    syncEngine.SQLiteConnection.InsertOrReplaceWithChildren(itemFavourite, recursive: true);
                    operationResult.Result = true;
                }
                return operationResult;
            }
            catch (Exception e)
            {
                InternalException internalException = ExceptionHandler.Exception(e, string.Empty, "", "", "", InternalExceptionType.Data, ErrorCode.DB_ProductAccessError, ExceptionType.ERROR, true);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }

        /// <summary>
        /// Empties the slot named by product.FavId and closes the gap: occupied slots after it move
        /// up one position, and the emptied slot takes the position just after them. Example:
        /// removing position 2 while slots 3 and 5 are occupied renumbers those to 2 and 3, and the
        /// emptied slot becomes 4.
        /// </summary>
        public virtual async Task<OperationResult<bool>> DeleteProductToFavItem(Product product, SyncEngine syncEngine, CancellationToken token)
        {
            OperationResult<bool> operationResult = new OperationResult<bool>();
            try
            {
                ItemFavourite itemFavourite = syncEngine.SQLiteConnection.Table<ItemFavourite>().FirstOrDefault(i => i.Id == product.FavId);
                // Only occupied slots (ItemId above 0) are renumbered, and empty slots keep their
                // positions; this query is lazy and runs again on each enumeration.
                IEnumerable<ItemFavourite> positionList = syncEngine.SQLiteConnection.Table<ItemFavourite>().Where(i => i.Position > itemFavourite.Position && i.ItemId > 0);
                // Running counter that starts at the removed slot's position and ends one past the
                // last renumbered slot; with nothing to shift it stays at the removed slot's own
                // position.
                int itemPosition = itemFavourite.Position;
                if (positionList.Count() > 0)
                {
                    // New positions are handed out in the order these rows are enumerated.
                    ItemFavourite[] itemFavourites = positionList.ToArray();
                    foreach (ItemFavourite itemF in itemFavourites)
                    {
                        itemF.Position = itemPosition;
                        itemF.IsChanged = true;
                        itemPosition++;
                    }
                    // Rebinding to the array makes the save write these edited objects instead of
                    // re-running the query and getting fresh, unedited rows.
                    positionList = itemFavourites;
                    // Locking the connection object keeps other code that locks it from
                    // interleaving while the renumbered rows are written in one transaction.
                    lock (syncEngine.SQLiteConnection)
                    {
                        syncEngine.SQLiteConnection.RunInTransaction(() =>
                        {
                            syncEngine.SQLiteConnection.InsertOrReplaceAllWithChildren(positionList, recursive: true);
                        });
                        syncEngine.SQLiteConnection.Commit();
                    }

                }
                // Setting ItemId to 0 marks the slot as empty; it is saved on its own, outside the
                // lock and transaction above.
                if (itemFavourite != null)
                {
                    itemFavourite.ItemId = 0; //Remove Product Id
                    itemFavourite.Position = itemPosition;
                    itemFavourite.IsChanged = true;
                    syncEngine.SQLiteConnection.InsertOrReplaceWithChildren(itemFavourite, recursive: true);
                    operationResult.Result = true;
                }

                return operationResult;
            }
            catch (Exception e)
            {
                InternalException internalException = ExceptionHandler.Exception(e, string.Empty, "", "", "", InternalExceptionType.Data, ErrorCode.DB_ProductAccessError, ExceptionType.ERROR, true);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }

        /// <summary>
        /// Builds the favourites grid: every occupied slot plus one empty slot that serves as the
        /// add tile, each turned into a Product and sorted by Position.
        /// </summary>
        public virtual async Task<OperationResult<IEnumerable<Product>>> GetFavItems(SyncEngine syncEngine, CancellationToken token, bool isItemWiseSalesReturn = false)
        {
            OperationResult<IEnumerable<Product>> operationResult = new OperationResult<IEnumerable<Product>>();
            try
            {
                ConcurrentBag<Task<Product>> taskProductList = new ConcurrentBag<Task<Product>>();

                List<Product> resultProducts = new List<Product>();

                //to get added Favorite Products
                IEnumerable<ItemFavourite> itemFavourites = syncEngine.SQLiteConnection.Table<ItemFavourite>()?.Where(i => i.ItemId > 0);


                // With 1 to 39 occupied slots, the slot one past the highest occupied Position is
                // appended as the add tile; occupied positions 1, 2 and 4, for example, append
                // position 5. At exactly 40 no empty slot is added. If no row has that position,
                // null is appended and GetFavProducts turns it into a placeholder.
                if (itemFavourites != null && itemFavourites.Count() > 0 && itemFavourites.Count() != 40)
                {
                    int position = itemFavourites.Max(i => i.Position) + 1;
                    var itemFavourite = syncEngine.SQLiteConnection.Table<ItemFavourite>()?.FirstOrDefault(i => i.Position == position);
                    var itemFavouriteList = itemFavourites.ToList();
                    itemFavouriteList.Add(itemFavourite);
                    itemFavourites = itemFavouriteList;
                }
                else if (itemFavourites == null || itemFavourites.Count() <= 0)
                {
                    var itemFavourite = syncEngine.SQLiteConnection.Table<ItemFavourite>()?.FirstOrDefault(i => i.Position == 1);
                    itemFavourites = new List<ItemFavourite>() { itemFavourite };
                }

                if (itemFavourites != null)
                {
                    // Slots are converted in parallel; the ConcurrentBag accepts concurrent adds
                    // but keeps no order, which is why the list is sorted by Position afterwards.
                    Parallel.ForEach(itemFavourites, (product) =>
                    {
                        Task<Product> task = GetFavProducts(product, syncEngine, token, isItemWiseSalesReturn);
                        taskProductList.Add(task);
                    });
                }
                // Result blocks until each conversion is done; null results, which are service
                // items skipped for a sales return, are dropped.
                foreach (var tresult in taskProductList)
                {
                    if (tresult.Result != null)
                    {
                        resultProducts.Add(tresult.Result);
                    }
                }

                // The sort restores grid order using the slot Position that GetFavProducts copied
                // onto each product.
                resultProducts = resultProducts?.OrderBy(o => o.Position)?.ToList();

                if (resultProducts != null)
                {
                    // These are the same badge rules as in GetProductsByIndex; placeholders have
                    // IsFavAdd set to true, so the out-of-stock and limited branches skip them.
                    foreach (Product product in resultProducts)
                    {
                        if (product.IsInventoryTracking == false || product.PreparationStatus == "Child")
                        {
                            product.OutOfStockVisbility = Visibility.Hidden;
                            product.LimitedStockVisbility = Visibility.Hidden;
                        }
                        else if (product.IsFavAdd == false && !string.Equals(product.ProductType, "matrix", StringComparison.OrdinalIgnoreCase) && product.Stock < 1)
                        {
                            product.OutOfStockVisbility = AppSettings.WebReporter.CurrentBaseProduct.ShowOutofStockVisibilityForItem ? Visibility.Visible : Visibility.Collapsed;
                        }
                        else if (product.IsFavAdd == false && product.Stock >= 1 && product.Stock <= product.MinimumStock)
                        {
                            product.LimitedStockVisbility = Visibility.Visible;
                        }

                        product.ImageSource = ImageSourcHelper.GetBitmapImage(product, syncEngine);
                    }
                }

                // Result is an empty list, not null, when every slot was skipped.
                operationResult.Result = resultProducts;
                return operationResult;
            }
            catch (Exception e)
            {
                InternalException internalException = ExceptionHandler.Exception(e, string.Empty, "", "", "", InternalExceptionType.Data, ErrorCode.DB_ProductAccessError, ExceptionType.ERROR, true);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }

        /// <summary>
        /// Maps one slot to a Product: a null slot, an empty slot or a slot whose product row is
        /// missing becomes a placeholder with IsFavAdd set, and an occupied slot yields the stored
        /// product with IsAddesAsFav set. Position and FavId are copied in each case so the grid
        /// can order and edit slots. The method awaits nothing, so it returns an already completed
        /// task.
        /// </summary>
        private async Task<Product> GetFavProducts(ItemFavourite favourite, SyncEngine syncEngine, CancellationToken token, bool isItemWiseSalesReturn = false)
        {
            Product product = new Product();
            if (favourite == null)
            {
                product.IsFavAdd = true;
                product.Position = 1;
                // A null slot becomes a placeholder fixed at Position 1 with FavId 1.
                product.FavId = 1L;
            }
            else if (favourite.ItemId == 0)
            {
                product.IsFavAdd = true;
                product.Position = favourite.Position;
                product.FavId = favourite.Id;
            }
            else
            {
                product = syncEngine.SQLiteConnection.Table<Product>()?.FirstOrDefault(i => i.Id == favourite.ItemId);

                // For an item-wise sales return, a service product yields null so GetFavItems
                // drops it, and its slot shows no tile.
                if (product != null && isItemWiseSalesReturn && product.ProductType == "Service")
                {
                    return null;
                }

                if (product == null)
                {
                    product = new Product();
                    product.IsFavAdd = true;
                    product.Position = favourite.Position;
                    product.FavId = favourite.Id;
                }
                else
                {
                    product.IsAddesAsFav = true;
                    product.Position = favourite.Position;
                    product.FavId = favourite.Id;
                }
            }
            return product;
        }


        //async task to return Matrix Detail from saleMatrixDetail
        public virtual async Task<OperationResult<MatrixDetail>> GetMatrixDetailFromSaleMatrixDetailAsync(SaleMatrixDetail saleMatrixDetail, SyncEngine syncEngine, CancellationToken token)
        {
            OperationResult<MatrixDetail> operationResult = new OperationResult<MatrixDetail>();
            try
            {
                // Copies the ten category Ids and resolves each name with a separate lookup, so
                // each call runs ten queries; an Id with no Category row, such as 0, gives an
                // empty name rather than null.
                MatrixDetail matrixDetail = new MatrixDetail()
                {
                    Category1 = saleMatrixDetail.Category1,
                    Category2 = saleMatrixDetail.Category2,
                    Category3 = saleMatrixDetail.Category3,
                    Category4 = saleMatrixDetail.Category4,
                    Category5 = saleMatrixDetail.Category5,
                    Category6 = saleMatrixDetail.Category6,
                    Category7 = saleMatrixDetail.Category7,
                    Category8 = saleMatrixDetail.Category8,
                    Category9 = saleMatrixDetail.Category9,
                    Category10 = saleMatrixDetail.Category10,
                    Category1Name = (syncEngine.SQLiteConnection.Table<Category>()?.FirstOrDefault(i => i.Id == (saleMatrixDetail.Category1))?.Name) ?? string.Empty,
                    Category2Name = (syncEngine.SQLiteConnection.Table<Category>()?.FirstOrDefault(i => i.Id == (saleMatrixDetail.Category2))?.Name) ?? string.Empty,
                    Category3Name = (syncEngine.SQLiteConnection.Table<Category>()?.FirstOrDefault(i => i.Id == (saleMatrixDetail.Category3))?.Name) ?? string.Empty,
                    Category4Name = (syncEngine.SQLiteConnection.Table<Category>()?.FirstOrDefault(i => i.Id == (saleMatrixDetail.Category4))?.Name) ?? string.Empty,
                    Category5Name = (syncEngine.SQLiteConnection.Table<Category>()?.FirstOrDefault(i => i.Id == (saleMatrixDetail.Category5))?.Name) ?? string.Empty,
                    Category6Name = (syncEngine.SQLiteConnection.Table<Category>()?.FirstOrDefault(i => i.Id == (saleMatrixDetail.Category6))?.Name) ?? string.Empty,
                    Category7Name = (syncEngine.SQLiteConnection.Table<Category>()?.FirstOrDefault(i => i.Id == (saleMatrixDetail.Category7))?.Name) ?? string.Empty,
                    Category8Name = (syncEngine.SQLiteConnection.Table<Category>()?.FirstOrDefault(i => i.Id == (saleMatrixDetail.Category8))?.Name) ?? string.Empty,
                    Category9Name = (syncEngine.SQLiteConnection.Table<Category>()?.FirstOrDefault(i => i.Id == (saleMatrixDetail.Category9))?.Name) ?? string.Empty,
                    Category10Name = (syncEngine.SQLiteConnection.Table<Category>()?.FirstOrDefault(i => i.Id == (saleMatrixDetail.Category10))?.Name) ?? string.Empty,
                };
                operationResult.Result = matrixDetail;
            }
            catch (Exception e)
            {
                // On failure Result stays null and the error is tagged DB_MatrixRepoAccessError.
                InternalException internalException = ExceptionHandler.Exception(e, string.Empty, "", "", "", InternalExceptionType.Data, ErrorCode.DB_MatrixRepoAccessError, ExceptionType.ERROR, true);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
            return operationResult;
        }

        /// <summary>
        /// Result is null when no category has that Id; errors are reported with the
        /// DB_MatrixRepoAccessError code.
        /// </summary>
        public virtual async Task<OperationResult<Category>> GetCategoryByIdAsync(long id, SyncEngine syncEngine, CancellationToken token)
        {
            OperationResult<Category> operationResult = new OperationResult<Category>();
            try
            {
                operationResult.Result = syncEngine.SQLiteConnection.Table<Category>()?.FirstOrDefault(i => i.Id == id);
            }
            catch (Exception e)
            {
                InternalException internalException = ExceptionHandler.Exception(e, string.Empty, "", "", "", InternalExceptionType.Data, ErrorCode.DB_MatrixRepoAccessError, ExceptionType.ERROR, true);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
            }
            return operationResult;
        }
    }
}
