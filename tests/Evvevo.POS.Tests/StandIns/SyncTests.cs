using System;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using CloudApi;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.LibraryHelper;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.DataAccess.BusinessAccess;
using Evvevo.POS.Platform.CommonClient.SyncHelpers;
using Evvevo.POS.Platform.CommonClient.ViewModel;
using Evvevo.POS.Platform.SyncEngine;
using Evvevo.POS.Tests.Core;
using Evvevo.POS.Tests.Payments;
using Xunit;
using CustomerModel = Evvevo.POS.CoreHelper.DataBase.Models.Customer;

namespace Evvevo.POS.Tests.StandIns
{
    /// <summary>
    /// Full and incremental syncs of SyncEngine from master data kept by the cloud API
    /// stand-in, joined as the client joins it (BaseMainViewModel): the sync screen's library
    /// instance over SyncEngineDataRepo, SyncHelper made from it and given to
    /// MainViewModel, and SyncHelper.DBInstanceAsync making the database with Platform.CommonClient's master table
    /// bridge and tables. The screen's side of the bridge (SyncProcessViewModel, which needs the
    /// sales screen) is played by a small stand-in below.
    /// </summary>
    [Collection("ConfigFileResolver")]
    public class SyncTests : IAsyncLifetime
    {
        /// <summary>
        /// Sync metadata given to the library instance, to SyncHelper and to each SyncEngineAync
        /// call. It lists four tables, and each apiEndpoint matches a resource that PostMasterData
        /// posts.
        /// </summary>
        private const string SyncMeta = @"{ ""databaseName"": ""POSDatabase"", ""tablesSync"": [
            { ""orderId"": 1, ""tableName"": ""Organization"", ""className"": ""Organization"", ""apiEndpoint"": ""organizations"", ""primaryKey"": ""id"" },
            { ""orderId"": 2, ""tableName"": ""Category"", ""className"": ""Category"", ""apiEndpoint"": ""categories"", ""primaryKey"": ""id"" },
            { ""orderId"": 3, ""tableName"": ""Product"", ""className"": ""Product"", ""apiEndpoint"": ""products"", ""primaryKey"": ""id"" },
            { ""orderId"": 4, ""tableName"": ""Customer"", ""className"": ""Customer"", ""apiEndpoint"": ""customers"", ""primaryKey"": ""id"" } ] }";

        private readonly ConfigFolder folder = new ConfigFolder();
        private TillSettings settings;
        private CloudApiStandIn cloud;
        private HttpClient backOffice;
        private SyncHelper syncHelper;

        public async Task InitializeAsync()
        {
            cloud = await CloudApiStandIn.StartAsync("http://127.0.0.1:0");
            settings = new TillSettings();
            // FullSync starts as true. FullSyncFillsANewDatabaseWithTheMasterData checks that a
            // full sync sets it back to false.
            ConfigFileResolver.ConfigInfo = new ConfigFileClass { APIRequestTimeOut = 1, ProductCode = "GB", FullSync = true };
            AppSettings.WebReporter.WebReporterLink = cloud.Url + "/WebReporter";
            ConnectionHelper.AppendApiUrl();
            AppSettings.WebReporter.CurrentBaseProduct = new RetailEasyCloudSpecification();
            backOffice = new HttpClient { BaseAddress = new Uri(AppSettings.WebReporter.WebReporterAPILink) };

            // The library and the helper refer to each other. The bridge needs
            // syncHelper.SyncEngine, so it can be set only after the helper is built from the
            // library.
            var library = new SyncEngineLibraryInstance(new SyncEngineDataRepo(), SyncMeta);
            syncHelper = new SyncHelper(SyncMeta, library);
            library.SyncEngineToClientBridge = new SyncScreen(syncHelper.SyncEngine);
            // MainViewModel holds the helper before DBInstanceAsync makes the database, as it does
            // in the client.
            MainViewModel.Instance.SyncHelper = syncHelper;
            await syncHelper.DBInstanceAsync();
        }

        public async Task DisposeAsync()
        {
            // The engine's connection is closed first. The static helper is cleared next, so the
            // following test starts without it.
            syncHelper.SyncEngine.SQLiteConnection.Close();
            MainViewModel.Instance.SyncHelper = null;
            backOffice.Dispose();
            await cloud.DisposeAsync();
            settings.Dispose();
            folder.Dispose();
        }

        [Fact]
        public async Task FullSyncFillsANewDatabaseWithTheMasterData()
        {
            await PostMasterData();

            // The second argument, true, asks for a full sync.
            var synced = await syncHelper.SyncEngine.SyncEngineAync(SyncMeta, true, CancellationToken.None);

            var connection = syncHelper.SyncEngine.SQLiteConnection;
            // On a failed sync the assertion shows the engine's exception message.
            Assert.True(synced.Result, synced.InternalException?.Message);
            Assert.False(ConfigFileResolver.ConfigInfo.FullSync);
            Assert.Equal(1, connection.Table<Organization>().Count());
            // Ids are sorted because the table's row order is not asserted.
            Assert.Equal(new long[] { 10, 11 }, connection.Table<Category>().ToList().Select(c => c.Id).OrderBy(i => i));
            Assert.Equal("Green tea", connection.Table<Product>().Single().Name);
            Assert.Equal("Asha", connection.Table<CustomerModel>().Single().Name);
        }

        [Fact]
        public async Task IncrementalSyncBringsInATableChangedOnTheCloud()
        {
            await PostMasterData();
            var engine = syncHelper.SyncEngine;
            // A full sync seeds the database at stamp 100. The cloud then gets a second customer,
            // and the Customer resource's syncTS rises from 100 to 200, so only that table has
            // changed.
            Assert.True((await engine.SyncEngineAync(SyncMeta, true, CancellationToken.None)).Result);
            await Post("customers", @"{""customers"": [{ ""id"": 2, ""name"": ""Ravi"" }]}");
            await Post("apiResources", @"{""apiResources"": [{ ""id"": 4, ""resourceName"": ""Customer"", ""iPadSyncOrder"": 4, ""syncTS"": 200 }]}");

            // false asks for an incremental sync.
            var synced = await engine.SyncEngineAync(SyncMeta, false, CancellationToken.None);

            // The inner exception is preferred because it usually carries the failing step's
            // message.
            Assert.True(synced.Result, synced.InternalException?.InnerException?.Message ?? synced.InternalException?.Message);
            Assert.Equal(new[] { "Asha", "Ravi" }, engine.SQLiteConnection.Table<CustomerModel>().ToList().OrderBy(c => c.Id).Select(c => c.Name));
            // The stored stamp for resource 4 moves to the cloud's 200.
            Assert.Equal(200, engine.SQLiteConnection.Find<ApiResource>(4).SyncTS);
        }

        [Fact]
        public async Task FullSyncClearsTheCashTransactionsWithTheSessions()
        {
            await PostMasterData();
            var connection = syncHelper.SyncEngine.SQLiteConnection;
            // Session 7 and a cash-in row linked to it through SessionId. After a full sync both
            // tables must be empty.
            connection.Insert(new Session { Id = 7 });
            connection.Insert(new SessionCashTransactions { ClientUID = "cash-in-1", SessionId = 7, Type = "CashIn", Amount = 50, Status = "InActive" });

            var synced = await syncHelper.SyncEngine.SyncEngineAync(SyncMeta, true, CancellationToken.None);

            Assert.True(synced.Result, synced.InternalException?.Message);
            Assert.Equal(0, connection.Table<Session>().Count());
            Assert.Equal(0, connection.Table<SessionCashTransactions>().Count());
        }

        [Fact]
        public async Task LoyaltyProgramsKeepEverySlabWhenTheirIdsAndSlabNumbersJoinAlike()
        {
            // Programme 1 with slabs 1 to 12 and programme 11 with slabs 1 and 2: 1 and 12 join as 11 and 2 do.
            static string Programme(int id, int slabs) => $@"{{ ""id"": {id}, ""isAmountBased"": true, ""calcSlabDetails"": [{string.Join(",", Enumerable.Range(1, slabs).Select(s => $@"{{ ""loyaltyId"": {id}, ""slabNo"": {s} }}"))}] }}";
            var engine = syncHelper.SyncEngine;

            // Calls UpdateRealmTable directly with the JSON, without HTTP. If slabs were keyed by
            // id and slabNo joined as text, programme 1 slab 12 and programme 11 slab 2 would both
            // give "112".
            await engine.UpdateRealmTable(new TablesSync { ClassName = "LoyaltyProgram" }, @"{""loyaltyPrograms"": [" + Programme(1, 12) + "," + Programme(11, 2) + "]}", false, CancellationToken.None);

            // 14 is 12 slabs of programme 1 plus 2 slabs of programme 11, so no row is lost to the
            // clash.
            Assert.Equal(14, engine.SQLiteConnection.Table<LoyaltyCalculationSlabDetail>().Count());
        }

        /// <summary>
        /// The back office's master data, and the change stamps of its resources.
        /// </summary>
        private async Task PostMasterData()
        {
            // One organization, two categories, one product under category 10 and one customer.
            // These are the rows FullSyncFillsANewDatabaseWithTheMasterData counts.
            await Post("organizations", @"{""organizations"": [{ ""id"": 1, ""verticalId"": 1 }]}");
            await Post("categories", @"{""categories"": [{ ""id"": 10, ""name"": ""Tea"" }, { ""id"": 11, ""name"": ""Coffee"" }]}");
            await Post("products", @"{""products"": [{ ""id"": 100, ""CategoryId"": 10, ""name"": ""Green tea"" }]}");
            await Post("customers", @"{""customers"": [{ ""id"": 1, ""name"": ""Asha"" }]}");
            // Each resource gets stamp 100, and iPadSyncOrder follows SyncMeta's orderId.
            await Post("apiResources", @"{""apiResources"": [
                { ""id"": 1, ""resourceName"": ""Organization"", ""iPadSyncOrder"": 1, ""syncTS"": 100 },
                { ""id"": 2, ""resourceName"": ""Category"", ""iPadSyncOrder"": 2, ""syncTS"": 100 },
                { ""id"": 3, ""resourceName"": ""Product"", ""iPadSyncOrder"": 3, ""syncTS"": 100 },
                { ""id"": 4, ""resourceName"": ""Customer"", ""iPadSyncOrder"": 4, ""syncTS"": 100 } ]}");
        }

        /// <summary>
        /// EnsureSuccessStatusCode makes a rejected post fail the test at that post rather than
        /// later in the sync.
        /// </summary>
        private async Task Post(string resource, string json)
        {
            (await backOffice.PostAsync(resource, new StringContent(json, Encoding.UTF8, "application/json"))).EnsureSuccessStatusCode();
        }

        /// <summary>
        /// The sync screen's part of a sync (SyncProcessViewModel): nothing to show, nothing
        /// to start.
        /// </summary>
        private sealed class SyncScreen : ISyncEngineToClientBridge
        {
            /// <summary>
            /// The engine the helper built. GetSyncEngine hands it back to the library instance.
            /// </summary>
            private readonly Evvevo.POS.Platform.SyncEngine.Helpers.SyncEngine engine;

            public SyncScreen(Evvevo.POS.Platform.SyncEngine.Helpers.SyncEngine engine)
            {
                this.engine = engine;
            }

            public CartSegment CartSegment => null;

            public object GetSyncEngine() => engine;

            /// <summary>
            /// Rethrows the inner exception so the sync's failure reaches the test instead of a
            /// dialog.
            /// </summary>
            public void PostClientException(InternalException internalException, string title) => throw internalException.InnerException;

            public void InvokeMainWindowClose() { }

            public void FullSyncSuccessResponse() { }

            public Task IncrementalSyncSuccessResponse() => Task.CompletedTask;

            public void SetConfigurationFactory() { }

            public void InvokePeripherals() { }

            public void StartMessageService() { }

            public Task AssigneVerticalArguments(bool isFullSyncCall = false) => Task.CompletedTask;

            /// <summary>
            /// PreCheckValidation, CheckConnection and SyncExitValidation all return true, so no
            /// check stops the sync.
            /// </summary>
            public Task<bool> PreCheckValidation() => Task.FromResult(true);

            public Task ValidateYearEndProcessCheck() => Task.CompletedTask;

            public bool SyncExitValidation(bool ignoreBillViewCase = false, bool ignoreHoldCase = false, bool isSync = false) => true;

            public Task PerformApiMigrationProcess(CancellationToken token, bool isFullSyncCall = false) => Task.CompletedTask;

            public Task<bool> CheckConnection() => Task.FromResult(true);

            public void SetView() { }

            public void StartNotificationFetch() { }

            public Task PostSyncProcess() => Task.CompletedTask;

            public Task PerformShortcutAsync() => Task.CompletedTask;

            /// <summary>
            /// No offline bills are counted. Like the other members here, it completes at once.
            /// </summary>
            public Task SetOfflineBillsCount() => Task.CompletedTask;
        }
    }
}
