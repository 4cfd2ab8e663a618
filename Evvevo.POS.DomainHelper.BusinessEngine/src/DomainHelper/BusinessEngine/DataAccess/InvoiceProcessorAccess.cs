/*
 * Overrides the invoice-sequence lookup by invoice type. The body awaits the base InvoiceProcessor
 * call and returns its OperationResult untouched, so results and failures match the base exactly.
 */
using System.Threading;
using System.Threading.Tasks;
using Evvevo.POS.BusinessAccess;
using Evvevo.POS.Core.Common;
using Evvevo.POS.CoreHelper.HelperModels;
namespace Evvevo.POS.DomainHelper.BusinessEngine.DataAccess
{
    public class InvoiceProcessorAccess : Evvevo.POS.DataAccess.BusinessAccess.InvoiceProcessor
    {
        public override async Task<OperationResult<InvoiceSequence>> GetInvoiceSequence(string invoiceType, CancellationToken token)
        {
            return await base.GetInvoiceSequence(invoiceType, token);
        }
    }
}
