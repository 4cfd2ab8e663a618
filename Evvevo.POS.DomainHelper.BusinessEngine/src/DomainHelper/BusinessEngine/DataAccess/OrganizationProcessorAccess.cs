/*
 * Overrides the year-end date check. It passes the year-end and current dates to the base
 * OrganizationProcessor and returns its boolean OperationResult without change.
 */
using System.Threading;
using System.Threading.Tasks;
using Evvevo.POS.BusinessAccess;
using Evvevo.POS.Core.Common;
using Evvevo.POS.CoreHelper.DataBase.Models;

namespace Evvevo.POS.DomainHelper.BusinessEngine.DataAccess
{
    public class OrganizationProcessorAccess: Evvevo.POS.DataAccess.BusinessAccess.OrganizationProcessor
    {
        public override async Task<OperationResult<bool>> CheckYearEndDate(System.DateTime yearEndDate, System.DateTime currentDate, CancellationToken token)
        {
            return await base.CheckYearEndDate(yearEndDate, currentDate, token);
        }
    }
}
