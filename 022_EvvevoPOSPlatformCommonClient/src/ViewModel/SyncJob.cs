using System.Threading;
using System.Threading.Tasks;
using Quartz;
using static Evvevo.POS.Platform.CommonClient.Helpers.ClientHelper;

namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    public class SyncJob:IJob
    {
        public async Task Execute(IJobExecutionContext context)
        {
            // The sync call is not awaited, so the job returns to the scheduler at once while
            // synchronisation runs on; it always asks for a non-forced sync with no cancellation.
            SyncHelper.SyncEngine.SyncEngineAync(SyncHelper.MeteData, false, CancellationToken.None);
        }
    }
}
