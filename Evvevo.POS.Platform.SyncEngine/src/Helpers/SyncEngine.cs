/*
 * Syncs data between a remote web API and a local SQLite database for a point-of-sale register.
 * SyncEngineAync is the entry point. It deserializes and filters the sync metadata, then runs a
 * full sync of all tables when the config flag asks for one, or otherwise an incremental fetch.
 * After that it records the sync time, reloads shortcut entries and, for manual runs, triggers
 * client post-sync work. GetSyncTableAPIResult builds each table's request URL and fetches it with
 * auth headers, while UpdateRealmTable writes the returned rows into SQLite inside a transaction
 * under a lock on the shared connection. CreateDBInstanceAsync must run before any sync, because
 * it sets both the connection and the bridge that initialization uses.
 */
using SQLite;
using SQLiteNetExtensions.Extensions;
using Evvevo.POS.Core;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.CoreHelper;
using Evvevo.POS.CoreHelper.DataBase;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.Platform.SyncEngine.Client;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.LibraryHelper;
using System.Linq;
using Evvevo.POS.Core.Domain.Models;
using System.IO;
using Evvevo.POS.Core.Settings;
using Newtonsoft.Json;
using static Evvevo.POS.Platform.SyncEngine.Client.AuthHeaders;

namespace Evvevo.POS.Platform.SyncEngine.Helpers
{
    public partial class SyncEngine
    {
        /// <summary>
        /// Starts the three id lists empty so writes during a sync can append to them directly;
        /// both database connections stay unset until CreateDBInstanceAsync and
        /// CreateMessageDBInstanceAsync run.
        /// </summary>
        public SyncEngine(SyncEngineLibraryInstance syncEngineLibraryInstance)
        {
            UpdatedIds = new List<long>();
            SyncedProductIds = new List<long>();
            UpdatedProductIds = new List<long>();
            SyncEngineLibraryInstance = syncEngineLibraryInstance;
        }

        /// <summary>
        /// INed required server bridges to call server project methods, migrate Master tables depends on Server DB
        /// </summary>
        public ISyncEngineMasterTableBridge SyncEngineMasterTableBridge { get; set; }

        public SyncEngineLibraryInstance SyncEngineLibraryInstance { get; set; }
        /// <summary>
        /// Path of the SQLite database file that CreateDBInstanceAsync opens; it must be set before
        /// that call.
        /// </summary>
        public string MetaFilePath { get; set; }
        /// <summary>
        /// Replaced on each InitializeSyncEngineAync with the deserialized meta after filtering by
        /// app type and base product and customization by the current vertical.
        /// </summary>
        public SyncMeta SyncMeta { get; set; }
        public APIResources APIResources { get; set; }
        public AccountAPIResource AccountAPIResource { get; set; }
        /// <summary>
        /// Main store connection shared by all methods here; UpdateRealmTable locks on this object,
        /// so concurrent calls to it on one instance take turns.
        /// </summary>
        public SQLiteConnection SQLiteConnection { get; set; }
        /// <summary>
        /// Stays null when the message service database file does not exist; see
        /// CreateMessageDBInstanceAsync.
        /// </summary>
        public SQLiteConnection MessageServiceSQLiteConnection { get; set; }
        /// <summary>
        /// Holds product ids of matrix-type products and ItemIds of MatrixCategory rows written
        /// during incremental sync. The shown code only appends to it, so the same id can appear
        /// more than once, which is why ComputeMatrixForIncrementalSync takes the distinct values.
        /// </summary>
        public List<long> UpdatedIds { get; set; }
        /// <summary>
        /// Filled from every incremental Product batch and from every EanCodeDetail batch, via each
        /// row's ItemId.
        /// </summary>
        public List<long> SyncedProductIds { get; set; }
        /// <summary>
        /// See also <see cref="UpdatedIds"/> how this is different and similar
        /// </summary>
        public List<long> UpdatedProductIds { get; set; }
        public string YearEndDateBeforeSync { get; set; }

        /// <summary>
        /// Stores the bridge first because InitializeSyncEngineAync calls its MasterTableMigration.
        /// The true argument makes sqlite-net store DateTime values as ticks, and the third
        /// argument is passed as the database key.
        /// </summary>
        public async Task CreateDBInstanceAsync(ISyncEngineMasterTableBridge syncEngineMasterTableBridge)
		{
            SyncEngineMasterTableBridge = syncEngineMasterTableBridge;
            SQLiteConnectionString connectionString = new SQLiteConnectionString(MetaFilePath, true, "DATABASE_KEY_PLACEHOLDER");
            SQLiteConnection = new SQLiteConnection(connectionString);
            // Trace makes sqlite-net write each executed SQL statement to its tracer.
            SQLiteConnection.Trace = true;
        }

        public async Task CreateMessageDBInstanceAsync()
        {
            string executionPath = Path.Combine(ConfigCreater.AppDataPath, "Database");
            string metaFile = Path.Combine(executionPath, "MessageServiceDatabase.db");
            // Opens the message service database in the app data Database folder only if the file
            // already exists; otherwise MessageServiceSQLiteConnection keeps its previous value,
            // which is null on a first call.
            if (File.Exists(metaFile))
            {
                SQLiteConnectionString connectionString = new SQLiteConnectionString(metaFile, true, "DATABASE_KEY_PLACEHOLDER");
                MessageServiceSQLiteConnection = new SQLiteConnection(connectionString);
                MessageServiceSQLiteConnection.Trace = true;
            }
        }

        /// <summary>
        /// Inits the sync engine.
        /// </summary>
        public async Task InitializeSyncEngineAync(string metaJson, CancellationToken token, bool isCallAfterSync = false)
        {
            SyncMeta meta = JsonConvert.DeserializeObject<SyncMeta>(metaJson);
            // Order matters: the app type filters first, then the base product filters what
            // remains. Each result is cast with as, so a filter returning another type leaves null
            // here.
            meta = AppSettings.WebReporter.AppType.FilterSyncMeta(meta) as SyncMeta;
            meta = AppSettings.WebReporter.CurrentBaseProduct.FilterSyncMeta(meta) as SyncMeta;
            SyncMeta = meta;
            // CreateVerticalObject is awaited before CurrentVertical is read on the next line; the
            // null-conditional skips customization when no vertical is set.
            await CreateVerticalObject(isCallAfterSync, token);
            AppSettings.WebReporter.CurrentVertical?.SyncMetaCustomization(SyncMeta);
            // Runs last, after the meta is final; it depends on SyncEngineMasterTableBridge from
            // CreateDBInstanceAsync and throws a NullReferenceException if that was never set.
            await SyncEngineMasterTableBridge.MasterTableMigration();
        }

        /// <summary>
        /// Syncs the sync engine meta asynchronous.
        /// </summary>
        public async Task<OperationResult<bool>> SyncEngineAync(string metaJson, bool isInitailFullSync, CancellationToken token, bool isAutoSync = false, bool isNotManual = false)
        {
            // A manual run sets this to false and leaves it; the finally block resets it to false
            // only when isAutoSync is true.
            AppSettings.WebReporter.IsAutoSyncInProgress = isAutoSync;
            Stopwatch watch = Stopwatch.StartNew();
            Log.Info("**  Syncing Start Time :" + DateTime.Now + "**");
            bool result = false;
            OperationResult<bool> operationResult = new OperationResult<bool>();
            try
            {
                // Any failure during initialization, such as a missing bridge, lands in the catch
                // below and yields Result false.
                await InitializeSyncEngineAync(metaJson, token, false);

                // Both lists are read from local tables; GetCurrentApiResources returns the list
                // it has built so far instead of throwing when the database read fails.
                var apiResources = GetCurrentApiResources();
                var accountApiResources = GetCurrentAccountApiResources();
                // A pending full sync from the config file wins regardless of isInitailFullSync.
                // Otherwise the incremental fetch runs only when isInitailFullSync is false. When
                // it is true and no full sync is pending, no data is fetched, but the steps below
                // still run and report Result false.
                if (ConfigFileResolver.ConfigInfo.FullSync)
                {
                    result = await SyncAllTablesAsync(token);
                    if (result)
                    {
                        // The full-sync flag is cleared and persisted only after success, so a
                        // failed full sync is tried again on the next run.
                        ConfigFileResolver.ConfigInfo.FullSync = false;
                        ConfigFileResolver.WriteConfigurationFile();
                    }
                    else
                    {
                        // A failed full sync returns early without an InternalException, skipping
                        // the sync time update, the shortcut reload and the post-sync process.
                        operationResult.Result = result;
                        return operationResult;
                    }
                }
                else if (!isInitailFullSync)
                {
                    var incSyncResult = await FetchData(token, apiResources, accountApiResources, isAutoSync, isNotManual);
                    result = incSyncResult.Result;
                    // The fetch's exception is passed to the caller as FetchData reports it, even
                    // when Result is true.
                    operationResult.InternalException = incSyncResult.InternalException;
                    if (AppSettings.WebReporter.AppType.IsReserverStock && AppSettings.WebReporter.IsLiveStockEnabled)
                    {
                        // Not awaited, so stock release runs alongside the rest of the sync. It
                        // catches and logs its own exceptions, which cannot reach the catch below.
                        ClearReserveStock(token);
                    }
                }

                AppSettings.WebReporter.LastSyncTime = DateTime.Now;
                AppSettings.WebReporter.ShortcutEntries = LoadShortcutEntryData();

                // Client configuration and post-sync processing run only for non-auto syncs, after
                // the sync time and shortcut entries are refreshed.
                if (!isAutoSync) { 
                SyncEngineLibraryInstance.SyncEngineToClientBridge.SetConfigurationFactory();
                await SyncEngineLibraryInstance.SyncEngineToClientBridge.PostSyncProcess();
                }

                operationResult.Result = result;
                return operationResult;
            }
            catch (Exception ex)
            {
                // Any exception from the steps above is wrapped as a SyncFailed server-access
                // error, logged and returned rather than thrown, so callers always get an
                // OperationResult.
                InternalException internalException = ExceptionHandler.Exception(ex, ex.Message, "", "", "", InternalExceptionType.ServerAccessProcess,
                              ErrorCode.SyncFailed, ExceptionType.ERROR, false);
                Log.Error(internalException, MethodBase.GetCurrentMethod());

                operationResult.Result = false;
                operationResult.InternalException = internalException;
                return operationResult;
            }
            finally
            {
                // Runs on every exit, including the early return, so the timing log and the
                // auto-sync flag reset always happen.
                watch.Stop();
                if (isAutoSync)
                {
                    AppSettings.WebReporter.IsAutoSyncInProgress = false;
                }
                Log.Info(string.Format(CultureInfo.InvariantCulture, "Sync Time Taken : {0} ", watch.ElapsedMilliseconds));
                Log.Info("**  Syncing End Time : " + DateTime.Now + "**");
            }
        }

        /// <summary>
        /// Releases live-stock reservations for each stored cart id. A cart id is deleted locally
        /// only when the clear call reports no error and a true result, so carts that fail to clear
        /// stay stored.
        /// </summary>
        private async void ClearReserveStock(CancellationToken token)
        {
            try
            {
                var cartIds = await SyncEngineLibraryInstance.SyncEngineDataRepo.GetCartIdsAsync(token);
                foreach (CartId cart in cartIds)
                {
                    // new Guid throws on a malformed CartUUIDId; that ends the loop for all
                    // remaining carts, and the catch below logs it.
                    CartSegment cartSegment = new CartSegment(new Guid(cart.CartUUIDId));
                    OperationResult<bool> operationResult = await SyncEngineLibraryInstance.SyncEngineDataRepo.LiveStockRegisterDirectClearAsync(cartSegment, token);
                    if (!operationResult.HasError && operationResult.Result)
                    {
                        await SyncEngineLibraryInstance.SyncEngineDataRepo.DeleteCurrentCartID(cart.CartUUIDId, token);
                    }
                }
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, ex.Message);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
            }
        }

        /// <summary>
        /// Get API query string with parameters
        /// </summary>
        public async Task<Dictionary<string, string>> GetFullSyncVariables(bool excludeEmptyValue = false)
        {
            // Supplies the values that ReplaceVariablesInURLWithValues puts into table URLs.
            // RegisterId fills both registerId and id, and a null RegisterName falls back to
            // SERVE. With excludeEmptyValue true, exclude is empty; otherwise it names the sku,
            // EAN and serial number detail lists.
            return new Dictionary<string, string>()
            {
                { "registerId", AppSettings.WebReporter.RegisterId },
                { "registerName", AppSettings.WebReporter.RegisterName ?? "SERVE" },
                { "userId", Convert.ToString(AppSettings.WebReporter.UserId,CultureInfo.InvariantCulture) },
                { "locationId", AppSettings.WebReporter.LocationId },
                { "matrix", "true" },
                { "assembly", "true" },
                { "creditSale", "true" },
                { "startTime", DateTime.Today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + " 00:00:00" },
                { "companyId", Convert.ToString(AppSettings.WebReporter.CompanyId,CultureInfo.InvariantCulture)},
                { "isGoBillSupported", "true"},
                { "exclude", excludeEmptyValue ? string.Empty : "skuDetails,eanCodeDetails,serialNumberDetails" },
                { "counterWise", "true"},
                { "dynamicAssembly", "true"},
                { "dynamicKit", "true"},
                { "warehouseId",AppSettings.WebReporter.WarehouseId},
                { "id", AppSettings.WebReporter.RegisterId },{ "service", "true" },
            };
        }

        public async Task<Dictionary<string, string>> GetIncrementalSyncVariables(bool excludeEmptyValue = false)
        {
            // Same keys and values as GetFullSyncVariables, plus syncTS, which starts empty here.
            return new Dictionary<string, string>()
            {
                { "registerId", AppSettings.WebReporter.RegisterId },
                { "registerName", AppSettings.WebReporter.RegisterName ?? "SERVE" },
                { "userId", Convert.ToString(AppSettings.WebReporter.UserId,CultureInfo.InvariantCulture) },
                { "locationId", AppSettings.WebReporter.LocationId },
                { "matrix", "true" },
                { "assembly", "true" },
                { "creditSale", "true" },
                { "startTime", DateTime.Today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + " 00:00:00" },
                { "syncTS", string.Empty },
                { "companyId", Convert.ToString(AppSettings.WebReporter.CompanyId,CultureInfo.InvariantCulture)},
                { "isGoBillSupported", "true"},
                { "exclude", excludeEmptyValue ? string.Empty : "skuDetails,eanCodeDetails,serialNumberDetails" },
                { "counterWise", "true"},
                { "dynamicAssembly", "true"},
                { "dynamicKit", "true"},
                { "warehouseId",AppSettings.WebReporter.WarehouseId},
                { "id", AppSettings.WebReporter.RegisterId },{ "service", "true" },
            };
        }

        /// <summary>
        /// Gets the synchronise table ApI result asynchronous.
        /// </summary>
        public async Task<APIResult> GetSyncTableAPIResult(TablesSync table, Dictionary<string, string> variables, string paginationQuery, bool isPagination, CancellationToken token, bool incrementalSync = false, string apiEndParam = "", bool isRemoveQChar = false, double timer = 2, bool dontAddLimit = false)
        {
            string host = string.Empty;
            // Incremental and full syncs use different query and replacement strings from the
            // table's TablesSync row.
            string syncQuery = incrementalSync ? table.IncrementalSyncQuery : table.FullSyncQuery;
            // With isRemoveQChar set, a leading question mark is stripped from the table query, so
            // ?a=1 becomes a=1.
            if (!string.IsNullOrEmpty(syncQuery) & isRemoveQChar)
            {
                if (syncQuery.Length > 0 && syncQuery.First() == '?')
                {
                    syncQuery = syncQuery.Substring(1, syncQuery.Length - 1);
                }
            }
            // Account-context tables go to the accounts v1 path under WebReporterLink; all others
            // use WebReporterAPILink.
            string webreporterApiLink = table.IsAccountContext ? string.Format(CultureInfo.InvariantCulture, "{0}{1}", AppSettings.WebReporter.WebReporterLink, "/api/accounts/v1/") : AppSettings.WebReporter.WebReporterAPILink;
            // When both query parts are empty, limit=1000 starts the query with a question mark,
            // unless dontAddLimit leaves the limit out. Otherwise limit=1000 is appended with an
            // ampersand. For example, endpoint v1/, alias items and query ?x=1 give the base link
            // plus v1/items?x=1&limit=1000.
            if (string.IsNullOrEmpty(syncQuery) && string.IsNullOrEmpty(paginationQuery))
            {
                if (dontAddLimit)
                {
                    host = string.Format(CultureInfo.InvariantCulture, "{0}{1}{2}{3}", webreporterApiLink, table.ApiEndpoint + table.Alias + apiEndParam, syncQuery, paginationQuery);
                }
                else
                {
                    host = string.Format(CultureInfo.InvariantCulture, "{0}{1}{2}{3}?{4}", webreporterApiLink, table.ApiEndpoint + table.Alias + apiEndParam, syncQuery, paginationQuery, "limit=1000");
                }
            }
            else
            {
                host = string.Format(CultureInfo.InvariantCulture, "{0}{1}{2}{3}&{4}", webreporterApiLink, table.ApiEndpoint + table.Alias + apiEndParam, syncQuery, paginationQuery, "limit=1000");
            }

            string replaceValues = incrementalSync ? table.IncrementalSyncReplacementVariables : table.FullSyncReplacementVariables;
            // Placeholders are replaced from variables only when the table defines replacement
            // names. After that, the base product may add a company data context if the table
            // requires one.
            string fullHost = replaceValues != null ? ReplaceVariablesInURLWithValues(host, replaceValues, variables, token) : host;
            fullHost = AppSettings.WebReporter.CurrentBaseProduct.SetCompanyDataContextIfRequired(fullHost, table.IsCompanyDataContextRequired);

            APIResult apiResult = new APIResult();
            // If the auth headers are missing or failed, the method returns an APIResult holding
            // only the auth exception, and no request is sent.
            OperationResult<Dictionary<string, string>> authTokenResult = await AuthHeaders.GetAuthHeaders();
            if (authTokenResult.HasError || authTokenResult.Result == null)
            {
                apiResult.InternalException = authTokenResult.InternalException;
                return apiResult;
            }
            var headers = authTokenResult.Result;

            // Authentication travels in the headers, so the client uses AuthenticationType.None;
            // timer, which defaults to 2, is passed through to GetAPIResultAsync.
            APIClient client = new APIClient(fullHost, AuthenticationType.None, HttpMethod.Get, headers, null);
            apiResult = await client.GetAPIResultAsync(token, timer);

            return apiResult;
        }
        /// <summary>
        /// Updates the realm table.
        /// </summary>
        public async Task UpdateRealmTable(TablesSync table, string value, bool isDrop, CancellationToken token, bool incrementalSync = false, bool liveDirectFetch = false)
        {
            try
            {
                Log.Debug("Class name :: " + table.ClassName, MethodBase.GetCurrentMethod());

                // Null JSON values are ignored, so those properties keep their defaults instead of
                // being set to null.
                JsonSerializerSettings settings = new JsonSerializerSettings
                {
                    NullValueHandling = NullValueHandling.Ignore,
                };
                // Parses the raw response into ResultType and hands it to the overload below,
                // which does all the writing.
                ResultType jsonResult = JsonConvert.DeserializeObject<ResultType>(value, settings);

                await UpdateRealmTable(table, jsonResult, isDrop, token, incrementalSync, liveDirectFetch);
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, "", "", "", InternalExceptionType.Data, ErrorCode.DataBaseError, ExceptionType.ERROR, false);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                // Logs the error, then rethrows the wrapper's InnerException so the caller's own
                // error handling still runs.
                throw internalException.InnerException;
            }
        }
        /// <summary>
        /// Writes one batch of rows for one table, choosing a path by class name. Incremental
        /// Product, MatrixCategory and ConversionMapping batches get extra bookkeeping or
        /// pre-deletes, and LoyaltyProgram slabs get computed keys. Every other class goes through
        /// the relationship-table step and a bulk insert-or-replace.
        /// </summary>
        public async Task UpdateRealmTable(TablesSync table, ResultType jsonResult, bool isDrop, CancellationToken token, bool incrementalSync = false, bool liveDirectFetch = false)
        {
            try
            {
                Log.Debug("Class name :: " + table.ClassName, MethodBase.GetCurrentMethod());

                Stopwatch watch = Stopwatch.StartNew();
                // A lock body cannot contain await, so everything inside is synchronous; only one
                // thread at a time can write through this connection here.
                lock (SQLiteConnection)
                {
                    Stopwatch tranWatch = Stopwatch.StartNew();
                    // sqlite-net's RunInTransaction commits when the action returns and rolls back
                    // if it throws, so a failing row leaves none of the batch written.
                    SQLiteConnection.RunInTransaction(() =>
                    {
                        // The product path runs only for incremental batches that are not drops;
                        // full syncs and drops of Product fall to the generic branch.
                        if (!isDrop && table.ClassName == "Product" && incrementalSync)
                        {
                            var records = jsonResult[table.ClassName] as IEnumerable<object>;
                            // Every product id goes into SyncedProductIds and UpdatedProductIds;
                            // UpdatedIds also gets the id when the product type is matrix,
                            // compared case-insensitively.
                            foreach (var x in jsonResult[table.ClassName] as IEnumerable<Product>)
                            {
                                SyncedProductIds.Add(x.Id);
                                if ("matrix".Equals(x.ProductType, StringComparison.OrdinalIgnoreCase))
                                {
                                    UpdatedIds.Add(x.Id);
                                }
                                if (x.Ingredients.Count > 0)
                                {
                                    foreach (var ing in x.Ingredients)
                                    {
                                        // Ingredient ids become id-productCode-ingredientCode, so
                                        // id 5 with codes P1 and I9 gives 5-P1-I9, and rows that
                                        // share an id but differ in codes get distinct keys.
                                        ing.Id = string.Format(ing.Id + "-" + ing.ProductCode + "-" + ing.IngredientProductCode);
                                    }
                                }

                                UpdatedProductIds.Add(x.Id);
                                // On a live direct fetch, each product's serial number, SKU and
                                // EAN detail children are also written inside the same
                                // transaction.
                                if (liveDirectFetch)
                                {
                                    SQLiteConnection.InsertOrReplaceAllWithChildren(x.SerialNumberDetails, true);
                                    SQLiteConnection.InsertOrReplaceAllWithChildren(x.SkuDetails, true);
                                    SQLiteConnection.InsertOrReplaceAllWithChildren(x.EanCodeDetails, true);
                                }
                            }
                            // All product rows are written once after the loop, with recursive
                            // children, so the rewritten ingredient ids are the ones stored.
                            SQLiteConnection.InsertOrReplaceAllWithChildren(records, true);
                        }
                        else if (!isDrop && table.ClassName == "MatrixCategory"
                            && incrementalSync)
                        {
                            // Before each MatrixCategory insert, existing MatrixCategoryId rows
                            // with the same ItemId are deleted, so only the new data's ids remain;
                            // the ItemId is then queued in UpdatedIds for matrix recomputation.
                            foreach (var x in jsonResult[table.ClassName] as IEnumerable<object>)
                            {
                                if (x is MatrixCategory matrixCategory)
                                {
                                    SQLiteConnection.Table<MatrixCategoryId>().Delete(
                                        i => i.ItemId == matrixCategory.ItemId);
                                }
                                SQLiteConnection.InsertOrReplaceWithChildren(x, true);
                                if (x is MatrixCategory m)
                                {
                                    UpdatedIds.Add(m.ItemId);
                                }
                            }
                        }
                        else if (!isDrop && table.ClassName == "ConversionMapping"
                            && incrementalSync)
                        {
                            // Existing ConversionMapping rows with the same product and conversion
                            // pair are deleted before the insert, leaving one current row per
                            // pair.
                            foreach (var x in jsonResult[table.ClassName] as IEnumerable<object>)
                            {
                                if (x is ConversionMapping conversionMapping)
                                {
                                    SQLiteConnection.Table<ConversionMapping>().Delete(
                                        i => i.ProductId == conversionMapping.ProductId &&
                                            i.ConversionId == conversionMapping.ConversionId);
                                }
                                SQLiteConnection.InsertOrReplaceWithChildren(x, true);
                            }
                        }
                        else if (table.ClassName == "LoyaltyProgram")
                        {
                            // Unlike the paths above, this one runs for full syncs, incremental
                            // syncs and drops alike, and each program's slabs get their keys
                            // before the program is inserted.
                            foreach (var x in jsonResult[table.ClassName] as IEnumerable<object>)
                            {
                                if (x is LoyaltyProgram loyaltyProgram)
                                {
                                    foreach (LoyaltyCalculationSlabDetail slab in loyaltyProgram.CalculateSlabDetails)
                                    {
                                        long.TryParse($"{slab.LoyaltyId}{slab.SlabNo:D4}", out long primaryKey);
                                        // Key is the loyalty id and the slab number in four
                                        // digits joined as text, e.g. LoyaltyId 12 and SlabNo 3
                                        // give 120003, so distinct pairs give distinct keys while
                                        // slab numbers stay below 10000. TryParse leaves 0 if the
                                        // joined digits overflow a long.
                                        slab.PrimaryKey = primaryKey;

                                        // Previous-level points are set only for point-based
                                        // programs when the base product asks for them. The
                                        // calculation reads the lower slab's PrevLevelPoint, so a
                                        // running total carries over only if that slab came
                                        // earlier in CalculateSlabDetails.
                                        if (!loyaltyProgram.IsAmountBased &&
                                            AppSettings.WebReporter.CurrentBaseProduct.CalculatePreviousLevelLoyaltyPoint)
                                        {
                                            slab.PrevLevelPoint = CalculatePreviousLvlLoyaltyPoint(loyaltyProgram, slab);
                                        }

                                    }
                                }
                                SQLiteConnection.InsertOrReplaceWithChildren(x, true);
                            }
                        }
                        else
                        {
                            // EanCodeDetail rows mark their ItemIds as synced products in every
                            // mode, not only in incremental sync.
                            if (table.ClassName == "EanCodeDetail")
                            {
                                var eanCodeDetails = jsonResult[table.ClassName] as IEnumerable<EanCodeDetail>;
                                SyncedProductIds.AddRange(eanCodeDetails.Select(i => i.ItemId).ToList());
                            }
                            // ToDeletetheRelationShipTables runs for batches that are not drops,
                            // before the bulk insert-or-replace below.
                            if (!isDrop)
                            {
                                ToDeletetheRelationShipTables(jsonResult, table);
                            }

                            var records = jsonResult[table.ClassName] as IEnumerable<object>;
                            SQLiteConnection.InsertOrReplaceAllWithChildren(records, true);
                        }
                        // For incremental batches that are not drops, DeleteSyncedRecords runs
                        // inside the same transaction after whichever path ran, so its deletions
                        // commit or roll back together with the inserts.
                        if (!isDrop & incrementalSync)
                        {
                            DeleteSyncedRecords(table, jsonResult);
                        }
                    });

                    tranWatch.Stop();
                    Log.Debug(string.Format("Transaction completed :::: Time taken :::: {0} ms.", tranWatch.ElapsedMilliseconds), MethodBase.GetCurrentMethod());
                    SQLiteConnection.Commit();

                    tranWatch.Stop();
                }
                watch.Stop();
                Log.Debug(string.Format("Lock completed :::: Time taken :: {0} ms", watch.ElapsedMilliseconds), MethodBase.GetCurrentMethod());
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, "", "", "", InternalExceptionType.Data, ErrorCode.DataBaseError, ExceptionType.ERROR, false);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                throw internalException.InnerException;
            }
        }

        /// <summary>
        /// Returns the points accumulated below this slab: the span of the slab just below, divided
        /// by its LevelValue and multiplied by its EquivPoint, plus that slab's own PrevLevelPoint.
        /// Slab 1, or a missing lower slab, gives 0.
        /// </summary>
        private double CalculatePreviousLvlLoyaltyPoint(LoyaltyProgram loyaltyProgram, LoyaltyCalculationSlabDetail slab)
        {
            double prevLoyaltyPoint = 0;

            if (slab.SlabNo == 1)
            {
                return prevLoyaltyPoint;
            }

            //lets try with amount...
            LoyaltyCalculationSlabDetail outLoyaltySlab = loyaltyProgram.CalculateSlabDetails.FirstOrDefault(i => i.SlabNo == slab.SlabNo - 1);

            double amountDiff = 0.0;
            double div = 0.0;

            if (outLoyaltySlab != null)
            {
                // A whole-number StartAmount is lowered by 0.01 so the span includes the start;
                // for example, start 100 and end 200 give 200 - 99.99 = 100.01. A fractional start
                // fails TryParse and is lowered by 1, so 100.5 gives a span of 100.5 up to 200. A
                // zero start is not adjusted.
                int.TryParse(outLoyaltySlab.StartAmount.ToString(), out int intStartAmount);
                double endAmount = outLoyaltySlab.EndAmount;

                int secondIfInit = (outLoyaltySlab.StartAmount != 0) ? 1 : 0;

                if (outLoyaltySlab.StartAmount == intStartAmount)
                {
                    amountDiff = (endAmount - (outLoyaltySlab.StartAmount - ((outLoyaltySlab.StartAmount != 0) ? 0.01 : 0)));
                }
                else
                {
                    amountDiff = (endAmount - (outLoyaltySlab.StartAmount - secondIfInit));
                }

                // For example, a span of 100.01 with LevelValue 10 and EquivPoint 1 gives 10.001,
                // before the lower slab's PrevLevelPoint is added. In double arithmetic, a
                // LevelValue of 0 gives infinity or NaN.
                div = amountDiff / outLoyaltySlab.LevelValue * outLoyaltySlab.EquivPoint;

                div += outLoyaltySlab.PrevLevelPoint;
            }

            return div;

        }

        public async Task ComputeMatrixForIncrementalSync(CancellationToken token)
        {
            // Takes the distinct ids, since products and matrix categories can add the same id;
            // UpdatedIds itself is left unchanged.
            await ComputeMatrixCombinations(false, UpdatedIds.Select(x => x).Distinct().ToList(), this, token);
        }

        public List<ApiResource> GetCurrentApiResources()
        {
            List<ApiResource> apiResources = new List<ApiResource>();
            try
            {
                // Converts each stored row with ToModel. Any failure, including a null sequence
                // reaching AddRange, is logged and returns the list built so far, which is empty
                // at this point.
                var currentApiResources = SQLiteConnection.Table<ApiResource>()?.ToList();
                apiResources.AddRange(currentApiResources?.Select(i => i?.ToModel())??null);
                return apiResources;
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, "", "", "", InternalExceptionType.Data,
                              ErrorCode.DataBaseError, ExceptionType.ERROR, false);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                return apiResources;
            }
        }
    }
}
