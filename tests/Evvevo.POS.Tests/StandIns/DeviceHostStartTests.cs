using System.Linq;
using Evvevo.POS.Tests.Plugins;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Evvevo.POS.Tests.StandIns
{
    /// <summary>
    /// The device host where a Windows build has it (peripherals\RalnedexPOS_peripherals.exe beside
    /// the program, the device host stand-in, deployed as in the client's Windows build): with the
    /// pole display enabled, PeripheralsHelper.InvokePeripherals, as the client's bridge calls
    /// it, starts it, and the welcome text reaches its pole display. Runs in
    /// tests/Evvevo.POS.Tests.WindowsScreens under Wine, since the device host is started as a
    /// Windows program.
    /// </summary>
    [Collection("ConfigFileResolver")]
    public class DeviceHostStartTests
    {
        [Fact]
        public void PoleDisplayEnabled_StartsTheDeviceHostBesideTheProgramAndShowsTheWelcome()
        {
            string output = WindowsExport.RunProgram("Evvevo.POS.Tests.WindowsScreens", "Devices");

            var report = JObject.Parse(output.Split('\n').Single(i => i.StartsWith("REPORT ")).Substring("REPORT ".Length));
            Assert.Contains("Welcome!", (string)report["poleDisplay"]);
        }
    }
}
