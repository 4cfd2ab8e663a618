using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Metadata;
using System.Reflection.PortableExecutable;
using System.Threading.Tasks;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Interfaces;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.DataAccess.BusinessAccess;
using Evvevo.POS.Platform.CommonClient.SyncHelpers;
using Evvevo.POS.Tests.Core;
using Evvevo.POS.WPF.Shared.ExtensionHelper;
using Newtonsoft.Json;
using Xunit;

namespace Evvevo.POS.Tests.Client
{
    /// <summary>
    /// What the client (Evvevo.POS.Client) does before its first window, through the classes App and
    /// BaseMainViewModel use, in the client's own build output: the configuration written, the
    /// RuntimeConfiguration of the WPF extension interfaces over the Extensions folder beside the
    /// program, and SyncHelper creating the database for the sync meta shipped beside the program.
    /// </summary>
    [Collection("ConfigFileResolver")]
    public class ClientStartTests : IDisposable
    {
        private readonly ConfigFolder folder = new ConfigFolder();

        private readonly IAppType appType = AppSettings.WebReporter.AppType;

        /// <summary>
        /// The test project references the client without its assembly, so the client is built
        /// first; its output is Evvevo.POS.Client/bin/&lt;configuration&gt;/&lt;framework&gt;,
        /// in the layout of this project's own output (tests/Evvevo.POS.Tests/bin/...).
        /// </summary>
        internal static string ClientOutput
        {
            get
            {
                var output = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
                return Path.Combine(output.Parent.Parent.Parent.Parent.Parent.FullName, "Evvevo.POS.Client", "bin", output.Parent.Name, output.Name);
            }
        }

        /// <summary>
        /// The folder of one kind of plug-in in the client's build output.
        /// </summary>
        internal static string Extensions(string kind) => Path.Combine(ClientOutput, "Extensions", kind);

        /// <summary>
        /// The assemblies of the shared frameworks the client runs on (.NET's own, this process's, and
        /// WPF's, from the reference pack the build took).
        /// </summary>
        private static readonly HashSet<string> FrameworkAssemblies = new HashSet<string>(
            Directory.GetFiles(Path.GetDirectoryName(typeof(object).Assembly.Location), "*.dll")
                .Concat(Directory.GetDirectories(Path.Combine(Environment.GetEnvironmentVariable("NUGET_PACKAGES") ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".nuget", "packages"), "microsoft.windowsdesktop.app.ref"))
                    .SelectMany(pack => Directory.GetFiles(Path.Combine(pack, "ref", "net10.0"), "*.dll")))
                .Select(Path.GetFileNameWithoutExtension));

        /// <summary>
        /// What the test process has loaded says nothing of the client's output: every assembly that a
        /// shipped plug-in references, directly or through another beside it, is a framework assembly
        /// or stands beside the program or beside the plug-in, in the version referenced or a later one.
        /// </summary>
        private static void AssertReferencesShipped(string pluginFolder, string assembly, HashSet<string> checkedNames)
        {
            using var reader = new PEReader(File.OpenRead(Path.Combine(pluginFolder, assembly + ".dll")));
            MetadataReader metadata = reader.GetMetadataReader();
            foreach (AssemblyReference reference in metadata.AssemblyReferences.Select(metadata.GetAssemblyReference).Where(r => checkedNames.Add(metadata.GetString(r.Name))))
            {
                string name = metadata.GetString(reference.Name);
                string shipped = new[] { ClientOutput, pluginFolder }.Select(folder => Path.Combine(folder, name + ".dll")).FirstOrDefault(File.Exists);
                Assert.True(shipped == null ? FrameworkAssemblies.Contains(name) : AssemblyName.GetAssemblyName(shipped).Version >= reference.Version, assembly + " needs " + name + " " + reference.Version + ", which the client's output lacks");
                if (shipped != null && Path.GetDirectoryName(shipped) == pluginFolder)
                {
                    AssertReferencesShipped(pluginFolder, name, checkedNames);
                }
            }
        }

        public void Dispose()
        {
            CoreConfiguration.Instance = null;
            AppSettings.WebReporter.AppType = appType;
            folder.Dispose();
        }

        [Fact]
        public async Task StartFindsEveryShippedPlugInAndCreatesTheDatabase()
        {
            // App.LoadConfigFile on a first run; an empty extension folder then means the one
            // beside the program.
            ConfigFileResolver.ConfigInfo = new ConfigFileClass { ProductName = "RalnedexPOS", Organization = "Evdeza", AppType = AppType.EVDEZA, FullSync = true, ExtensionFolderPath = string.Empty };
            ConfigFileResolver.WriteConfigurationFile();
            ConfigFileResolver.ConfigInfo = null;
            Assert.Equal(AppType.EVDEZA, ConfigFileResolver.ConfigInfo.AppType);
            ConfigFileResolver.ConfigInfo.ExtensionFolderPath = Path.Combine(ClientOutput, "Extensions");
            CoreConfiguration.Instance = new RuntimeConfiguration<IPaymentWPFExtension, IProductSearchWPFExtension, IBillGridCustomizationWPFExtension, IExportWPFExtension, IProductInputWPFExtension, ISaleCartWPFExtension, ICustomerWPFExtension, IIntegrationWPFExtension>(null, null, null, null, null, null, null, null);
            // App.AppTypeAssigning, before the plug-ins are first asked for (some read it when made).
            AppSettings.WebReporter.AppType = new EVDEZAApp();

            var resolvers = new Dictionary<string, IExtensionResolver<IExtension>>
            {
                ["Payments"] = CoreConfiguration.Instance.PaymentFactory,
                ["BillGridCustomizations"] = CoreConfiguration.Instance.BillGridCustomizationFactory,
                ["Exports"] = CoreConfiguration.Instance.ExportFactory,
                ["ProductInputs"] = CoreConfiguration.Instance.ProductInputFactory,
                ["SaleCarts"] = CoreConfiguration.Instance.SaleCartFactory,
                ["Customers"] = CoreConfiguration.Instance.CustomerFactory,
                ["Integrations"] = CoreConfiguration.Instance.IntegrationFactory
            };
            string[] configFiles = Directory.GetFiles(ConfigFileResolver.ConfigInfo.ExtensionFolderPath, "config.extension", SearchOption.AllDirectories);
            Assert.Equal(resolvers.Keys.OrderBy(k => k), configFiles.Select(f => Path.GetFileName(Path.GetDirectoryName(f))).OrderBy(k => k));
            foreach (string configFile in configFiles)
            {
                List<string> found = resolvers[Path.GetFileName(Path.GetDirectoryName(configFile))].GetExtensions().Select(e => e.GetType().Assembly.GetName().Name).ToList();
                foreach (string assembly in File.ReadAllLines(configFile).Select(l => l.Split(';')[1]))
                {
                    Assert.True(File.Exists(Path.Combine(Path.GetDirectoryName(configFile), assembly + ".dll")), assembly);
                    Assert.Contains(assembly, found);
                    AssertReferencesShipped(Path.GetDirectoryName(configFile), assembly, new HashSet<string>());
                }
            }

            // BaseMainViewModel: the sync meta beside the program and the database. The sync
            // engine's library instance (its link to the sync screen) takes no part in making the
            // database.
            string syncMeta = File.ReadAllText(Path.Combine(ClientOutput, "SyncHelpers", "Assets", "syncmeta.json"));
            var syncHelper = new SyncHelper(syncMeta, null);
            await syncHelper.DBInstanceAsync();

            var connection = syncHelper.SyncEngine.SQLiteConnection;
            List<string> tables = connection.QueryScalars<string>("SELECT name FROM sqlite_master WHERE type = 'table'");
            var meta = (SyncMeta)new EVDEZAApp().FilterSyncMeta(JsonConvert.DeserializeObject<SyncMeta>(syncMeta));
            connection.Close();
            Assert.True(File.Exists(Path.Combine(folder.Root, "Database", "POSDatabase.db")));
            Assert.Contains("Sale", tables);
            Assert.All(meta.TablesSync, t => Assert.Contains(t.TableName, tables));
            Assert.Equal("?registerId=%@", meta.TablesSync.Single(t => t.ClassName == "Customer").FullSyncQuery);
        }
    }
}
