/*
 * Subclasses RrnCnProcessor with two overrides that await the base lookups of RrnCnDetails, one
 * with no filter input and one driven by a query string, and return the lists as the base gives
 * them.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.DataAccess.BusinessAccess;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Evvevo.POS.DomainHelper.BusinessEngine.DataAccess
{
    public class RrnCnProcessorAccess : RrnCnProcessor
    {
        public override async Task<OperationResult<List<RrnCnDetails>>> GetRrnCnDetailsAsync(CancellationToken token)
        {
            return await base.GetRrnCnDetailsAsync(token);
        }

        /// <summary>
        /// queryString reaches the base exactly as passed; nothing checks or escapes it here.
        /// </summary>
        public override async Task<OperationResult<List<RrnCnDetails>>> GetRrnDetailsByQueryAsync(string queryString, CancellationToken token)
        {
            return await base.GetRrnDetailsByQueryAsync(queryString, token);
        }
    }
}
