/*
 * Overrides the per-user permission check. User name, password and tag id go straight to the base
 * PasswordAuthenticationProcessor, whose boolean OperationResult is returned unchanged.
 */
using System.Threading;
using System.Threading.Tasks;
using Evvevo.POS.BusinessAccess;
using Evvevo.POS.Core.Common;

namespace Evvevo.POS.DomainHelper.BusinessEngine.DataAccess
{
    public class PasswordAuthenticationProcessorAccess: Evvevo.POS.DataAccess.BusinessAccess.PasswordAuthenticationProcessor
    {
        public override async Task<OperationResult<bool>> CheckPermissionForUser(string userName, string password, string tagId, CancellationToken cancellationToken)
        {
            return await base.CheckPermissionForUser(userName, password, tagId, cancellationToken);
        }
    }
}
