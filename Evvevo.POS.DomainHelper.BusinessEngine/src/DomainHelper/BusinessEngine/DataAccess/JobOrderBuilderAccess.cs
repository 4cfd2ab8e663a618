/*
 * Overrides job-order building from a sales order with a single pass-through to the base
 * JobOrderBuilder.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Evvevo.POS.BusinessAccess;
using Evvevo.POS.Core.Common;
using Evvevo.POS.CoreHelper.DataBase.Models;

namespace Evvevo.POS.DomainHelper.BusinessEngine.DataAccess
{
    public class JobOrderBuilderAccess: Evvevo.POS.DataAccess.BusinessAccess.JobOrderBuilder
    {
        /// <summary>
        /// Every argument, including rowId and the stock-transfer string, reaches the base in the
        /// same order. The returned list, and any failure or cancellation, come from the base
        /// alone.
        /// </summary>
        public override async Task<OperationResult<List<JobOrder>>> GetJobOrderBuilderAsync(SalesOrder salesOrder, List<SalesOrderDetail> salesOrderDetails, OptPrescriptionMaster prescriptionMaster, int rowId, string stockTransferString, CancellationToken token)
        {
            return await base.GetJobOrderBuilderAsync(salesOrder, salesOrderDetails, prescriptionMaster, rowId, stockTransferString, token);
        }
    }
}
