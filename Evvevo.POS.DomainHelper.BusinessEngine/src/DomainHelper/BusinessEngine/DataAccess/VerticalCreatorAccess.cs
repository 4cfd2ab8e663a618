/*
 * Subclasses VerticalCreator with one override that hands the vertical id to the base and awaits
 * the IVerticalSpecfications result, returning it without change or checks.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Interfaces;
using Evvevo.POS.DataAccess.BusinessAccess;
using System.Threading.Tasks;
using System.Threading;

namespace Evvevo.POS.DomainHelper.BusinessEngine.DataAccess
{
    public class VerticalCreatorAccess : VerticalCreator
    {
        public override async Task<OperationResult<IVerticalSpecfications>> CreateVerticalObject(int verticalId, CancellationToken token)
        {
            return await base.CreateVerticalObject(verticalId, token);
        }
    }
}
