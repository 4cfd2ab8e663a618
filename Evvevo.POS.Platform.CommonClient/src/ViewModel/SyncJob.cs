using System.Threading;
using System.Threading.Tasks;
using Quartz;
using static Evvevo.POS.Platform.CommonClient.Helpers.ClientHelper;

namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    [DisallowConcurrentExecution]
    public class SyncJob:IJob
    {
        public async Task Execute(IJobExecutionContext context)
        {
            // The sync call is awaited, so the job returns to the scheduler only when
            // synchronisation ends; it always asks for a non-forced sync with no cancellation.
            await SyncHelper.SyncEngine.SyncEngineAync(SyncHelper.MeteData, false, CancellationToken.None);
        }
    }
}
