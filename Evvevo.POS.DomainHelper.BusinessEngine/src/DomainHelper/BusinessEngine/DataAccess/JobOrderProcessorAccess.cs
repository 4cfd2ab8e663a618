/*
 * Wraps JobOrderProcessor with overrides for posting, receiving and querying job orders, and for
 * fetching the last order. Every override awaits the base method with identical arguments and
 * returns its result unchanged. Posting, receiving and lookup by name take a SyncEngine, while the
 * query-string lookup and the last-order fetch take only a token.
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
    public class JobOrderProcessorAccess: Evvevo.POS.DataAccess.BusinessAccess.JobOrderProcessor
    {
       
        public override async Task<OperationResult<string>> PostJobOrderAsync(List<JobOrder> jobOrderObj, SyncEngine syncEngine, CancellationToken token)
        {
            return await base.PostJobOrderAsync(jobOrderObj, syncEngine, token);
        }
        public override async Task<OperationResult<IEnumerable<JobOrder>>> GetJobOrderFromId(string name, SyncEngine syncEngine, CancellationToken token)
        {
            return await base.GetJobOrderFromId(name, syncEngine, token);
        }
        public override async Task<OperationResult<IEnumerable<JobOrder>>> GetJobOrderAsync(string queryString, CancellationToken token)
        {
            return await base.GetJobOrderAsync(queryString, token);

        }
        /// <summary>
        /// The same list reference is handed to the base, which reports the outcome of receiving as
        /// a bool result.
        /// </summary>
        public override async Task<OperationResult<bool>> PostJobOrderReceive(List<JobOrder> jobOrders, SyncEngine syncEngine, CancellationToken token)
        {
            return await base.PostJobOrderReceive(jobOrders, syncEngine, token);
        }
        public override async Task<OperationResult<JobOrder>> GetLastJobOrder(CancellationToken token)
        {
            return await base.GetLastJobOrder(token);
        }

        
    }
}
