/*
 * Runs the maintenance steps that follow a data sync, all on the shared local SQLite connection.
 * These steps reset the invoice sequence from the server when the financial year end changes,
 * recompute product stock-location and EAN flags and category visibility, refresh the API resource
 * tables from paged server calls, download product images and handle item favourites. Each write
 * here locks SQLiteConnection, runs inside RunInTransaction and then calls Commit, so writes made
 * under this lock do not interleave. The category check counts products by the
 * Is_Stock_Available_In_Location and EAN_Availability columns that the product updates write, so
 * its result reflects whatever those flags hold when it runs. GetResources and GetAccountResources
 * follow server paging and append each page to the first, and UpdateRealmResourceTable takes lists
 * of those types and writes them.
 */
using System.Threading;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.Platform.SyncEngine.Client;
using Newtonsoft.Json;

namespace Evvevo.POS.Platform.SyncEngine.Helpers
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Net.Http;
    using System.Reflection;
    using System.Threading.Tasks;
    using Evvevo.POS.Core.Common;
    using Evvevo.POS.Core.Helpers;
    using Evvevo.POS.Core.Settings;
    using SQLite;
    using SQLiteNetExtensions.Extensions;

    public partial class SyncEngine
    {
        /// <summary>
        /// Performs the year end sequence reset process.
        /// </summary>
        private async Task PerformYearEndSequenceResetProcess(CancellationToken token)
        {
            // Compares the financial year end saved before sync (YearEndDateBeforeSync) with the
            // one now in the first Organization row; an empty string is used when there is no row
            // or value, which makes the guard below skip the reset.
            var endDateAfterSync = this.SQLiteConnection.Table<Organization>()?.FirstOrDefault()?.FinancialYearEnd ??
                                   string.Empty;
            // Only the first session whose Status equals POSConstants.Open is used; if no session
            // is open, the reset is skipped.
            var openSession = this.SQLiteConnection.GetAllWithChildren<Session>(null, false)
                .Where(i => i.Status == POSConstants.Open)?.FirstOrDefault();

            // Only if there is a change in financial year AND if there are existing bills AND if there is an open session, we need to reset the sequence
            if (!string.IsNullOrEmpty(this.YearEndDateBeforeSync) && !string.IsNullOrEmpty(endDateAfterSync) &&
                openSession != null && this.SQLiteConnection.Table<Configuration>()
                    .FirstOrDefault(i => i.TagId == ConfigurationName.BILL_SEQ)?.ConfigValue == "1")
            {
                // Both values are parsed with the invariant culture, so a string that does not
                // parse throws FormatException out of this method.
                var yearEndDateBeforeSync =
                DateTime.Parse(YearEndDateBeforeSync, System.Globalization.CultureInfo.InvariantCulture);
                var yearEndDateAfterSync = DateTime.Parse(endDateAfterSync, System.Globalization.CultureInfo.InvariantCulture);
                // Only the calendar date is compared, so a change in time of day alone does not
                // trigger the reset.
                if (yearEndDateBeforeSync.Date != yearEndDateAfterSync.Date)
                {
                    // Builds the register URL as API link + "registers/" + register id; for
                    // example, a link ending in "/api/" with id 12 gives ".../api/registers/12".
                    var host = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}{1}{2}", AppSettings.WebReporter.WebReporterAPILink, "registers/", AppSettings.WebReporter.RegisterId);
                    var authTokenResult = await AuthHeaders.GetAuthHeaders();
                    var headers = authTokenResult.Result;
                    var client = new APIClient(host, AuthenticationType.None, HttpMethod.Get, headers);
                    var json = await client.GetAPIResultAsync(token);

                    // A failed call or an empty body leaves the local invoice sequence unchanged.
                    if (json.IsSuccess && !string.IsNullOrEmpty(json.JSONString))
                    {
                        var wrapper = JsonConvert.DeserializeObject<Wrapper>(json.JSONString);
                        if (wrapper.Register != null)
                        {
                            // Only the first InvoiceDetail row is updated, and its next invoice
                            // number is taken from the server register's InvoiceSequence.
                            var invoiceDetail = this.SQLiteConnection.Table<InvoiceDetail>()?.FirstOrDefault();
                            if (invoiceDetail != null)
                            {
                                invoiceDetail.NextInvoiceNumber = wrapper.Register.InvoiceSequence;
                            }

                            // This is the write pattern used throughout the class: lock the shared
                            // connection, write inside RunInTransaction, then Commit, so other
                            // work that locks the same connection cannot interleave its writes.
                            lock (SQLiteConnection)
                            {
                                this.SQLiteConnection.RunInTransaction(() =>
                                {
                                    this.SQLiteConnection.InsertOrReplaceWithChildren(invoiceDetail);
                                });
                                this.SQLiteConnection.Commit();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// If item is not found in stock location table then set the status to 0 in product table.
        /// </summary>
        /// <returns></returns>
        private async Task PerformLocationWiseItemOperation()
        {
            // Clears the in-location flag for any product with no SkuDetail row. Assembly, child
            // and open items are excluded, as are products that allow negative stock, products
            // whose focusOnField is the rate-with-empty value, and services. The statement only
            // sets 0 and never sets the flag back to 1.
            lock (SQLiteConnection)
            {
                SQLiteConnection.RunInTransaction(() =>
                {
                    SQLiteConnection.Execute("UPDATE Product SET Is_Stock_Available_In_Location = 0 " +
                                         "WHERE PRODUCT.id NOT IN( SELECT itemId FROM SkuDetail GROUP BY itemId) " +
                                         $"AND preparationStatus NOT IN ('{Constants.ASSEMBLY}', '{Constants.CHILD}', '{Constants.OPEN_ITEM}') " +
                                         "AND allowNegativeStock <> 1 " +
                                         $"AND focusOnField <> '{Constants.RATE_WITH_EMPTY_VALUE}' " +
                                         $"AND productType <> '{Constants.SERVICE}' ");
                });
                SQLiteConnection.Commit();
            }
        }

        /// <summary>
        /// Update the EAN_Availability field in product table based on EAN code 
        /// </summary>
        /// <returns></returns>
        private async Task PerformEanCodeValidation()
        {
            // Marks a product as having no EAN when it has neither an EanCodeDetail row nor its
            // own eanCode. Products that match either condition keep their current value, because
            // this statement never writes 1.
            lock (SQLiteConnection)
            {
                SQLiteConnection.RunInTransaction(() =>
                {
                    SQLiteConnection.Execute("UPDATE Product SET EAN_Availability = 0 " +
                                         "WHERE Product.id NOT IN (SELECT EanCodeDetail.itemId from EanCodeDetail) AND (Product.eanCode == '' OR Product.eanCode IS NULL)");
                });
                SQLiteConnection.Commit();
            }
        }

        /// <summary>
        /// Bulk update the EAN_Availability field in product table for synced products 
        /// </summary>
        /// <returns></returns>
        private async Task UpdatedProductsEanCodeValidation()
        {
            lock (SQLiteConnection)
            {
                SQLiteConnection.RunInTransaction(() =>
                {
                    // With no synced ids nothing runs, which also avoids building an empty IN ()
                    // list.
                    if (SyncedProductIds.Count > 0)
                    {
                        // Ids are joined into the IN list; for example, ids 5 and 9 give "5,9".
                        var ids = string.Join(",", SyncedProductIds);
                        var queryStr1 = "UPDATE Product SET EAN_Availability = 1 WHERE Product.id IN (" + ids + ") AND (Product.eanCode <> '' OR Product.eanCode IS NOT NULL)";
                        var queryStr2 = "UPDATE Product SET EAN_Availability = 0 WHERE Product.id IN (" + ids + ") AND (Product.eanCode == '' OR Product.eancode IS NULL)";

                        // The two updates run in this order, and the second wins where both match.
                        // An eanCode of '' matches the first condition through IS NOT NULL and is
                        // set to 1, then matches the second and is set to 0. A NULL eanCode
                        // matches only the second, and a non-empty code matches only the first and
                        // stays 1. Swapping the order would leave empty codes at 1.
                        SQLiteConnection.Execute(queryStr1);
                        SQLiteConnection.Execute(queryStr2);
                    }
                });
                SQLiteConnection.Commit();
            }
        }

        /// <summary>
        /// Walks through all categories and marks whether they need to be hidden.
        /// </summary>
        /// <returns></returns>
        private async Task PerformCategoryWiseStockValidation()
        {
            // Only active categories with a positive ItemCount are checked; if the table yields
            // null or no rows, no category is touched.
            var categories = this.SQLiteConnection.Table<Category>()?.Where(i => i.ItemCount > 0 && i.Status == Constants.ACTIVE).ToList();
            if (!categories.IsNullOrEmpty())
            {
                foreach (var category in categories)
                {
                    string query;

                    // For the restaurant vertical, a product counts when it is active and
                    // available in the location, with no zero-stock filter.
                    if (AppSettings.WebReporter.CurrentBaseProduct != null &&
                        AppSettings.WebReporter.CurrentBaseProduct.IsRestaurantVerticalAvailable)
                    {
                        query =
                         $"SELECT COUNT(1) FROM Product WHERE CategoryId == {category.Id} " +
                         $"AND status like '{Constants.ACTIVE}' AND Is_Stock_Available_In_Location = 1 ";

                        // When items with a mapped EAN code are not allowed, only products whose
                        // EAN_Availability is 0 are counted.
                        if (AppSettings.WebReporter.ConfigurationFactory?.DontAllowItemIfEANCodeMapped ?? false)
                        {
                            query += $"AND EAN_Availability = 0 ";
                        }
                    }
                    else
                    {
                        // Child items join the always-counted group only when the base product
                        // supports child items.
                        var childCondition = AppSettings.WebReporter.CurrentBaseProduct.IsChildItem
                            ? $" or preparationStatus = '{Constants.CHILD}'"
                            : string.Empty;

                        // When configuration DSZRITM is "1", a product counts only if it is an
                        // assembly, a child (when enabled), allows negative stock, is a matrix
                        // with nonzero totalStock, is a non-matrix with nonzero stock, or is a
                        // service. Otherwise stock is ignored. For example, with the setting on, a
                        // non-matrix, non-service product with stock 0 and allowNegativeStock 0 is
                        // excluded.
                        var zeroStockCondition = this.SQLiteConnection.Table<Configuration>()
                            .FirstOrDefault(i => i.TagId == ConfigurationName.DSZRITM)?.ConfigValue == "1"
                            ? $" AND (preparationStatus = '{Constants.ASSEMBLY}' " +
                              $"{childCondition} or allowNegativeStock = 1 " +
                              $"or (productType = '{Constants.MATRIX}' and totalStock <> 0) " +
                              $"or (productType <> '{Constants.MATRIX}' and stock <> 0) " +
                              $"or (productType = '{Constants.SERVICE}')) "
                            : string.Empty;

                        // status is matched with LIKE, which in SQLite is case-insensitive for
                        // ASCII text.
                        query =
                        $"SELECT COUNT(1) FROM Product WHERE CategoryId == {category.Id} " +
                        $"AND status like '{Constants.ACTIVE}' AND Is_Stock_Available_In_Location = 1 " +
                        $"{zeroStockCondition} ";

                        if (AppSettings.WebReporter.ConfigurationFactory != null &&
                             AppSettings.WebReporter.ConfigurationFactory.DontAllowItemIfEANCodeMapped)
                        {
                            query += $"AND EAN_Availability = 0 ";
                        }
                    }

                    // The count runs outside the lock; only the update below takes it.
                    var productCount = this.SQLiteConnection.ExecuteScalar<int>(query);

                    //hide the category if the product count is zero or category already has a value of 1 (need to change it back to 0 since new product available in that category)
                    if (productCount == 0 || !category.ShouldDisplayCategory)
                    {
                        // A write happens only when the category must be hidden (count 0 gives 0)
                        // or is hidden but now has products (gives 1). A displayed category with
                        // products is left as it is. For example, a count of 4 with
                        // ShouldDisplayCategory false writes 1.
                        var shouldDisplayCategory = productCount == 0 ? 0 : 1;
                        var updateQuery = $"UPDATE Category SET shouldDisplayCategory = {shouldDisplayCategory}" +
                                          $" where category.Id == {category.Id}";
                        // Each category update takes its own lock, transaction and commit.
                        lock (SQLiteConnection)
                        {
                            this.SQLiteConnection.RunInTransaction(() =>
                            {
                                this.SQLiteConnection.Execute(updateQuery);
                            });
                            this.SQLiteConnection.Commit();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Updates the realm resource table.
        /// </summary>
        /// <param name="table">The table.</param>
        /// <param name="accountAPIResource"></param>
        /// <param name="isDrop">if set to <c>true</c> [is drop].</param>
        private async Task UpdateRealmResourceTable(APIResources table, AccountAPIResource accountAPIResource, bool isDrop, CancellationToken token)
        {
            try
            {
                // Resource rows are built from each server entry, with TableName copied from
                // ResourceName.
                if (table != null)
                {
                    lock (SQLiteConnection)
                    {
                        SQLiteConnection.RunInTransaction(() =>
                        {
                            // With isDrop, the table is emptied first, so entries missing from the
                            // server list do not survive. Without it, rows are upserted by Id and
                            // older rows remain.
                            if (isDrop)
                            {
                                SQLiteConnection.DeleteAll<ApiResource>();
                            }

                            if (table != null)
                            {
                                foreach (var item in table?.ApiResources)
                                {
                                    var apiResource = new ApiResource()
                                    {
                                        Id = item.Id,
                                        IPadSyncOrder = item.IPadSyncOrder,
                                        ResourceName = item.ResourceName,
                                        TableName = item.ResourceName,
                                        SyncTS = item.SyncTS
                                    };
                                    SQLiteConnection.InsertOrReplaceWithChildren(apiResource);
                                }
                            }
                        });
                        SQLiteConnection.Commit();
                    }
                }

                if (accountAPIResource != null)
                {
                    if (accountAPIResource?.ApiResources != null)
                    {
                        lock (SQLiteConnection)
                        {
                            SQLiteConnection.RunInTransaction(() =>
                            {
                                // isDrop clears AccountsApiResource in the same way, inside this
                                // separate transaction.
                                if (isDrop)
                                {
                                    SQLiteConnection.DeleteAll<AccountsApiResource>();
                                }

                                // The account rows are written whenever account resources were
                                // fetched, whether or not the general resource table is present.
                                if (accountAPIResource?.ApiResources != null)
                                {
                                    foreach (var item in accountAPIResource?.ApiResources)
                                    {
                                        var accountApiResource = new AccountsApiResource()
                                        {
                                            Id = item.Id,
                                            IPadSyncOrder = item.IPadSyncOrder,
                                            ResourceName = item.ResourceName,
                                            TableName = item.ResourceName,
                                            SyncTS = item.SyncTS
                                        };
                                        SQLiteConnection.InsertOrReplaceWithChildren(accountApiResource);
                                    }
                                }
                            });
                            SQLiteConnection.Commit();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are wrapped, logged with this method's name, and then the wrapper's
                // InnerException is rethrown to the caller.
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, string.Empty, string.Empty, string.Empty);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                throw internalException.InnerException;
            }
        }

        /// <summary>
        /// Update specific API Resource.
        /// </summary>
        /// <param name="table">The table.</param>
        /// <param name="accountsApiResource"></param>
        /// <param name="isDrop">if set to <c>true</c> [is drop].</param>
        private async Task UpdateSpecificRealmResourceTable(ApiResourceTable table, AccountApiResourceTable accountsApiResource, bool isDrop, CancellationToken token)
        {
            try
            {
                // Upserts one resource row by Id without clearing the table, so other rows keep
                // their values.
                if (table != null)
                {
                    var apiResource = new ApiResource()
                    {
                        Id = table.Id,
                        IPadSyncOrder = table.IPadSyncOrder,
                        ResourceName = table.ResourceName,
                        TableName = table.ResourceName,
                        SyncTS = table.SyncTS
                    };
                    lock (SQLiteConnection)
                    {
                        SQLiteConnection.RunInTransaction(() =>
                        {
                            SQLiteConnection.InsertOrReplaceWithChildren(apiResource);
                        });
                        SQLiteConnection.Commit();
                    }
                }

                // The account resource is written under its own lock and transaction, separate
                // from the first.
                if (accountsApiResource != null)
                {
                    var accountsApi = new AccountsApiResource()
                    {
                        Id = accountsApiResource.Id,
                        IPadSyncOrder = accountsApiResource.IPadSyncOrder,
                        ResourceName = accountsApiResource.ResourceName,
                        TableName = accountsApiResource.ResourceName,
                        SyncTS = accountsApiResource.SyncTS
                    };
                    lock (SQLiteConnection)
                    {
                        SQLiteConnection.RunInTransaction(() =>
                        {
                            SQLiteConnection.InsertOrReplaceWithChildren(accountsApi);
                        });
                        SQLiteConnection.Commit();
                    }
                }
            }
            catch (Exception ex)
            {
                // Same wrap, log and rethrow handling as UpdateRealmResourceTable.
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, string.Empty, string.Empty, string.Empty);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                throw internalException.InnerException;
            }
        }

        /// <summary>
        /// Gets the resources.
        /// </summary>
        /// <returns>Returns APIResources.</returns>
        private async Task<APIResources> GetResources(CancellationToken token)
        {
            // The first page is the accumulator: entries from later pages are appended to its
            // ApiResources list, so the returned object keeps the first page's paging fields.
            APIResources apiResources = await GetIncrementalResources(token);
            var incApiResources = apiResources;

            // Paging continues while the server flags more pages and the app type supports that
            // flag, or while there is more than one page and the current page is not the last (&&
            // binds tighter than ||). For example, CurrentPage 1 of TotalPages 3 fetches page=2,
            // then page=3, then stops. A null page ends the loop and keeps what was already
            // collected.
            while (incApiResources != null &&
                   (incApiResources.HasMorePage && AppSettings.WebReporter.AppType.HasMorePageProperty ||
                    incApiResources.TotalPages > 1 && incApiResources.CurrentPage != incApiResources.TotalPages))
            {
                var pageQuery = $"page={incApiResources.CurrentPage + 1}";
                incApiResources = await GetIncrementalResources(token, true, pageQuery);
                if (incApiResources != null)
                {
                    apiResources.ApiResources.AddRange(incApiResources.ApiResources);
                }
            }

            return apiResources;
        }

        /// <summary>
        /// Gets the lastIPadSync Incremental Resoures.
        /// </summary>
        /// <returns>Returns APIResources.</returns>
        private async Task<APIResources> GetIncrementalResources(CancellationToken token, bool isPageQuery = false, string pageQuery = null)
        {
            // Requests up to 1000 entries, as link + "apiResources?limit=1000", or with a page
            // query as link + "apiResources?limit=1000&page=2". The URL then passes through
            // SetCompanyDataContextIfRequired.
            var host = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}{1}?{2}", AppSettings.WebReporter.WebReporterAPILink, "apiResources", "limit=1000");
            if (isPageQuery) host = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}{1}?{2}&{3}", AppSettings.WebReporter.WebReporterAPILink, "apiResources", "limit=1000", pageQuery);
            host = AppSettings.WebReporter.CurrentBaseProduct.SetCompanyDataContextIfRequired(host);

            // Missing or failed auth headers return null, which the loop in GetResources treats as
            // the end of paging; a null first page makes GetResources return null.
            var authTokenResult = await AuthHeaders.GetAuthHeaders();
            if (authTokenResult.HasError || authTokenResult.Result == null)
            {
                return null;
            }

            var headers = authTokenResult.Result;
            var client = new APIClient(host, AuthenticationType.None, HttpMethod.Get, headers);

            var json = await client.GetAPIResultAsync(token);
            // An unsuccessful response also yields null rather than an exception.
            if (json.IsSuccess && !json.HasError)
            {
                var apiResources = JsonConvert.DeserializeObject<APIResources>(json.JSONString);
                return apiResources;
            }

            return null;
        }

        /// <summary>
        /// Gets the lastIPadSync Incremental Resoures.
        /// </summary>
        /// <returns>Returns APIResources.</returns>
        private async Task<AccountAPIResource> GetAccountResources(CancellationToken token)
        {
            // Starts with an empty object, so with third-party login access no request is made and
            // an empty result is returned instead of null.
            AccountAPIResource apiResources = new AccountAPIResource();

            if (!AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
            {
                // Uses the same paging rules as GetResources; here a failed first request makes
                // the method return null.
                apiResources = await GetAccountIncrementalResources(token);
                var incApiResources = apiResources;

                while (incApiResources != null &&
                    (incApiResources.HasMorePage && AppSettings.WebReporter.AppType.HasMorePageProperty ||
                     incApiResources.TotalPages > 1 && incApiResources.CurrentPage != incApiResources.TotalPages))
                {
                    var pageQuery = $"page={incApiResources.CurrentPage + 1}";

                    incApiResources = await GetAccountIncrementalResources(token, true, pageQuery);
                    if (incApiResources != null)
                    {
                        apiResources.ApiResources.AddRange(incApiResources.ApiResources);
                    }
                }
            }

            return apiResources;
        }

        /// <summary>
        /// Gets the  Incremental Resoures.
        /// </summary>
        /// <returns>Returns APIResources.</returns>
        private async Task<AccountAPIResource> GetAccountIncrementalResources(CancellationToken token, bool isPageQuery = false, string pageQuery = null)
        {
            // Uses WebReporterLink plus "/api/accounts/v1/accountsApiResources?limit=1000", not
            // the API link used for general resources.
            var host = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}{1}{2}?{3}", AppSettings.WebReporter.WebReporterLink, "/api/accounts/v1/", "accountsApiResources", "limit=1000");

            if (isPageQuery)
            {
                host = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}{1}{2}?{3}&{4}", AppSettings.WebReporter.WebReporterLink, "/api/accounts/v1/", "accountsApiResources", "limit=1000", pageQuery);
            }
            host = AppSettings.WebReporter.CurrentBaseProduct.SetCompanyDataContextIfRequired(host);

            // Returns null on auth failure or an unsuccessful response, as GetIncrementalResources
            // does.
            var authTokenResult = await AuthHeaders.GetAuthHeaders();
            if (authTokenResult.HasError || authTokenResult.Result == null)
            {
                return null;
            }

            var headers = authTokenResult.Result;
            var client = new APIClient(host, AuthenticationType.None, HttpMethod.Get, headers);

            var json = await client.GetAPIResultAsync(token);
            if (json.IsSuccess && !json.HasError)
            {
                var apiResources = JsonConvert.DeserializeObject<AccountAPIResource>(json.JSONString);
                return apiResources;
            }

            return null;
        }

        /// <summary>
        /// Replaces placeholders in a URL. For each comma-separated variable name that appears in
        /// the URL and has a non-null value in the map, the first "%@" after the name's first
        /// occurrence is replaced with that value. A name equal to Constants.SYNC_TS_ATTRIBUTE,
        /// ignoring case, is looked up as "syncTS". For example, "items?syncTS=%@" with syncTS
        /// mapped to "1700" finds the name at 6 and "%@" at 13, giving "items?syncTS=1700". A null
        /// variable list returns the URL unchanged.
        /// </summary>
        private string ReplaceVariablesInURLWithValues(string url, string replacementVariables, Dictionary<string, string> replacementVariableMap, CancellationToken token)
        {
            var splittedVariableNames = replacementVariables?.Split(',') ?? new string[0];
            foreach (var variable in splittedVariableNames)
            {
                var localVariable = variable;
                if (Constants.SYNC_TS_ATTRIBUTE.Equals(localVariable, StringComparison.OrdinalIgnoreCase))
                {
                    localVariable = "syncTS";
                }

                // After the rename, the URL and the map keys are matched case-sensitively; names
                // missing from either are skipped.
                if (url.Contains(localVariable) && replacementVariableMap != null &&
                    replacementVariableMap.Keys.Contains(localVariable) &&
                    replacementVariableMap[localVariable] != null)
                {
                    var startIndex = url.IndexOf(localVariable);
                    // A "%@" must follow the name somewhere later in the URL; if there is none,
                    // IndexOf returns -1 and Substring throws ArgumentOutOfRangeException.
                    var endIndex = url.IndexOf("%@", startIndex);
                    url = url.Substring(0, endIndex) + replacementVariableMap[localVariable] +
                          url.Substring(endIndex + 2);
                }
            }

            return url;
        }

        /// <summary>
        /// Computes the matrix combinations.
        /// </summary>
        /// <param name="shouldFullSyncResources">if set to <c>true</c> [should full sync resources].</param>
        /// <param name="changedIds">The changed ids.</param>
        /// <param name="syncEngine">The sync engine.</param>
        private async Task ComputeMatrixCombinations(bool shouldFullSyncResources, List<long> changedIds, SyncEngine syncEngine, CancellationToken token)
        {
            // A full sync replaces the changed ids with an empty list, so the repository is called
            // with the full-sync flag and no ids. On an incremental sync, a null list skips the
            // computation.
            var realCombination = true;
            if (shouldFullSyncResources)
            {
                changedIds = new List<long>();
            }

            if (changedIds != null)
            {
                if (realCombination)
                {
                    await SyncEngineLibraryInstance.SyncEngineDataRepo.ComputeRealCombinations(shouldFullSyncResources,
                        changedIds, token);
                }
            }
        }

        /// <summary>
        /// Stores the bit map image.
        /// </summary>
        /// <param name="product">The product images.</param>
        /// <returns></returns>
        private async Task<ProductImage> StoreBitMapImage(Product product)
        {
            // Returns null when there is no product or when neither image URL is set.
            if (product != null && (!string.IsNullOrEmpty(product.ImageUrl) || !string.IsNullOrEmpty(product.ImageLocalUrl)))
            {
                try
                {
                    // The timeout is in minutes and defaults to 2 when unset; for example, 2 gives
                    // 120000 ms below.
                    var timer = ConfigFileResolver.ConfigInfo?.APIRequestTimeOut ?? 2;
                    // The default source is the remote URL with the large-size parameter appended.
                    // A local URL, when present, replaces both the download source and the URL
                    // that is stored.
                    string imageURL = product.ImageUrl + "&image_size=large";
                    var imageUrlToSave = product.ImageUrl;
                    if (!string.IsNullOrEmpty(product.ImageLocalUrl))
                    {
                        // A local URL that already points at Amazon S3, or any local URL when the
                        // base product says to use item URLs directly, is fetched as is. Other
                        // local URLs are prefixed with the web reporter base URL.
                        if (product.ImageLocalUrl.Contains("s3.amazonaws.com") || AppSettings.WebReporter.CurrentBaseProduct.ConsiderItemUrlDirectly)
                        {
                            imageURL = product.ImageLocalUrl;
                        }
                        else
                        {
                            imageURL = AppSettings.WebReporter.WebReporterURlWithoutExtension + product.ImageLocalUrl;
                        }
                        imageUrlToSave = product.ImageLocalUrl;
                    }
                    var request = AppSettings.WebReporter.AppType.GetImageDownloadLink(imageURL);
                    request.Timeout = (int)TimeSpan.FromMinutes(timer).TotalMilliseconds;
                    // CacheIfAvailable lets a cached copy answer the request instead of
                    // downloading again.
                    request.CachePolicy = new System.Net.Cache.HttpRequestCachePolicy(System.Net.Cache.HttpRequestCacheLevel.CacheIfAvailable);

                    // The image is decoded with System.Drawing and re-encoded as JPEG, so the
                    // stored bytes are JPEG whatever the source format.
                    using (System.Net.WebResponse response = await request.GetResponseAsync())
                    using (Stream responseStream = response.GetResponseStream())
                    using (System.Drawing.Image image = System.Drawing.Image.FromStream(responseStream))
                    {
                        var data = GetEncodedImageBytes(image, ImageFormat.Jpeg);

                        ProductImage productImage = new ProductImage
                        {
                            ImageByte = data,
                            ProductId = product.Id,
                            ImageURL = imageUrlToSave
                        };
                        return productImage;
                    }
                }
                catch (Exception ex)
                {
                    // Any download or decode failure is logged as a server access error and
                    // returns null, so the caller gets no image for this product instead of an
                    // exception.
                    InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.ServerAccessProcess);
                    Log.Error(internalException, MethodBase.GetCurrentMethod());
                    return null;
                }
            }

            return null;
        }

        /// <summary>
        /// Encodes the image into a memory stream and returns a copy of its bytes; the stream is
        /// disposed after ToArray.
        /// </summary>
        private byte[] GetEncodedImageBytes(System.Drawing.Image image, ImageFormat format)
        {
            using (var ms = new MemoryStream())
            {
                image.Save(ms, format);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Saves the image.
        /// </summary>
        /// <param name="taskProductList">The task product list.</param>
        private async Task SaveImage(ConcurrentBag<ProductImage> taskProductList)
        {
            // Any exception during saving is caught and discarded, so the caller gets no error
            // even if rows were not written.
            try
            {
                // A null or empty bag writes nothing.
                if (taskProductList != null && taskProductList.Count > 0)
                {
                    // One lock covers the whole bag; each non-null image is upserted in its own
                    // transaction, followed by a single Commit.
                    lock (this.SQLiteConnection)
                    {
                        foreach (var item in taskProductList)
                        {
                            if (item != null)
                            {
                                this.SQLiteConnection.RunInTransaction(() =>
                                {
                                    this.SQLiteConnection.InsertOrReplaceWithChildren(item);
                                });
                            }
                        }

                        this.SQLiteConnection.Commit();
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Generates the item favourite.
        /// </summary>
        /// <param name="shouldFullSyncResources">if set to <c>true</c> [should full sync resources].</param>
        /// <param name="timer">The timer.</param>
        private async Task GenerateItemFavourite(bool shouldFullSyncResources, double timer, CancellationToken token)
        {
            // Runs only when the app type shows the favourites option.
            if (AppSettings.WebReporter.AppType.ShowFavoriteOption)
            {
                // Count() and Any() each query the table.
                var itemFavourites = this.SQLiteConnection.Table<ItemFavourite>();
                if (itemFavourites.Count() > 0 && itemFavourites.Any(i => i.IsChanged))
                {
                    var resut = await PostFavItem(itemFavourites, timer, token);
                    // If posting fails on an incremental sync, the method returns without
                    // regenerating. On success, during a full sync, or when nothing had changed,
                    // GenerateFullSyncItemFavourite runs.
                    if (!resut && !shouldFullSyncResources)
                    {
                        return;
                    }
                }
                await GenerateFullSyncItemFavourite(timer, false, token);
            }
        }
    }
}
