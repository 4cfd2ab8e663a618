using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using DeviceHost;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.DomainHelper.BusinessEngine.DataAccess;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Evvevo.POS.Tests.DataAccess;
using Xunit;

namespace Evvevo.POS.Tests.Configurations
{
    /// <summary>
    /// The settings of Platform.Configurations' printer, pole display, weighing scale, cash drawer and payment terminal
    /// screens, saved and read back through what those view models call (their constructors need
    /// the WPF screens): the till's settings tables and the device host (its stand-in, on a free
    /// port instead of 54749). The printer, terminal and device switches they keep in the
    /// configuration file: Core/ConfigFileResolverTests.
    /// </summary>
    [Collection("ConfigFileResolver")]
    public class DeviceSettingsTests
    {
        [Fact]
        public async Task PoleDisplayAndScalePortSettingsAreKeptByTheDeviceHost()
        {
            await using var host = await DeviceHostStandIn.StartAsync("http://127.0.0.1:0");
            // The peripherals calls read their request timeout from this static configuration, so
            // it has to be set before the first call.
            ConfigFileResolver.ConfigInfo = new ConfigFileClass { APIRequestTimeOut = 1 };
            var port = new Uri(host.Url).Port.ToString();
            var peripherals = new PeripheralsProcessorAccess();
            var configuration = new PeripheralsConfiguration
            {
                Configs = new Configs
                {
                    PoleDisplay = new PoleDisplay { Port = "COM3", Baud = 9600, Parity = 0, DataBits = 8 },
                    WeighingScale = new WeighingScale { Port = "COM4", Baud = 2400, DataBits = 7, StopBits = 1, Mode = 1, TareChar = "T", Position = new Position { Start = 2, Length = 6, Prefix = "ST", Suffix = "kg", EnterCount = 1 } }
                }
            };

            // The post has to happen first, because the read that follows is expected to return
            // these same values.
            var posted = await peripherals.PostConfigurations("http://127.0.0.1", port, configuration, CancellationToken.None);
            var read = await peripherals.GetConfigurations("http://127.0.0.1", port, CancellationToken.None);

            // If the post fails, the message of the exception it caught becomes the assertion's
            // failure text.
            Assert.True(posted.Result, posted.InternalException?.Message);
            Assert.Equal(("COM3", 9600L, 8L), (read.Result.Configs.PoleDisplay.Port, read.Result.Configs.PoleDisplay.Baud, read.Result.Configs.PoleDisplay.DataBits));
            var scale = read.Result.Configs.WeighingScale;
            Assert.Equal(("COM4", 2400L, 7L, 1L, "T"), (scale.Port, scale.Baud, scale.DataBits, scale.StopBits, scale.TareChar));
            Assert.Equal((2L, 6L, "ST", "kg"), (scale.Position.Start, scale.Position.Length, scale.Position.Prefix, scale.Position.Suffix));
        }

        [Fact]
        public async Task CashDrawerSequenceAndPoleCurrencyAreKeptInTheTill()
        {
            using var till = await Till.OpenAsync();
            var repositry = new ConfigurationRepositryAccess();

            // The first write uses Id 9, and the second write gives no Id.
            await repositry.WriteCashDrawerSetting(new CashDrawerSettings { Id = 9, Sequence = "27,112,0,25,250" }, till.SyncEngine, CancellationToken.None);
            await repositry.WriteCashDrawerSetting(new CashDrawerSettings { Sequence = "27,112,48,55,121" }, till.SyncEngine, CancellationToken.None);
            await repositry.WritePoleDisplaySettings(new PoleDisplaySettings { Id = 1, DisplayCurrencySymbol = true }, till.SyncEngine, CancellationToken.None);

            // Only the second sequence is read back, so the second write replaced the first
            // setting instead of adding a row beside it.
            Assert.Equal("27,112,48,55,121", (await repositry.GetCashDrawerSetting(till.SyncEngine, CancellationToken.None)).Result.Sequence);
            // Exactly one cash drawer row is left in the table even though the two writes had
            // different Ids.
            Assert.Single(till.Connection.Table<CashDrawerSettings>().ToList());
            Assert.True((await repositry.GetPoleDisplaySettings(till.SyncEngine, CancellationToken.None)).Result.DisplayCurrencySymbol);
        }

        [Fact]
        public async Task PrintProfilesChosenForSalesAndReturnsAreReadBack()
        {
            using var till = await Till.OpenAsync();
            var settings = new SettingsProcessorAccess();

            await settings.WritePrintProfileSettingsAsync(new PrintProfileSettings { Id = 1, SalesPrintProfileCode = "3", SalesReturnPrintProfileCode = "5" }, till.SyncEngine, CancellationToken.None);
            // The read is given an empty list of print profile details.
            var profiles = (await settings.ReadPrintProfileSettingsAsync(new List<PrintProfileDetail>(), till.SyncEngine, CancellationToken.None)).Result;

            // Only the sales and return codes were written, and the receipts code, which was never
            // set, comes back as "0".
            Assert.Equal(("3", "5", "0"), (profiles.SalesPrintProfileCode, profiles.SalesReturnPrintProfileCode, profiles.ReceiptsPrintProfileCode));
        }
    }
}
