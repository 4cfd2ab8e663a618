/*
 * Subclasses SmartReportRepositry with one override that passes the SmartReportInput to the base,
 * awaits the auth token string and returns it unchanged.
 */
using Evvevo.POS.BusinessAccess.DataAccess;
using Evvevo.POS.Core.Common;
using Evvevo.POS.CoreHelper.HelperModels;
using System.Threading;
using System.Threading.Tasks;

namespace Evvevo.POS.DomainHelper.BusinessEngine.DataAccess
{
    public class SmartReportAccess : SmartReportRepositry
    {
        public override async Task<OperationResult<string>> GetAuthToken(SmartReportInput smartReportInput, CancellationToken token)
        {
            return await base.GetAuthToken(smartReportInput, token);
        }
    }
}
