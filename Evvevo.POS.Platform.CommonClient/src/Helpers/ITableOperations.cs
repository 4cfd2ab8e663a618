/*
 * Declares table setup over a settable sync engine: asynchronous drops of registered and
 * unregistered tables, and synchronous table creation.
 */
using System.Threading.Tasks;

namespace Evvevo.POS.Platform.CommonClient.Helpers
{
    public interface ITableOperations
    {
        Evvevo.POS.Platform.SyncEngine.Helpers.SyncEngine SyncEngine { get; set; }
        Task DropRegisteredTables();
        Task DropUnRegisteredTables();
        void CreateTables();
    }
}
