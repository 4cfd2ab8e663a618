/*
 * Subclasses InvoiceDetailBuilder with one override that hands the invoice and order numbers to
 * the base builder and awaits its InvoiceDetail result, without checking either number here.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DataAccess.BusinessAccess;
using System.Threading;
using System.Threading.Tasks;

namespace Evvevo.POS.DomainHelper.BusinessEngine.DataAccess
{
    public class InvoiceDetailBuilderAccess : InvoiceDetailBuilder
    {
        public override async Task<OperationResult<InvoiceDetail>> GetInvoiceDetailBuilderAsync(long invoiceNumber, long orderNumber, CancellationToken token)
        {
            return await base.GetInvoiceDetailBuilderAsync(invoiceNumber, orderNumber, token);
        }
    }
}
