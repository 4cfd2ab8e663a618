using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using CloudApi;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Interfaces;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.LibraryHelper;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DataAccess.BusinessAccess;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using Evvevo.POS.Platform.SyncEngine;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using Evvevo.POS.Tests.Core;
using Evvevo.POS.Tests.Payments;
using SQLite;
using SQLiteNetExtensions.Attributes;
using Xunit;

namespace Evvevo.POS.Tests.StandIns
{
    /// <summary>
    /// A full master-data sync of 151 SyncEngine (SyncEngineAync with a pending full sync) into a new
    /// database, from master data kept by the cloud API stand-in. The client's side (the WPF app's
    /// bridges) is played by small stand-ins below that hand on to the 149 repositories.
    /// </summary>
    [Collection("ConfigFileResolver")]
    public class FullSyncTests : IAsyncLifetime
    {
        private const string SyncMeta = @"{ ""databaseName"": ""POSDatabase"", ""tablesSync"": [
            { ""orderId"": 1, ""tableName"": ""Organization"", ""className"": ""Organization"", ""apiEndpoint"": ""organizations"", ""primaryKey"": ""id"" },
            { ""orderId"": 2, ""tableName"": ""Category"", ""className"": ""Category"", ""apiEndpoint"": ""categories"", ""primaryKey"": ""id"" },
            { ""orderId"": 3, ""tableName"": ""Product"", ""className"": ""Product"", ""apiEndpoint"": ""products"", ""primaryKey"": ""id"" } ] }";

        private readonly ConfigFolder folder = new ConfigFolder();
        private TillSettings settings;
        private CloudApiStandIn cloud;

        public async Task InitializeAsync()
        {
            cloud = await CloudApiStandIn.StartAsync("http://127.0.0.1:0");
            settings = new TillSettings();
            ConfigFileResolver.ConfigInfo = new ConfigFileClass { APIRequestTimeOut = 1, ProductCode = "GB", FullSync = true };
            AppSettings.WebReporter.WebReporterLink = cloud.Url + "/WebReporter";
            ConnectionHelper.AppendApiUrl();
            AppSettings.WebReporter.CurrentBaseProduct = new RetailEasyCloudSpecification();
        }

        public async Task DisposeAsync()
        {
            await cloud.DisposeAsync();
            settings.Dispose();
            folder.Dispose();
        }

        [Fact]
        public async Task FullSyncFillsANewDatabaseWithTheMasterData()
        {
            using (var backOffice = new HttpClient { BaseAddress = new Uri(AppSettings.WebReporter.WebReporterAPILink) })
            {
                await Post(backOffice, "organizations", @"{""organizations"": [{ ""id"": 1, ""verticalId"": 1 }]}");
                await Post(backOffice, "categories", @"{""categories"": [{ ""id"": 10, ""name"": ""Tea"" }, { ""id"": 11, ""name"": ""Coffee"" }]}");
                await Post(backOffice, "products", @"{""products"": [{ ""id"": 100, ""CategoryId"": 10, ""name"": ""Green tea"" }]}");
            }
            var engine = new SyncEngine(null) { MetaFilePath = Path.Combine(folder.Root, "Database", "POSDatabase.db") };
            Directory.CreateDirectory(Path.GetDirectoryName(engine.MetaFilePath));
            engine.SyncEngineLibraryInstance = new SyncEngineLibraryInstance(new DataRepo(engine), SyncMeta) { SyncEngineToClientBridge = new ClientBridge(engine) };
            await engine.CreateDBInstanceAsync(new MasterTables());
            MasterTables.CreateTables(engine.SQLiteConnection);

            var synced = await engine.SyncEngineAync(SyncMeta, true, CancellationToken.None);

            Assert.True(synced.Result, synced.InternalException?.Message);
            Assert.False(ConfigFileResolver.ConfigInfo.FullSync);
            Assert.Equal(1, engine.SQLiteConnection.Table<Organization>().Count());
            Assert.Equal(new long[] { 10, 11 }, engine.SQLiteConnection.Table<Category>().ToList().Select(c => c.Id).OrderBy(i => i));
            Assert.Equal("Green tea", engine.SQLiteConnection.Table<Product>().Single().Name);
            engine.SQLiteConnection.Close();
        }

        private static async Task Post(HttpClient backOffice, string resource, string json)
        {
            (await backOffice.PostAsync(resource, new StringContent(json, Encoding.UTF8, "application/json"))).EnsureSuccessStatusCode();
        }

        /// <summary>
        /// A new database needs no migration; its tables are made when it is opened (CreateTables).
        /// </summary>
        private sealed class MasterTables : ISyncEngineMasterTableBridge
        {
            public object TableOperation { get; set; }

            public Task MasterTableMigration() => Task.CompletedTask;

            public Task DropAllTables() => Task.CompletedTask;

            public Task DropUnRegisteredTables() => Task.CompletedTask;

            /// <summary>
            /// The tables of the synced classes, their children and the ones the sync reads, as the client creates them.
            /// </summary>
            public static void CreateTables(SQLiteConnection connection)
            {
                var created = new HashSet<Type>();
                foreach (var type in new[] { typeof(Organization), typeof(Category), typeof(Product), typeof(ApiResource), typeof(AccountsApiResource), typeof(ItemFavourite), typeof(Configuration) })
                {
                    CreateTables(connection, type, created);
                }
            }

            private static void CreateTables(SQLiteConnection connection, Type type, HashSet<Type> created)
            {
                created.Add(type);
                connection.CreateTable(type);
                foreach (var property in type.GetProperties().Where(p => p.GetCustomAttribute<RelationshipAttribute>(true) != null))
                {
                    var child = property.PropertyType.IsGenericType ? property.PropertyType.GetGenericArguments()[0] : property.PropertyType;
                    if (!created.Contains(child))
                    {
                        CreateTables(connection, child, created);
                    }
                }
            }
        }

        private sealed class DataRepo : ISyncEngineDataRepo
        {
            private readonly SyncEngine engine;

            public DataRepo(SyncEngine engine)
            {
                this.engine = engine;
            }

            public Task<OperationResult<IVerticalSpecfications>> CreateVerticalObject(int verticalId, CancellationToken token) => new VerticalCreator().CreateVerticalObject(verticalId, token);

            public Task ComputeRealCombinations(bool shouldFullSyncResources, List<long> ids, CancellationToken token) => new MatrixRepositry().ComputeRealCombinations(shouldFullSyncResources, engine, ids, token);

            public Task<OperationResult<bool>> SyncUnsyncedSales(CancellationToken token, bool isAutoSync) => new SaleRepositry().SyncUnsyncedSales(engine, token, isAutoSync);

            public Task<IEnumerable> GetCartIdsAsync(CancellationToken token) => Task.FromResult<IEnumerable>(new List<CartId>());

            public Task<OperationResult<bool>> DeleteCurrentCartID(string id, CancellationToken token) => Done();

            public Task<OperationResult<bool>> LiveStockRegisterDirectClearAsync(CartSegment cart, CancellationToken token) => Done();

            public Task<OperationResult<bool>> SaveAuditsAsync(object audit, bool sync, CancellationToken token) => Done();

            public Task<OperationResult<bool>> SaveMenuAuditAsync(bool isSync, CancellationToken cancellationToken) => Done();

            public Task<OperationResult<bool>> PurgeOldSales(int numberOfDays, CancellationToken cancellationToken) => Done();

            public Task<bool> FetchRegisterLiveAsync(CancellationToken token, bool isSaveInvoiceSequence = false) => Task.FromResult(true);

            private static Task<OperationResult<bool>> Done() => Task.FromResult(new OperationResult<bool> { Result = true });
        }

        /// <summary>
        /// The WPF client's part of a sync: nothing to show, nothing to start.
        /// </summary>
        private sealed class ClientBridge : ISyncEngineToClientBridge
        {
            private readonly SyncEngine engine;

            public ClientBridge(SyncEngine engine)
            {
                this.engine = engine;
            }

            public CartSegment CartSegment => null;

            public object GetSyncEngine() => engine;

            public void PostClientException(InternalException internalException, string title) => throw internalException.InnerException;

            public void InvokeMainWindowClose() { }

            public void FullSyncSuccessResponse() { }

            public Task IncrementalSyncSuccessResponse() => Task.CompletedTask;

            public void SetConfigurationFactory() { }

            public void InvokePeripherals() { }

            public void StartMessageService() { }

            public Task AssigneVerticalArguments(bool isFullSyncCall = false) => Task.CompletedTask;

            public Task<bool> PreCheckValidation() => Task.FromResult(true);

            public Task ValidateYearEndProcessCheck() => Task.CompletedTask;

            public bool SyncExitValidation(bool ignoreBillViewCase = false, bool ignoreHoldCase = false, bool isSync = false) => true;

            public Task PerformApiMigrationProcess(CancellationToken token, bool isFullSyncCall = false) => Task.CompletedTask;

            public Task<bool> CheckConnection() => Task.FromResult(true);

            public void SetView() { }

            public void StartNotificationFetch() { }

            public Task PostSyncProcess() => Task.CompletedTask;

            public Task PerformShortcutAsync() => Task.CompletedTask;

            public Task SetOfflineBillsCount() => Task.CompletedTask;
        }
    }
}
