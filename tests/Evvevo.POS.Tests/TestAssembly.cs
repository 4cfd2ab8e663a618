using System;
using System.Diagnostics;
using System.Threading.Tasks;
using Xunit;

// The program keeps its settings (AppSettings, ConfigFileResolver) and database paths in static
// state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Evvevo.POS.Tests
{
    internal static class Poll
    {
        /// <summary>
        /// Waits, for the given seconds at most, until what runs in the background (a socket's
        /// answer, a sale saved after the payment) makes the condition hold.
        /// </summary>
        public static async Task Until(Func<bool> condition, double seconds = 10)
        {
            var waiting = Stopwatch.StartNew();
            while (!condition() && waiting.Elapsed < TimeSpan.FromSeconds(seconds))
            {
                await Task.Delay(20);
            }
        }
    }
}
