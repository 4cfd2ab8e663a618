/*
 * Looks up a payment vendor by its add-on product code in the sync engine's SQLite table and
 * returns it wrapped in an OperationResult. Errors are not thrown: they are logged and attached to
 * the result. The result object is kept in a field that Dispose clears.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Reflection;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using Evvevo.POS.Core.Common;
using Evvevo.POS.CoreHelper.DataBase.Models;

namespace Evvevo.POS.Platform.Payment.DataAccess
{
    public class PaymentExtensionRepositry : IDisposable
    {
        /// <summary>
        /// Each lookup replaces this field, so the result a caller receives is the object the
        /// repository holds until the next call or until disposal.
        /// </summary>
        private OperationResult<PaymentVendor> operationResult;
        public virtual async Task<OperationResult<PaymentVendor>> GetPaymentVendorByCode(int productCode, SyncEngine.Helpers.SyncEngine syncEngine, CancellationToken token)
        {
            try
            {
                operationResult = new OperationResult<PaymentVendor>();
                // FirstOrDefault gives a null Result when no vendor carries the code. If several
                // vendors share the code, the first row the query yields wins.
                operationResult.Result = syncEngine.SQLiteConnection.Table<Evvevo.POS.CoreHelper.DataBase.Models.PaymentVendor>()?
                    .Where(i => productCode == i.AddonProductCode)?.FirstOrDefault();
                return operationResult;
            }
            catch (Exception exception)
            {
                // Any exception becomes an internal exception with code CouldNotGetRecord and is
                // logged with the current method. Result then holds whatever it had before the
                // throw.
                var internalException = ExceptionHandler.Exception(exception, string.Empty, exceptionHandlerType: InternalExceptionType.DataAccessProcess, exceptionErrorCode: ErrorCode.CouldNotGetRecord, exceptionType: ExceptionType.ERROR);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the disposing path does work: it drops the held result. A false argument leaves the
        /// object untouched.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                operationResult = null;
            }
        }
    }
}
