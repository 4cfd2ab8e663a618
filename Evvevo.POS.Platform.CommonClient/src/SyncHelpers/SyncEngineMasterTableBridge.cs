/*
 * Connects the sync engine's master-table operations with the client's own table operations object
 * for migration and table dropping. TableOperation must hold an ITableOperations instance.
 * Otherwise the as casts yield null and the drop methods throw.
 */
using System;
using System.Threading.Tasks;
using Evvevo.POS.Core.LibraryHelper;
using Evvevo.POS.Platform.CommonClient.Helpers;
using Evvevo.POS.Platform.SyncEngine.Helpers;

namespace Evvevo.POS.Platform.CommonClient.SyncHelpers
{
    public class SyncEngineMasterTableBridge: ISyncEngineMasterTableBridge
    {
        public object TableOperation { get; set; }

        public async Task MasterTableMigration()
        {
            // Migration is skipped when the engine reports that none is needed.
            if (MasterTableOperations.IsMigrationRequired(ClientHelper.SyncHelper.SyncEngine))
            {
                await MasterTableOperations.PerformMigration(ClientHelper.SyncHelper.SyncEngine);
            }
        }


        public async Task DropAllTables()
        {
            // Engine-level tables are dropped first, registered before unregistered, and the
            // client's tables follow in the same order.
            await MasterTableOperations.DropRegisteredTables(ClientHelper.SyncHelper.SyncEngine);
            await MasterTableOperations.DropUnRegisteredTables(ClientHelper.SyncHelper.SyncEngine);
            await (TableOperation as ITableOperations).DropRegisteredTables();
            await (TableOperation as ITableOperations).DropUnRegisteredTables();
        }


        public async Task DropUnRegisteredTables()
        {
            // Drop UnRegistered Tables
            await MasterTableOperations.DropUnRegisteredTables(ClientHelper.SyncHelper.SyncEngine);
            await (TableOperation as ITableOperations).DropUnRegisteredTables();
        }
    }
}
