using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using CloudApi;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DataAccess.BusinessAccess;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using SQLite;
using SQLiteNetExtensions.Attributes;
using Xunit;

namespace Evvevo.POS.Tests.StandIns
{
    /// <summary>
    /// Sales upload, offline bills and add-on licences through 149 SaleRepositry and 151 SyncEngine
    /// against the cloud API stand-in, which WebReporterLink points at.
    /// </summary>
    [Collection("ConfigFileResolver")]
    public class CloudApiTests : IAsyncLifetime
    {
        private readonly string root = Path.Combine(Path.GetTempPath(), "evvevo-cloud-" + Guid.NewGuid().ToString("N"));
        private CloudApiStandIn cloud;
        private SyncEngine engine;

        public async Task InitializeAsync()
        {
            cloud = await CloudApiStandIn.StartAsync("http://127.0.0.1:0");
            Directory.CreateDirectory(Path.Combine(root, "Settings", "Copy"));
            ConfigCreater.AppDataPath = root;
            ConfigFileResolver.ConfigInfo = new ConfigFileClass { APIRequestTimeOut = 1, ProductCode = "GB" };
            PointAt(cloud.Url);
            AppSettings.WebReporter.AppType = new EVVEVOApp();
            AppSettings.WebReporter.CurrentBaseProduct = new RetailEasyCloudSpecification();
            AppSettings.WebReporter.ConfigurationFactory = new ConfigurationFactory();
            engine = new SyncEngine(null) { MetaFilePath = Path.Combine(root, "POSDatabase.db") };
            await engine.CreateDBInstanceAsync(null);
        }

        public async Task DisposeAsync()
        {
            engine.SQLiteConnection.Close();
            await cloud.DisposeAsync();
            ConfigFileResolver.ConfigInfo = null;
            ConfigCreater.AppDataPath = null;
            Directory.Delete(root, true);
        }

        [Fact]
        public async Task SavedSaleIsUploadedAndKeptAsSynced()
        {
            CreateSaleTables();
            var sale = NewSale("sale-1", 120.5);

            var saved = await new SaleRepositry().SaveSalesAsync(sale, engine, false, CancellationToken.None);

            Assert.True(saved.Result, saved.InternalException?.Message);
            Assert.Equal("sale-1", cloud.Store.Get("sales").Single()["clientUID"].ToString());
            Assert.Equal("Active", engine.SQLiteConnection.Find<Sale>("sale-1").Status);
        }

        [Fact]
        public async Task OfflineBillIsKeptUnsentAndSyncedLater()
        {
            CreateSaleTables();
            var offline = await CloudApiStandIn.StartAsync("http://127.0.0.1:0");
            var offlineUrl = offline.Url;
            await offline.DisposeAsync();
            PointAt(offlineUrl);

            var saved = await new SaleRepositry().SaveSalesAsync(NewSale("sale-2", 40), engine, false, CancellationToken.None);
            var unsent = engine.SQLiteConnection.Find<Sale>("sale-2").Status;
            PointAt(cloud.Url);
            var synced = await new SaleRepositry().SyncUnsyncedSales(engine, CancellationToken.None, false);

            Assert.False(saved.Result);
            Assert.Equal("InActive", unsent);
            Assert.True(synced.Result, synced.InternalException?.Message);
            Assert.Equal("sale-2", cloud.Store.Get("sales").Single()["clientUID"].ToString());
            Assert.Equal("Active", engine.SQLiteConnection.Find<Sale>("sale-2").Status);
        }

        [Fact]
        public async Task AddonLicencesAnswerExpiredSoTheirFeaturesAreBlocked()
        {
            AppSettings.WebReporter.IsDOLicenseExpired = false;
            AppSettings.WebReporter.IsEFTLicenseExpired = false;

            await engine.GetDOAddonLicenseDetails(CancellationToken.None);
            await engine.GetEFTAddonLicenseDetails(CancellationToken.None);

            Assert.True(AppSettings.WebReporter.IsDOLicenseExpired);
            Assert.True(AppSettings.WebReporter.IsEFTLicenseExpired);
            Assert.Contains("757", AppSettings.WebReporter.DOLicenseExpiredContent);
        }

        private static void PointAt(string url)
        {
            AppSettings.WebReporter.WebReporterLink = url + "/WebReporter";
            ConnectionHelper.AppendApiUrl();
        }

        private static Sale NewSale(string clientUid, double total)
        {
            return new Sale { ClientUID = clientUid, Status = "Active", TotalAmount = total, SalesOrderNo = "" };
        }

        private void CreateSaleTables()
        {
            var created = new HashSet<Type>();
            CreateTables(engine.SQLiteConnection, typeof(Sale), created);
            CreateTables(engine.SQLiteConnection, typeof(Session), created);
            CreateTables(engine.SQLiteConnection, typeof(SessionCashTransactions), created);
        }

        /// <summary>
        /// The table of the type and of the types it holds through relationships, as the client creates them.
        /// The tables made are tracked here: sqlite-net's TableMappings are shared by every connection of the
        /// process, so they also list types that earlier tests mapped on their own databases.
        /// </summary>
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
}
