using System;

namespace Evvevo.POS.Core.Exceptions
{
    /// <summary>
    ///     Exception handler class for all exceptions occured.
    /// </summary>
    public static class ExceptionHandler
    {
        /// <summary>
        ///     Exception handler method for all exceptions occured.
        /// </summary>
        /// <param name="exception">Exceptions to be handled</param>
        /// <param name="isToSync">Nedd to Sync to CRM Or Not.</param>
        /// <param name="openChat">To Open the chat class.</param>
        /// <param name="showMoreInformation">To Show More Information Link to Support.</param>
        /// <param name="showTryAgainMessage">To Show Try Again Message</param>
        public static InternalException Exception(
            this Exception exception,
            string message = "",
            string description = "",
            string helpLink = "",
            string helpLinkCaption = "",
            InternalExceptionType exceptionHandlerType = InternalExceptionType.Common,
            ErrorCode exceptionErrorCode = ErrorCode.APP_ApplicationError,
            ExceptionType exceptionType = ExceptionType.ERROR,
            bool isToSync = true,
            bool openChat = false,
            bool showMoreInformation = false,
            bool showTryAgainMessage = false,
            bool showContactSupportMessage = false)
        {
            // Only object initialization runs here, so the fallback record in the catch holds just
            // the caught exception and its message.
            try
            {
                return new InternalException
                {
                    Message = message,
                    InnerException = exception,
                    Description = description,
                    HelpLink = helpLink,
                    HelpLinkCaption = helpLinkCaption,
                    ExceptionErrorCode = exceptionErrorCode,
                    ExceptionHandlerType = exceptionHandlerType,
                    ExceptionType = exceptionType,
                    IsPOSTToCRM = isToSync,
                    OpenChat = openChat,
                    ShowContactSupportMessage = showContactSupportMessage,
                    ShowMoreInformation = showMoreInformation,
                    ShowTryAgainMessage = showTryAgainMessage
                };
            }
            catch (Exception ex)
            {
                // The fallback drops the caller's message and flags, so ExceptionErrorCode and the
                // other enums keep their default values.
                var internalException = new InternalException
                {
                    InnerException = ex,
                    Message = ex.Message
                };

                return internalException;
            }
        }
    }
}
