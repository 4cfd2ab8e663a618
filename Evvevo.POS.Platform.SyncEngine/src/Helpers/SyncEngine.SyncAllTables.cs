/*
 * Runs a full import. It loads the full-sync variables and API resources, drops unregistered
 * tables, refreshes the realm resource table, then syncs each fetchable table in order and stops
 * at the first failure. Once every table succeeds, it computes matrix combinations and starts
 * storing product images without awaiting that work. It then runs the licence and favourites steps
 * when settings allow, and finishes with validation and API migration steps.
 */
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.HelperModels;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Evvevo.POS.Platform.SyncEngine.Helpers
{
    public partial class SyncEngine
    {
        #region IMPORT METHODS

        public async Task<bool> SyncAllTablesAsync(CancellationToken token)
        {
            // If there are no tables to sync, this stays false, and false is returned even though
            // every later step still runs.
            bool isSynced = false;
            Dictionary<string, string> fullSyncVariables = await GetFullSyncVariables(false);
            APIResources = await GetResources(token);
            AccountAPIResource = await GetAccountResources(token);
            await SyncEngineMasterTableBridge.DropUnRegisteredTables();
            await UpdateRealmResourceTable(APIResources, AccountAPIResource, true, token);

            // A null ShouldFetchData counts as fetchable, so only an explicit false excludes a
            // table. The list is null when SyncMeta or TablesSync is null.
            List<TablesSync> tablesToSync = SyncMeta?.TablesSync?.Where(i => i.ShouldFetchData != false).ToList();
            if (ConfigFileResolver.ConfigInfo.DontSyncCustomerMaster)
            {
                tablesToSync = tablesToSync?.Where(i => i.ClassName != "Customer").ToList();
            }
            if (tablesToSync != null)
            {
                foreach (TablesSync tables in tablesToSync)
                {
                    // A failed table returns false at once, which skips the remaining tables and
                    // every post-sync step.
                    isSynced = await SyncTable(tables, fullSyncVariables, string.Empty, false, token, false);
                    if (!isSynced)
                        return isSynced;
                }
            }

            await ComputeMatrixCombinations(true, null, this, token);

            //Sync image for items 
            Task.Run(async () => await StoreProductImages(true, null, this, token));

            if (AppSettings.WebReporter.AppType.IsAddonLicenseApplicable)
            {
                await GetAddonLicenseDetails(token);
                await GetEFTAddonLicenseDetails(token);
            }
            if (AppSettings.WebReporter.CurrentVertical.IsItemFavouritesNeeded)
            {
                await GenerateItemFavourite(true, ConfigFileResolver.ConfigInfo.APIRequestTimeOut, token);
            }
            await PerformLocationWiseItemOperation();
            await PerformCategoryWiseStockValidation();
            await PerformEanCodeValidation();
            await UpdatedProductsEanCodeValidation();
            await SyncEngineLibraryInstance.SyncEngineToClientBridge.PerformApiMigrationProcess(token, true);
            return isSynced;
        }

        #endregion
    }
}
