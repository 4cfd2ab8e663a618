/*
 * Tests the weighing scale, pole display and cash drawer through PeripheralsHelper against a
 * DeviceHostStandIn on a free port. InitializeAsync starts the host and sets
 * ConfigFileResolver.ConfigInfo, then connects a PeripheralsWebSocketProcessor before each test.
 * DisposeAsync closes that socket and clears both statics before stopping the host.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using DeviceHost;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.DataAccess.BusinessAccess;
using Evvevo.POS.DataAccess.Helpers;
using Xunit;

namespace Evvevo.POS.Tests.StandIns
{
    /// <summary>
    /// Weighing scale, pole display and cash drawer through PeripheralsHelper and its web socket
    /// client, against the device host stand-in (on a free port instead of the fixed 54749).
    /// </summary>
    [Collection("ConfigFileResolver")]
    public class PeripheralsTests : IAsyncLifetime
    {
        private DeviceHostStandIn host;

        public async Task InitializeAsync()
        {
            host = await DeviceHostStandIn.StartAsync("http://127.0.0.1:0");
            // These flags enable all three devices. The printer name here is the one expected back
            // in the cash drawer opening.
            ConfigFileResolver.ConfigInfo = new ConfigFileClass { WeighingScale = true, AvailablePoleDisplyOption = true, IsCashDrawerAvailable = true, Printer = "Counter printer" };
            // WebSocket4Net now and then stays connecting; like RestartPeripheralsService, connect anew.
            for (int attempt = 0; attempt < 3 && !(PeripheralsAccessHelper.PeripheralsWebSocketProcessor?.IsReady ?? false); attempt++)
            {
                // Each attempt makes a new processor for the host's actual port.
                PeripheralsAccessHelper.PeripheralsWebSocketProcessor = new PeripheralsWebSocketProcessor("127.0.0.1", new Uri(host.Url).Port.ToString());
                // Poll.Until returns after 3 seconds without throwing, so the loop condition
                // decides whether to try again, up to 3 times.
                await Poll.Until(() => PeripheralsAccessHelper.PeripheralsWebSocketProcessor.IsReady, 3);
            }
        }

        public async Task DisposeAsync()
        {
            // The socket is closed before the processor and config are cleared, and the host is
            // stopped last.
            PeripheralsHelper.CloseWebSocket();
            PeripheralsAccessHelper.PeripheralsWebSocketProcessor = null;
            ConfigFileResolver.ConfigInfo = null;
            await host.DisposeAsync();
        }

        [Fact]
        public async Task WeightIsReadFromTheScale()
        {
            // The host is given the weight before the read, and the helper must return the same
            // string.
            host.Weight = "1.250";

            var weight = await PeripheralsHelper.GetWeighingScaleResponse(CancellationToken.None);

            Assert.False(weight.HasError, weight.InternalException?.Message);
            Assert.Equal("1.250", weight.Result.Value);
        }

        [Fact]
        public async Task LineIsShownOnThePoleDisplay()
        {
            var shown = await PeripheralsHelper.SendPoleDisplayMessage("Total 12.50", CancellationToken.None);

            Assert.False(shown.HasError, shown.InternalException?.Message);
            // The host receives the line asynchronously, so the test polls for it before reading
            // it.
            await Poll.Until(() => host.PoleDisplayLines.Count == 1);
            Assert.Equal("Total 12.50", host.PoleDisplayLines[0]);
        }

        [Fact]
        public async Task CashDrawerOpensWithTheStoredSequence()
        {
            // The sequence is stored as text and must reach the host unchanged.
            PeripheralsHelper.CashDrawerSequence = "27,112,0,25,250";

            var opened = await PeripheralsHelper.OpenCashDrawer(CancellationToken.None);

            Assert.False(opened.HasError, opened.InternalException?.Message);
            await Poll.Until(() => host.CashDrawerOpenings.Count == 1);
            // The host must record the configured printer name together with the sequence.
            Assert.Equal(new CashDrawerOpening("Counter printer", "27,112,0,25,250"), host.CashDrawerOpenings[0]);
        }
    }
}
