/*
 * Checks three behaviours of ConfigFileResolver: a configuration written to POSConfiguration.xml
 * reads back unchanged, a damaged file is replaced from its copy in the Settings Copy folder, and
 * an unknown View value reads as Standard. xUnit makes a new instance for each test, so each test
 * gets its own ConfigFolder in a new temp folder, and Dispose removes that folder. Between writing
 * and reading, each test sets ConfigInfo to null. The tests rely on the next get of ConfigInfo
 * loading the configuration from the file, so what they check is what came from disk and not the
 * object held in memory.
 */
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
        /// <summary>
        /// The field initialiser runs once per test instance. The ConfigFolder constructor points
        /// ConfigCreater.AppDataPath at the new temp root and clears ConfigInfo, so no test sees
        /// another test's file.
        /// </summary>
        private readonly ConfigFolder folder = new ConfigFolder();

        /// <summary>
        /// xUnit calls this after each test. It clears the static resolver state and deletes the
        /// folder before the next test in the "ConfigFileResolver" collection runs.
        /// </summary>
        public void Dispose()
        {
            folder.Dispose();
        }

        [Fact]
        public void WrittenConfigurationReadsBack()
        {
            // Each setting gets its own value here. A field that is lost in writing or reading
            // then fails its own assertion below.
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
                APIRequestTimeOut = 7,
                Printer = "Counter printer",
                PaymentTerminal = "T-01",
                AvailablePoleDisplyOption = true,
                IsCashDrawerAvailable = true
            };

            // This writes the ConfigInfo held in memory to Settings/POSConfiguration.xml under the
            // temp root.
            ConfigFileResolver.WriteConfigurationFile();
            // Clearing the static here makes the get on the next line load from the file just
            // written.
            ConfigFileResolver.ConfigInfo = null;
            ConfigFileClass read = ConfigFileResolver.ConfigInfo;

            Assert.True(File.Exists(Path.Combine(folder.Settings, "POSConfiguration.xml")));
            Assert.Equal("Test POS", read.ProductName);
            Assert.Equal("Test Org", read.Organization);
            Assert.Equal(Language.French, read.Language);
            Assert.Equal(Theme.Dark, read.Theme);
            Assert.Equal(View.Touch, read.View);
            // The four flags are checked in one assertion. A failure here does not say which flag
            // came back false.
            Assert.True(read.FullSync && read.WeighingScale && read.AvailablePoleDisplyOption && read.IsCashDrawerAvailable);
            // The tuple comparison checks both strings in one assertion.
            Assert.Equal(("Counter printer", "T-01"), (read.Printer, read.PaymentTerminal));
            Assert.Equal(AppSettings.ItemTileSizeType.Large, read.ItemTileSizeType);
            Assert.Equal(7, read.APIRequestTimeOut);
        }

        [Fact]
        public void DamagedConfigurationIsRestoredFromBackup()
        {
            // Only two fields are set, which is enough to tell the restored configuration from the
            // damaged one.
            ConfigFileResolver.ConfigInfo = new ConfigFileClass { ProductName = "Backup POS", View = View.Touch };
            ConfigFileResolver.WriteConfigurationFile();
            string original = Path.Combine(folder.Settings, "POSConfiguration.xml");
            // File.Copy throws if the target already exists. The fresh ConfigFolder for each test
            // keeps the Copy folder empty until this line.
            File.Copy(original, Path.Combine(folder.Settings, "Copy", "POSConfiguration.xml"));
            // "maybe" cannot be read as a boolean, so reading HasFullSync fails. The test expects
            // the resolver to fall back to the copy.
            File.WriteAllText(original, "<ConfigurationSettings><HasFullSync>maybe</HasFullSync></ConfigurationSettings>");

            ConfigFileResolver.ConfigInfo = null;
            ConfigFileClass read = ConfigFileResolver.ConfigInfo;

            Assert.Equal("Backup POS", read.ProductName);
            Assert.Equal(View.Touch, read.View);
            // The damaged file on disk is expected to be rewritten with the restored content, not
            // only recovered in memory.
            Assert.Contains("Backup POS", File.ReadAllText(original));
        }

        [Fact]
        public void UnknownViewTextFallsBackToStandard()
        {
            // The file is written by hand, without WriteConfigurationFile. ConfigInfo is still
            // null from the ConfigFolder constructor, so the next get reads this text.
            File.WriteAllText(Path.Combine(folder.Settings, "POSConfiguration.xml"),
                "<ConfigurationSettings><ProductName>P</ProductName><View>NoSuchView</View></ConfigurationSettings>");

            ConfigFileClass read = ConfigFileResolver.ConfigInfo;

            Assert.Equal("P", read.ProductName);
            // The unknown View text becomes Standard while ProductName is still read. The test
            // expects the one bad value not to discard the rest of the file.
            Assert.Equal(View.Standard, read.View);
        }
    }
}
