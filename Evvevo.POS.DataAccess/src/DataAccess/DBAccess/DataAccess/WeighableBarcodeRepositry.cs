/*
 * Supplies barcode profiles, with their related child entities, from the local SQLite database.
 * Every profile is read with GetAllWithChildren and then narrowed to those whose Status is
 * "Active" before being returned in an OperationResult. Any failure is logged and returned as
 * InternalException.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using SQLiteNetExtensions.Extensions;
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace Evvevo.POS.DataAccess.DBAccess.DataAccess
{
    /// <summary>
    /// Reads the weighable-barcode profiles used to parse scale barcodes.
    /// </summary>
    public class WeighableBarcodeRepositry
    {
        /// <summary>
        /// There is no await, so the method runs synchronously and ignores the token. The rows are
        /// read before it returns, and only the Status filter waits for enumeration.
        /// </summary>
        public virtual async Task<OperationResult<System.Collections.Generic.IEnumerable<WeighableBarcodeProfile>>> GetWeighableBarcodeAsync(SyncEngine syncEngine, CancellationToken token)
        {
            OperationResult<System.Collections.Generic.IEnumerable<WeighableBarcodeProfile>> operationResult = new OperationResult<System.Collections.Generic.IEnumerable<WeighableBarcodeProfile>>();
            try
            {
                // Only profiles whose Status is exactly "Active", case-sensitive, are returned.
                // The filter is deferred until the result is enumerated.
                operationResult.Result = syncEngine.SQLiteConnection.GetAllWithChildren<WeighableBarcodeProfile>(null)
                    ?.Where(i => i.Status == "Active");
                return operationResult;
            }
            catch (Exception ex)
            {
                // Only errors from loading the rows reach this handler. The deferred Status
                // comparison runs later, outside this try block.
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.Data, ErrorCode.DB_WeighableBarcodeAccessError, ExceptionType.ERROR);
                Log.Error(internalException, MethodInfo.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }
    }
}
