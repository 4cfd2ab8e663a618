/*
 * Both methods load every loyalty program together with its related child rows through the
 * connection held by the passed sync engine, and wrap the list in an OperationResult. They differ
 * only in the declared result type. Failures during the read are caught, turned into a data access
 * internal exception, logged, and handed back on the result rather than rethrown.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Collections;
using System.Reflection;
using Evvevo.POS.Core.Common;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using Evvevo.POS.Core.Exceptions;
using SQLiteNetExtensions.Extensions;
using Evvevo.POS.CoreHelper.DataBase.Models;

namespace Evvevo.POS.Platform.Payment.DataAccess
{
    /// <summary>
    /// Reads loyalty programs with their child rows through SQLiteNetExtensions.
    /// </summary>
    public class LoyaltyProgramRepositry
    {
        /// <summary>
        /// Runs synchronously despite async; the token is not used. On failure Result stays null
        /// and InternalException is set.
        /// </summary>
        public virtual async Task<OperationResult<List<LoyaltyProgram>>> GetLoyaltyProgram(SyncEngine.Helpers.SyncEngine syncEngine, CancellationToken token)
        {
            // Created before the try so that the catch can attach the error to this same result
            // object.
            var getOperationResult = new OperationResult<List<LoyaltyProgram>>();
            try
            {
                // A null syncEngine throws here, and the catch below handles it like any other
                // read failure.
                getOperationResult.Result = syncEngine.SQLiteConnection.GetAllWithChildren<LoyaltyProgram>();
                return getOperationResult;
            }
            catch (Exception exception)
            {
                // Uses the CouldNotGetDataFromTable code, unlike the CouldNotGetRecord code used
                // by the other repositories.
                var internalException = ExceptionHandler.Exception(exception, string.Empty, exceptionHandlerType: InternalExceptionType.DataAccessProcess, exceptionErrorCode: ErrorCode.CouldNotGetDataFromTable, exceptionType: ExceptionType.ERROR);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                getOperationResult.InternalException = internalException;
                return getOperationResult;
            }
        }

        /// <summary>
        /// Same query as GetLoyaltyProgram, typed as a non-generic IEnumerable for callers that
        /// bind untyped collections.
        /// </summary>
        public virtual async Task<OperationResult<IEnumerable>> GetLoyaltyProgramCollection(SyncEngine.Helpers.SyncEngine syncEngine, CancellationToken token)
        {
            var getOperationResult = new OperationResult<IEnumerable>();
            try
            {
                // The list is stored as a plain IEnumerable, so callers can enumerate it without
                // running the query again.
                getOperationResult.Result = syncEngine.SQLiteConnection.GetAllWithChildren<LoyaltyProgram>();
                return getOperationResult;
            }
            catch (Exception exception)
            {
                // Same handling as in GetLoyaltyProgram, so both methods report failures in the
                // same way.
                var internalException = ExceptionHandler.Exception(exception, string.Empty, exceptionHandlerType: InternalExceptionType.DataAccessProcess, exceptionErrorCode: ErrorCode.CouldNotGetDataFromTable, exceptionType: ExceptionType.ERROR);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                getOperationResult.InternalException = internalException;
                return getOperationResult;
            }
        }
    }
}
