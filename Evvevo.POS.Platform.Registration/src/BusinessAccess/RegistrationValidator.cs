using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Settings;
using System;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace Evvevo.POS.Platform.Registration.BusinessAccess
{
    /// <summary>
    /// Checks the e-mail and mobile number typed on the sign-up screen before a one-time code is requested.
    /// </summary>
    public class RegistrationValidator
    {
        /// <summary>
        /// True when the text has one '@' with a dotted domain after it; empty text is not valid.
        /// </summary>
        public virtual async Task<OperationResult<bool>> ValidateEmail(string emailId, CancellationToken token)
        {
            var operationResult = new OperationResult<bool>();
            try
            {
                operationResult.Result = !string.IsNullOrWhiteSpace(emailId) && Regex.IsMatch(emailId, @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
            }
            catch (Exception ex)
            {
                operationResult.InternalException = ExceptionHandler.Exception(ex, ex.Message, exceptionHandlerType: InternalExceptionType.UIException, exceptionErrorCode: ErrorCode.VL_ValidateEmailError);
                Log.Error(operationResult.InternalException, MethodBase.GetCurrentMethod());
            }
            return operationResult;
        }

        /// <summary>
        /// True when the number matches the app type's MobileNumberRegex; empty text is not valid.
        /// </summary>
        public virtual async Task<OperationResult<bool>> ValidateMobileNumber(string mobileNumber, CancellationToken token)
        {
            var operationResult = new OperationResult<bool>();
            try
            {
                operationResult.Result = !string.IsNullOrWhiteSpace(mobileNumber) && Regex.IsMatch(mobileNumber, AppSettings.WebReporter.AppType.MobileNumberRegex);
            }
            catch (Exception ex)
            {
                operationResult.InternalException = ExceptionHandler.Exception(ex, ex.Message, exceptionHandlerType: InternalExceptionType.UIException, exceptionErrorCode: ErrorCode.VL_ValidateMobileNumberError);
                Log.Error(operationResult.InternalException, MethodBase.GetCurrentMethod());
            }
            return operationResult;
        }
    }
}
