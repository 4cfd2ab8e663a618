using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CloudApi;
using Evvevo.POS.Tests.Plugins;
using Newtonsoft.Json.Linq;

namespace Evvevo.POS.Tests.Client
{
    /// <summary>
    /// The client itself on Windows' own WPF: tests/Evvevo.POS.Tests.WindowsClient (the client's own
    /// start, a registered and stocked till, the sales screen loaded as sign-in loads it) run under
    /// Wine as WindowsExport runs the export program, against a cloud API stand-in started here. The
    /// program does the cashier's actions (see its Program and the files beside it) and reports what
    /// the client showed. The client keeps its configuration and database in one place of the Wine
    /// prefix, so the tests that run it are in the "WindowsClient" collection, one at a time.
    /// </summary>
    internal static class WindowsClient
    {
        /// <summary>
        /// The actions on a client whose cloud API is a new, empty stand-in.
        /// </summary>
        public static async Task<JObject> RunAsync(params string[] actions)
        {
            await using var cloud = await CloudApiStandIn.StartAsync("http://127.0.0.1:0");
            return Run(cloud, actions);
        }

        /// <summary>
        /// The actions on a client whose cloud API is the stand-in given.
        /// </summary>
        public static JObject Run(CloudApiStandIn cloud, params string[] actions)
        {
            string reportFile = Path.Combine(Path.GetTempPath(), "evvevo-client-" + Guid.NewGuid().ToString("N") + ".json");
            try
            {
                WindowsExport.RunProgram("Evvevo.POS.Tests.WindowsClient", new[] { WindowsExport.WindowsPath(reportFile), cloud.Url }.Concat(actions).ToArray());
                return JObject.Parse(File.ReadAllText(reportFile));
            }
            finally
            {
                File.Delete(reportFile);
            }
        }
    }
}
