/*
 * Declares a helper that exposes a settable sync engine and a MeteData string, and sets up a
 * database instance asynchronously.
 */
using System.Threading.Tasks;

namespace Evvevo.POS.Platform.CommonClient.Helpers
{
    public interface ISyncHelper
    {
        string MeteData { get; set; }
        Evvevo.POS.Platform.SyncEngine.Helpers.SyncEngine SyncEngine { get; set; }
        Task DBInstanceAsync();
    }
}
