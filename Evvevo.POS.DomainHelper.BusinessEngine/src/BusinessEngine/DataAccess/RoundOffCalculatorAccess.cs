/*
 * Overrides RoundOffCalculator's calculation, awaiting the base with the same amount, round-off
 * type, round-off value, sync engine and token and returning its dictionary result unchanged. No
 * rounding is done here.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Evvevo.POS.BusinessAccess.DataAccess;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Platform.SyncEngine.Helpers;

namespace Evvevo.POS.BusinessEngine.DataAccess
{
    public class RoundOffCalculatorAccess : RoundOffCalculator
    {
        //Override if required
        public override async Task<OperationResult<Dictionary<string, string>>> CalculateAsync(double amount, string roundOffType, int roundOffValue, SyncEngine syncEngine, CancellationToken token)
        {
            return await base.CalculateAsync(amount, roundOffType, roundOffValue, syncEngine, token);
        }
    }
}
