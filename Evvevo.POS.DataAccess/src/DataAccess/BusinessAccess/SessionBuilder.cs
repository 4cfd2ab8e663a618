/*
 * Builds Session objects in memory, each returned inside an OperationResult. A manual session
 * takes its register name and user from registration data, an automatic one takes register name,
 * register id and user from AppSettings.WebReporter, and the third overload copies an existing
 * session field by field while replacing its remarks. Start times use the local clock formatted as
 * yyyy-MM-dd HH:mm:ss with the invariant culture, so HH gives a 24-hour value such as 15 for three
 * in the afternoon. Errors are logged and returned with code E13 instead of being thrown, so
 * callers check InternalException first.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using System;
using System.Globalization;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace Evvevo.POS.DataAccess.BusinessAccess
{
    public class SessionBuilder
    {
        /// <summary>
        /// Opens a manual session: IsAutoMode is false and RegisterId is left unset.
        /// </summary>
        public virtual async Task<OperationResult<Session>> CreateSessionAsync(RegistrationData registration, double handCash, CancellationToken token)
        {
            OperationResult<Session> operationResult = new OperationResult<Session>();

            try
            {
                // RegisterName falls back to SERVE when Register or its Name is null. Only an
                // installation type that ConvertLower turns into exactly "demo" uses CustomerId as
                // the user name; any other type uses the configured WebReporter user. A null
                // registration makes these reads throw, and the catch returns that as an E13
                // InternalException.
                Session session = new Session
                {
                    RegisterName = registration.Register?.Name ?? "SERVE",
                    OpeningCash = handCash,
                    IsAutoMode = false,
                    UserName = StringHelper.ConvertLower(registration.InstallationType).Equals("demo", StringComparison.Ordinal) ? registration.CustomerId : AppSettings.WebReporter.UserName,
                    StartTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture)
                };
                operationResult.Result = session;

                return operationResult;
            }
            catch (Exception exception)
            {
                InternalException internalException = Core.Exceptions.ExceptionHandler.Exception(exception, string.Empty, "", "", "", InternalExceptionType.BusinessLogic, ErrorCode.E13, ExceptionType.ERROR);

                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;

                return operationResult;
            }
        }

        /// <summary>
        /// Opens an automatic session from settings alone; no registration data is read.
        /// </summary>
        public virtual async Task<OperationResult<Session>> CreateAutoSessionAsync(double handCash, CancellationToken token)
        {
            OperationResult<Session> operationResult = new OperationResult<Session>();

            try
            {
                // RegisterName falls back to SERVE only when the setting is null, not when it is
                // empty; RegisterId is the setting converted by IntHelper.ConvertLong.
                Session session = new Session
                {
                    RegisterName = AppSettings.WebReporter.RegisterName ?? "SERVE",
                    RegisterId = IntHelper.ConvertLong(AppSettings.WebReporter.RegisterId),
                    OpeningCash = handCash,
                    IsAutoMode = true,
                    UserName = AppSettings.WebReporter.UserName,
                    StartTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture)
                };
                operationResult.Result = session;

                return operationResult;
            }
            catch (Exception exception)
            {
                InternalException internalException = Core.Exceptions.ExceptionHandler.Exception(exception, string.Empty, "", "", "", InternalExceptionType.BusinessLogic, ErrorCode.E13, ExceptionType.ERROR);

                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;

                return operationResult;
            }
        }

        /// <summary>
        /// Returns a new Session built from the given one instead of the caller's own object; a
        /// null session throws inside the try and comes back as an E13 InternalException.
        /// </summary>
        public virtual async Task<OperationResult<Session>> CreateSessionAsync(Session session, CancellationToken token, string remarks = "")
        {
            OperationResult<Session> operationResult = new OperationResult<Session>();

            try
            {
                // Only the listed fields are copied. Any field added to Session must also be
                // added here, or it is lost in the copy.
                Session result = new Session
                {
                    Id = session.Id,
                    RegisterName = session.RegisterName ?? "SERVE",
                    RegisterId = session.RegisterId,
                    UserName = session.UserName,
                    ActualCash = session.ActualCash,
                    SalesAmount = session.SalesAmount,
                    Shortage = session.Shortage,
                    StartTime = session.StartTime,
                    Status = session.Status,
                    SyncTS = session.SyncTS,
                    InvoiceSequence = session.InvoiceSequence,
                    OpeningCash = session.OpeningCash,
                    IsAutoMode = session.IsAutoMode,
                    ExpectedCash = session.ExpectedCash,
                    EndTime = session.EndTime,
                    CashOut = session.CashOut,
                    CashIn = session.CashIn,
                    Remarks = remarks
                };
                // Remarks come from the parameter, never from the source session, so a call
                // without remarks writes an empty string over any remark the source held.
                operationResult.Result = result;

                return operationResult;
            }
            catch (Exception exception)
            {
                InternalException internalException = Core.Exceptions.ExceptionHandler.Exception(exception, string.Empty, "", "", "", InternalExceptionType.BusinessLogic, ErrorCode.E13, ExceptionType.ERROR);

                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;

                return operationResult;
            }
        }
    }
}
