/*
 * Overrides prescription lookup by bill id in PrescriptionProcessor. It awaits the base call and
 * returns its sequence result unchanged, so the contents and the failure handling are the base's.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Evvevo.POS.BusinessAccess;
using Evvevo.POS.Core.Common;
using Evvevo.POS.CoreHelper.DataBase.Models;

namespace Evvevo.POS.DomainHelper.BusinessEngine.DataAccess
{
    public class PrescriptionAccess: PrescriptionProcessor
    {
        public override async Task<OperationResult<IEnumerable<Prescription>>> GetPrescription(string billId, CancellationToken token)
        {
            return await base.GetPrescription(billId, token);

        }
    }
}
