/*
 * Reads payment groups and account payment groups from the sync engine's SQLite tables. It keeps
 * only rows whose Status upper-cases to "ACTIVE", so "active" and "Active" both count. Each method
 * creates its own OperationResult, so no state carries from one call to the next. A failure is not
 * thrown: it becomes an internal exception with code CouldNotGetRecord, is logged with the method
 * that raised it, and is returned on the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Reflection;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.CoreHelper.DataBase.Models;

namespace Evvevo.POS.Platform.Payment.DataAccess
{
    public class PaymentGroupRepositry
    {
        /// <summary>
        /// Returns a single group rather than a list. Result is null when no active group has the
        /// name.
        /// </summary>
        public virtual async Task<OperationResult<PaymentGroup>> GetPaymentGroupByNameAsync(string name, SyncEngine.Helpers.SyncEngine syncEngine,
            CancellationToken token)
        {
            OperationResult<PaymentGroup> operationResult = new OperationResult<PaymentGroup>();

            try
            {
                // Both the requested name and the stored name are upper-cased before comparing, so
                // a request for "cash" finds a row named "Cash". The row must also be active, and
                // the first such row is returned.
                operationResult.Result = syncEngine.SQLiteConnection.Table<PaymentGroup>()
                    ?.FirstOrDefault(p => p.Name.ToUpper() == name.ToUpper() && p.Status.ToUpper() == "ACTIVE");

                return operationResult;
            }
            catch (Exception exception)
            {
                // The exception is not rethrown. Callers must check InternalException on the
                // returned result to tell a failed read from an empty one.
                var internalException = ExceptionHandler.Exception(exception, string.Empty, exceptionHandlerType: InternalExceptionType.DataAccessProcess, exceptionErrorCode: ErrorCode.CouldNotGetRecord, exceptionType: ExceptionType.ERROR);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }

        /// <summary>
        /// The token defaults, so callers may omit it.
        /// </summary>
        public virtual async Task<OperationResult<IEnumerable<PaymentGroup>>> GetPaymentGroupsAsync(SyncEngine.Helpers.SyncEngine syncEngine,
            CancellationToken token = default)
        {
            OperationResult<IEnumerable<PaymentGroup>> operationResult = new OperationResult<IEnumerable<PaymentGroup>>();

            try
            {
                // ToList materialises the filtered rows into a fixed list, so later table changes
                // do not show through. An empty table or no active rows gives an empty list, not
                // null.
                operationResult.Result = syncEngine.SQLiteConnection.Table<PaymentGroup>()
                    ?.Where(p => p.Status.ToUpper() == "ACTIVE")?.ToList();

                return operationResult;
            }
            catch (Exception exception)
            {
                var internalException = ExceptionHandler.Exception(exception, string.Empty, exceptionHandlerType: InternalExceptionType.DataAccessProcess, exceptionErrorCode: ErrorCode.CouldNotGetRecord, exceptionType: ExceptionType.ERROR);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }
        /// <summary>
        /// Uses the same active-only rule and error handling as GetPaymentGroupsAsync, but against
        /// the AccountPaymentGroup table.
        /// </summary>
        public virtual async Task<OperationResult<IEnumerable<AccountPaymentGroup>>> GetAccountPaymentGroupsAsync(SyncEngine.Helpers.SyncEngine syncEngine,
      CancellationToken token = default)
        {
            OperationResult<IEnumerable<AccountPaymentGroup>> operationResult = new OperationResult<IEnumerable<AccountPaymentGroup>>();

            try
            {
                // As with payment groups, Status is compared after upper-casing, and the matching
                // rows are copied into a list.
                operationResult.Result = syncEngine.SQLiteConnection.Table<AccountPaymentGroup>()
                    ?.Where(p => p.Status.ToUpper() == "ACTIVE")?.ToList();


                return operationResult;
            }
            catch (Exception exception)
            {
                var internalException = ExceptionHandler.Exception(exception, string.Empty, exceptionHandlerType: InternalExceptionType.DataAccessProcess, exceptionErrorCode: ErrorCode.CouldNotGetRecord, exceptionType: ExceptionType.ERROR);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }
    }
}
