/*
 * Subclasses InsuranceClaim and overrides claim posting and the per-company insurance lookup. Each
 * override awaits the base method with the same arguments and returns its OperationResult as is.
 * To change what callers get, edit these bodies or the base class.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Evvevo.POS.BusinessAccess;
using Evvevo.POS.Core.Common;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Platform.SyncEngine.Helpers;

namespace Evvevo.POS.DomainHelper.BusinessEngine.DataAccess
{
    public class InsuranceClaimAccess: InsuranceClaim
    {
        public override async Task<OperationResult<InsuranceClaimResponse>> POSTInsuranceClaimAsync(InsuranceClaimRequest insuranceClaimRequest, SyncEngine syncEngine, CancellationToken token)
        {
            return await base.POSTInsuranceClaimAsync(insuranceClaimRequest, syncEngine, token);
        }
        public override async Task<OperationResult<IEnumerable<Insurance>>> GetInsurance(long companyId, CancellationToken token)
        {
            return await base.GetInsurance(companyId, token);
        }
    }
}
