/*
 * Wraps an invoice number and an order number in a new InvoiceDetail returned inside an
 * OperationResult; nothing is read from or written to storage here.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using System;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace Evvevo.POS.DataAccess.BusinessAccess
{
    public class InvoiceDetailBuilder
    {
        public virtual async Task<OperationResult<InvoiceDetail>> GetInvoiceDetailBuilderAsync(long invoiceNumber, long orderNumber, CancellationToken token)
        {
            OperationResult<InvoiceDetail> operationResult = new OperationResult<InvoiceDetail>();
            try
            {
                // Id is always 1 for every detail built here, and both numbers are stored exactly
                // as passed, with no check on their range.
                InvoiceDetail invoiceDetail = new InvoiceDetail
                {
                    Id = 1,
                    NextInvoiceNumber = invoiceNumber,
                    NextSaleActAsOrderNumber = orderNumber
                };
                operationResult.Result = invoiceDetail;

                return operationResult;
            }
            catch (Exception exception)
            {
                // A failure is logged and returned in InternalException with code E10 instead of
                // being thrown, so callers must check that field before reading Result.
                InternalException internalException = Core.Exceptions.ExceptionHandler.Exception(exception, string.Empty, "", "", "", InternalExceptionType.BusinessLogic, ErrorCode.E10, ExceptionType.ERROR);

                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;

                return operationResult;
            }
        }
    }
}
