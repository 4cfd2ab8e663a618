/*
 * Runs one fetch pass of the sync engine. It pushes unsynced sales first, then compares the
 * resource lists the caller passed in (each table's previous SyncTS) with freshly fetched ones,
 * and for each table picks a full re-sync, an incremental sync from the old SyncTS, or nothing.
 * The instance fields APIResources, AccountAPIResource, SyncedProductIds, UpdatedProductIds and
 * UpdatedIds are shared with the rest of the partial class, and the ID lists filled while tables
 * sync drive the image, matrix and validation steps after the loop. A failed sales push, register
 * check, resource fetch or table sync returns false at once and skips every later step.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;
using Newtonsoft.Json;
using RestSharp;
using SQLiteNetExtensions.Extensions;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ClientAudit = Evvevo.POS.CoreHelper.DataBase.Models.ClientAudit;

namespace Evvevo.POS.Platform.SyncEngine.Helpers
{
    public partial class SyncEngine
    {
        #region Public Methods

        /// <summary>
        /// Process to perform sync for all tables
        /// </summary>
        /// <param name="token"></param>
        /// <returns></returns>
        public async Task<OperationResult<bool>> FetchData(CancellationToken token, List<ApiResource> apiResources, List<AccountsApiResource> accountApiResources, bool isAutoSync = false, bool isManualNot = false)
        {
            // Result starts at its default; after the table loop it takes the outcome of the last
            // table, and failures return early, so a run with no tables returns the default.
            OperationResult<bool> operationResult = new OperationResult<bool>();
            // Carried across loop iterations, and its last value becomes the result.
            bool isSuccessSync = false;
            // Tables whose incremental or first-time sync raises ShouldRefreshDataBeforeSale; the
            // other-user branch sets that flag for its tables regardless of this list.
            List<string> shouldRefreshDataCheck = new List<string> { "Offer", "Payment", "Configuration", "UserMenu", "UserConfiguration" };
            // Read before any table syncs, so it keeps the financial year end as it was before
            // this run; it is empty when there is no Organization row.
            YearEndDateBeforeSync = SQLiteConnection.Table<Organization>()?.FirstOrDefault()?.FinancialYearEnd ?? string.Empty;
            // Sales are pushed before anything is fetched, but the response is only checked after
            // the register check below.
            var syncResponse = await SyncEngineLibraryInstance.SyncEngineDataRepo.SyncUnsyncedSales(token, isAutoSync);
            // Under third-party login access, a call without isManualNot stops when the register
            // is not live or a sale post error code is set, and returns false with no
            // InternalException.
            if (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess && !isManualNot && (!await SyncEngineLibraryInstance.SyncEngineDataRepo.FetchRegisterLiveAsync(CancellationToken.None) || AppSettings.WebReporter.SalePostErrorCode != null))
            {
                operationResult.Result = false;
                return operationResult;
            }
            // Reset at the start so it only holds product IDs gathered during this run.
            SyncedProductIds = new List<long>();
            // A null response counts as success; only an error or a false result stops the fetch.
            if (syncResponse != null && (syncResponse.HasError || !syncResponse.Result))
            {
                operationResult.InternalException = syncResponse.InternalException;
                operationResult.Result = false;
                return operationResult;
            }
            // Shared by the branches below: each one overwrites the "syncTS" key before use, so a
            // value set for one table never reaches the next table's sync.
            Dictionary<string, string> fullSyncVariableValues = await GetIncrementalSyncVariables(false);
            // The caller's lists hold the SyncTS values from before this run and serve as the
            // "old" side of each table's comparison.
            var apiResourcesVariableOld = apiResources;
            var accountApiResourcesVariableOld = accountApiResources;
            APIResources = await GetResources(token);
            AccountAPIResource = await GetAccountResources(token);
            // Only the API resources are required; a null AccountAPIResource just makes the
            // account lookups below return null.
            if (APIResources == null)
            {
                operationResult.Result = false;
                return operationResult;
            }
            // A null ShouldFetchData counts as include; only an explicit false leaves a table out.
            var tables = SyncMeta?.TablesSync?.Where(i => i.ShouldFetchData != false).ToList();
            // A missing AUTSYIN row is read as "0".
            long ismanualSync = Convert.ToInt64(SQLiteConnection.Table<Configuration>()?.FirstOrDefault(i => i.TagId == "AUTSYIN")?.ConfigValue ?? "0");
            // Example: with isManualNot true and AUTSYIN "1", the list becomes the tables flagged
            // ShouldLoginFetchData, whatever their ShouldFetchData value.
            if (isManualNot && ismanualSync > 0)
            {
                tables = SyncMeta?.TablesSync?.Where(i => i.ShouldLoginFetchData).ToList();
            }
            if (ConfigFileResolver.ConfigInfo.DontSyncCustomerMaster)
            {
                tables = tables.Where(i => i.ClassName != "Customer").ToList();
            }
            if (tables != null)
            {
                foreach (var table in tables)
                {
                    // Under third-party login, HomeDeliveryType is always fully re-synced. No
                    // continue follows, so the table still goes through the comparison branches
                    // below and can be synced again there.
                    if (table.ClassName == "HomeDeliveryType" && AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
                    {
                        // The lock serialises use of the shared connection; clearing both
                        // timestamps in one transaction makes the following sync start from
                        // nothing.
                        lock (SQLiteConnection)
                        {
                            SQLiteConnection.RunInTransaction(() =>
                            {
                                SQLiteConnection.Execute(@"UPDATE APIResource SET SyncTS = null Where tableName ='HomeDeliveryType'");
                                SQLiteConnection.Execute(@"Update sync_meta set LastSyncDateTime = null where ClassName ='HomeDeliveryType'");
                            });
                            SQLiteConnection.Commit();
                        }
                        var syncVariables = await GetFullSyncVariables(false);
                        isSuccessSync = await SyncTable(table, syncVariables, string.Empty, false, token, false);
                    }
                    // Matched by ClassName; each lookup is null when that list has no entry for
                    // the table.
                    var apiResourcesOld = apiResourcesVariableOld?.FirstOrDefault(p => p.ResourceName == table.ClassName);
                    var apiResourcesNew = APIResources?.ApiResources?.FirstOrDefault(p => p.ResourceName == table.ClassName);

                    var accountsApiResourcesOld = accountApiResourcesVariableOld?.FirstOrDefault(p => p.ResourceName == table.ClassName);
                    var accountsApiResourcesNew = AccountAPIResource?.ApiResources?.FirstOrDefault(p => p.ResourceName == table.ClassName);

                    // When another user has logged in, user-specific tables are fetched again from
                    // scratch whatever their SyncTS.
                    if ((table.ClassName == "UserMenu" || table.ClassName == "UserConfiguration" || table.ClassName == "AccountsUserMenu") && AppSettings.WebReporter.IsLoggedInWithAnotherUser)
                    {
                        lock (SQLiteConnection)
                        {
                            // The AccountsUserMenu timestamp lives in AccountsApiResource; the
                            // other two live in APIResource.
                            if (table.ClassName == "AccountsUserMenu")
                            {
                                SQLiteConnection.RunInTransaction(() =>
                                {
                                    SQLiteConnection.Execute("UPDATE AccountsApiResource SET syncTS = null Where TableName = 'AccountsUserMenu'");
                                    SQLiteConnection.Execute("UPDATE sync_meta SET LastSyncDateTime = null Where ClassName = 'AccountsUserMenu'");
                                });
                            }
                            else if (table.ClassName == "UserConfiguration")
                            {
                                SQLiteConnection.RunInTransaction(() =>
                                {
                                    SQLiteConnection.Execute("UPDATE APIResource SET syncTS = null Where TableName = 'UserConfiguration'");
                                    SQLiteConnection.Execute("UPDATE sync_meta SET LastSyncDateTime = null Where ClassName = 'UserConfiguration'");
                                });
                            }
                            else
                            {
                                SQLiteConnection.RunInTransaction(() =>
                                {
                                    SQLiteConnection.Execute("UPDATE APIResource SET syncTS = null Where TableName = 'UserMenu'");
                                    SQLiteConnection.Execute("UPDATE sync_meta SET LastSyncDateTime = null Where ClassName = 'UserMenu'");
                                });
                            }
                            SQLiteConnection.Commit();
                        }
                        // A syncTS of "0" asks for the whole table. The fourth argument is true
                        // here, as in the first-time branch.
                        fullSyncVariableValues["syncTS"] = "0";
                        isSuccessSync = await SyncTable(table, fullSyncVariableValues, string.Empty, true, token, false);
                        // Set before the success check, so it stays set even when this sync fails.
                        AppSettings.WebReporter.ShouldRefreshDataBeforeSale = true;
                        if (!isSuccessSync)
                        {
                            operationResult.Result = isSuccessSync;
                            return operationResult;
                        }
                        if (apiResourcesNew != null || accountsApiResourcesNew != null)
                        {
                            await UpdateSpecificRealmResourceTable(apiResourcesNew, accountsApiResourcesNew, true, token);
                        }
                    }
                    else if (accountsApiResourcesOld != null && accountsApiResourcesNew != null && accountsApiResourcesNew.SyncTS != accountsApiResourcesOld.SyncTS && table.IsAccountContext)
                    {
                        // Account-context table whose SyncTS changed: it syncs incrementally from
                        // the old stamp. Example: old 100, new 150 sends syncTS "100". The last
                        // argument is true, as on the print/denomination path.
                        fullSyncVariableValues["syncTS"] = accountsApiResourcesOld.SyncTS.ToString();
                        isSuccessSync = await SyncTable(table, fullSyncVariableValues, string.Empty, false, token, true);
                        if (shouldRefreshDataCheck.Contains(table.ClassName)) { AppSettings.WebReporter.ShouldRefreshDataBeforeSale = true; }
                        if (!isSuccessSync)
                        {
                            operationResult.Result = isSuccessSync;
                            return operationResult;
                        }
                        // Stores the new stamp so the next run compares against it.
                        await UpdateSpecificRealmResourceTable(apiResourcesNew, accountsApiResourcesNew, false, token);
                    }
                    else if (apiResourcesOld != null && apiResourcesNew != null && apiResourcesNew.SyncTS != apiResourcesOld.SyncTS)
                    {
                        // Most tables are cleared and fully re-synced on any stamp change; only
                        // the three named tables take the incremental path.
                        if (table.ClassName != "PrintProfileDetail" && table.ClassName != "PrintFieldDetail" && table.ClassName != "DenominationMaster")
                        {
                            lock (SQLiteConnection)
                            {
                                SQLiteConnection.RunInTransaction(() =>
                                {
                                    SQLiteConnection.Execute("UPDATE APIResource SET SyncTS = null Where tableName = ?;", table.ClassName);
                                    SQLiteConnection.Execute("UPDATE sync_meta SET LastSyncDateTime = null Where ClassName = ?;", table.ClassName);
                                });
                                SQLiteConnection.Commit();
                            }
                            // Uses a fresh variable set here instead of the shared dictionary.
                            var syncVariables = await GetFullSyncVariables(false);
                            isSuccessSync = await SyncTable(table, syncVariables, string.Empty, false, token, false);
                        }
                        else
                        {
                            // Example: old SyncTS 200, new 260 sends syncTS "200".
                            fullSyncVariableValues["syncTS"] = apiResourcesOld.SyncTS.ToString();
                            isSuccessSync = await SyncTable(table, fullSyncVariableValues, string.Empty, false, token, true);
                            if (shouldRefreshDataCheck.Contains(table.ClassName)) { AppSettings.WebReporter.ShouldRefreshDataBeforeSale = true; }
                        }
                        if (!isSuccessSync)
                        {
                            operationResult.Result = isSuccessSync;
                            return operationResult;
                        }
                        await UpdateSpecificRealmResourceTable(apiResourcesNew, accountsApiResourcesNew, false, token);
                    }
                    else if ((!table.IsAccountContext && apiResourcesOld == null) || (table.IsAccountContext && accountsApiResourcesOld == null))
                    {
                        // First sync of a table: no old stamp exists for its context (the API list
                        // for normal tables, the accounts list for account-context tables), so
                        // everything is requested.
                        fullSyncVariableValues["syncTS"] = "0";
                        isSuccessSync = await SyncTable(table, fullSyncVariableValues, string.Empty, true, token, false);
                        if (shouldRefreshDataCheck.Contains(table.ClassName)) { AppSettings.WebReporter.ShouldRefreshDataBeforeSale = true; }
                        if (!isSuccessSync)
                        {
                            operationResult.Result = isSuccessSync;
                            return operationResult;
                        }
                        if (apiResourcesNew != null || accountsApiResourcesNew != null)
                        {
                            await UpdateSpecificRealmResourceTable(apiResourcesNew, accountsApiResourcesNew, false, token);
                        }
                    }
                    else
                    {
                        // The stamps match or the new entry is missing, so nothing is fetched and
                        // the table counts as successful.
                        isSuccessSync = true;
                        operationResult.Result = isSuccessSync;
                    }
                }
                // Every failing branch returns early and the last branch sets true, so this is
                // true when at least one table was processed and false for an empty list.
                operationResult.Result = isSuccessSync;
                // Cleared only when a table list existed, so a null list leaves the other-user
                // flag set for the next run.
                AppSettings.WebReporter.IsLoggedInWithAnotherUser = false;
            }
            // Stored client audits are posted only when the current base product needs them.
            var clientAudits = SQLiteConnection.Table<ClientAudit>()?.ToList();
            if (clientAudits != null && clientAudits.Count > 0 && AppSettings.WebReporter.CurrentBaseProduct.IsClientAuditNeeded)
            {
                List<string> clientUIDs = new List<string>();
                clientUIDs.AddRange(clientAudits.Select(i => i.ClientUID));
                foreach (var value in clientUIDs)
                {
                    var clientAudit = SQLiteConnection.Table<ClientAudit>().First(p => p.ClientUID == value);
                    var clientAuditResult = SQLiteConnection.GetWithChildren<ClientAudit>(clientAudit?.Id, recursive: false);
                    var clientAuditSerialized = JsonConvert.SerializeObject(clientAuditResult);
                    // The JSON round trip turns the database model, with its children loaded one
                    // level deep, into the helper model of the same name for posting. The post
                    // result is not checked, and no rows are removed here.
                    var clientAuditToPost = JsonConvert.DeserializeObject<Evvevo.POS.CoreHelper.HelperModels.ClientAudit>(clientAuditSerialized);
                    var result = await SyncEngineLibraryInstance.SyncEngineDataRepo.SaveAuditsAsync(clientAuditToPost, true, token);
                }
            }
            // Menu audits are posted on every run, whatever happened with the tables.
            await SyncEngineLibraryInstance.SyncEngineDataRepo.SaveMenuAuditAsync(true, token).ConfigureAwait(false);
            if (UpdatedProductIds != null && UpdatedProductIds.Any())
            {
                // A local copy is needed because the field is replaced at the end of this method;
                // the captured list keeps this run's IDs. The task is not awaited, so image
                // storing may still run after this method returns.
                var changedProductIds = UpdatedProductIds;
                _ = System.Threading.Tasks.Task.Run(async () => await StoreProductImages(false, changedProductIds, this, token));
            }
            if (UpdatedIds != null
                && UpdatedIds.Any())
            {
                // This runs for updated IDs and again below for synced product IDs, so the matrix
                // can be computed twice in one run.
                await ComputeMatrixForIncrementalSync(token).ConfigureAwait(false);
            }
            if (SyncedProductIds != null
                && SyncedProductIds.Any())
            {
                await ComputeMatrixForIncrementalSync(token).ConfigureAwait(false);
            }
            if (AppSettings.WebReporter.CurrentVertical.IsItemFavouritesNeeded)
            {
                // Uses the configured API request timeout.
                await GenerateItemFavourite(false, ConfigFileResolver.ConfigInfo.APIRequestTimeOut, token).ConfigureAwait(false);
            }
            // Post-sync steps run in this fixed order, after all tables and audits are done.
            await PerformYearEndSequenceResetProcess(token).ConfigureAwait(false);
            await PerformLocationWiseItemOperation().ConfigureAwait(false);
            await PerformCategoryWiseStockValidation().ConfigureAwait(false);
            await PerformEanCodeValidation().ConfigureAwait(false);
            await UpdatedProductsEanCodeValidation().ConfigureAwait(false);
            await SyncEngineLibraryInstance.SyncEngineToClientBridge.PerformApiMigrationProcess(token);
            // Purging, add-on licence fetches and vacuuming run only on non-automatic syncs.
            if (!isAutoSync)
            {
                await SyncEngineLibraryInstance.SyncEngineDataRepo.PurgeOldSales(20, token);
                if (AppSettings.WebReporter.AppType.IsAddonLicenseApplicable)
                {
                    await GetAddonLicenseDetails(token);
                    await GetEFTAddonLicenseDetails(token);
                }
                // SQLite cannot VACUUM inside an open transaction, so the step is skipped while
                // one is active.
                if (!SQLiteConnection.IsInTransaction)
                {
                    await PerformVacuumClean();
                }
            }
            // Emptied so the next run collects only its own changed IDs.
            UpdatedProductIds = new List<long>();
            UpdatedIds = new List<long>();
            return operationResult;
        }
        #endregion
    }
}
