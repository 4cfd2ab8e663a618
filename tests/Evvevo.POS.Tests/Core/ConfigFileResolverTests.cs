using System;
using System.IO;
using Evvevo.POS.Core.Settings;
using Xunit;

namespace Evvevo.POS.Tests.Core
{
    /// <summary>
    /// Writes POSConfiguration.xml through ConfigCreater/ConfigFileResolver under a temp folder and
    /// reads it back. The resolver keeps static state, so these tests run one at a time.
    /// </summary>
    [Collection("ConfigFileResolver")]
    public class ConfigFileResolverTests : IDisposable
    {
        private readonly string root = Path.Combine(Path.GetTempPath(), "evvevo-config-" + Guid.NewGuid().ToString("N"));
        private readonly string settingsFolder;

        public ConfigFileResolverTests()
        {
            ConfigCreater.AppDataPath = root;
            ConfigFileResolver.ConfigInfo = null;
            settingsFolder = Path.Combine(root, "Settings");
            Directory.CreateDirectory(Path.Combine(settingsFolder, "Copy"));
        }

        public void Dispose()
        {
            ConfigFileResolver.ConfigInfo = null;
            ConfigCreater.AppDataPath = null;
            Directory.Delete(root, true);
        }

        [Fact]
        public void WrittenConfigurationReadsBack()
        {
            ConfigFileResolver.ConfigInfo = new ConfigFileClass
            {
                ProductName = "Test POS",
                Organization = "Test Org",
                Language = Language.French,
                Theme = Theme.Dark,
                View = View.Touch,
                FullSync = true,
                WeighingScale = true,
                ItemTileSizeType = AppSettings.ItemTileSizeType.Large,
                APIRequestTimeOut = 7
            };

            ConfigFileResolver.WriteConfigurationFile();
            ConfigFileResolver.ConfigInfo = null;
            ConfigFileClass read = ConfigFileResolver.ConfigInfo;

            Assert.True(File.Exists(Path.Combine(settingsFolder, "POSConfiguration.xml")));
            Assert.Equal("Test POS", read.ProductName);
            Assert.Equal("Test Org", read.Organization);
            Assert.Equal(Language.French, read.Language);
            Assert.Equal(Theme.Dark, read.Theme);
            Assert.Equal(View.Touch, read.View);
            Assert.True(read.FullSync);
            Assert.True(read.WeighingScale);
            Assert.Equal(AppSettings.ItemTileSizeType.Large, read.ItemTileSizeType);
            Assert.Equal(7, read.APIRequestTimeOut);
        }

        [Fact]
        public void DamagedConfigurationIsRestoredFromBackup()
        {
            ConfigFileResolver.ConfigInfo = new ConfigFileClass { ProductName = "Backup POS", View = View.Touch };
            ConfigFileResolver.WriteConfigurationFile();
            string original = Path.Combine(settingsFolder, "POSConfiguration.xml");
            File.Copy(original, Path.Combine(settingsFolder, "Copy", "POSConfiguration.xml"));
            File.WriteAllText(original, "<ConfigurationSettings><HasFullSync>maybe</HasFullSync></ConfigurationSettings>");

            ConfigFileResolver.ConfigInfo = null;
            ConfigFileClass read = ConfigFileResolver.ConfigInfo;

            Assert.Equal("Backup POS", read.ProductName);
            Assert.Equal(View.Touch, read.View);
            Assert.Contains("Backup POS", File.ReadAllText(original));
        }

        [Fact]
        public void UnknownViewTextFallsBackToStandard()
        {
            File.WriteAllText(Path.Combine(settingsFolder, "POSConfiguration.xml"),
                "<ConfigurationSettings><ProductName>P</ProductName><View>NoSuchView</View></ConfigurationSettings>");

            ConfigFileClass read = ConfigFileResolver.ConfigInfo;

            Assert.Equal("P", read.ProductName);
            Assert.Equal(View.Standard, read.View);
        }
    }
}
