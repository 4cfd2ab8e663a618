/*
 * Overrides reprint triggering. It passes the Reprint request to the base ReprintProcessor without
 * inspecting it and returns the base's boolean OperationResult unchanged.
 */
using System.Threading;
using System.Threading.Tasks;
using Evvevo.POS.BusinessAccess;
using Evvevo.POS.Core.Common;
using Evvevo.POS.CoreHelper.HelperModels;

namespace Evvevo.POS.DomainHelper.BusinessEngine.DataAccess
{
    public class ReprintProcessorAccess: Evvevo.POS.DataAccess.BusinessAccess.ReprintProcessor
    {
        public override async Task<OperationResult<bool>> TriggerReprint(Reprint reprint, CancellationToken token)
        {
            return await base.TriggerReprint(reprint, token);
        }
    }
}
