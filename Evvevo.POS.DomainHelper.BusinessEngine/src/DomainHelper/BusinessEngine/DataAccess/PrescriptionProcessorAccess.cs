/*
 * Subclasses OptPrescriptionProcessor with three customer-id lookups: a single prescription, a
 * list of prescription details and EMR-search customer details. Each awaits the base method with
 * the same customer id and token and returns its OperationResult unchanged.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Evvevo.POS.BusinessAccess;
using Evvevo.POS.Core.Common;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;

namespace Evvevo.POS.DomainHelper.BusinessEngine.DataAccess
{
    public class PrescriptionProcessorAccess: Evvevo.POS.DataAccess.BusinessAccess.OptPrescriptionProcessor
    {
        public override async Task<OperationResult<OptPrescription>> GetPrescriptionByCustomerIdAsync(string customerId, CancellationToken token)
        {
            return await base.GetPrescriptionByCustomerIdAsync(customerId, token);
        }
        /// <summary>
        /// Returns a List for the customer, rather than the single record that
        /// GetPrescriptionByCustomerIdAsync fetches for the same id.
        /// </summary>
        public override async Task<OperationResult<List<OptPrescriptionDtl>>> GetPrescriptionListAsync(string customerId, CancellationToken token)
        {
            return await base.GetPrescriptionListAsync(customerId, token);
        }
        public override async Task<OperationResult<OptEmrDetail>> GetCustomerDetailsByEmrSearchAsync(string customerId, CancellationToken token)
        {
            return await base.GetCustomerDetailsByEmrSearchAsync(customerId, token);
        }
    }
}
