/*
 * Makes LatestVersionCheck concrete through three overrides that keep no state of their own. Each
 * awaits the base version check, the update download or the web reporter version lookup and
 * returns its result untouched.
 */
using Evvevo.POS.BusinessAccess.DataAccess;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Interfaces;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.DataAccess.BusinessAccess;
using System.Threading;
using System.Threading.Tasks;

namespace Evvevo.POS.BusinessEngine.DataAccess
{
    public class LatestVersionDataAccess : LatestVersionCheck
    {
        /// <summary>
        /// skipForcePatchCheck defaults to false here, but C# takes optional defaults from the type
        /// the call is made through, so callers holding a LatestVersionCheck reference get that
        /// declaration's default instead.
        /// </summary>
        public override async Task<OperationResult<LatestVersionDetails>> GetLatestVersionInfo(IBaseProductDetails baseProductDetails, CancellationToken token, bool skipForcePatchCheck = false)
        {
            return await base.GetLatestVersionInfo(baseProductDetails, token, skipForcePatchCheck);
        }

        public override async Task<OperationResult<string>> DownloadLatestUpdate(LatestVersionDetails latestVersionDetails, CancellationToken token)
        {
            return await base.DownloadLatestUpdate(latestVersionDetails, token);
        }

        public override async Task<OperationResult<BaseProductDetails>> GetWebReporterVersion(CancellationToken token)
        {
            return await base.GetWebReporterVersion(token);
        }
    }
}
