/*
 * Plain mutable record of an error and how the UI should treat it: ExceptionHandler.Exception
 * fills it from a caught exception plus display flags, and Log.Error writes its code, handler
 * type, message, description and inner exception.
 */
using System;

namespace Evvevo.POS.Core.Exceptions
{
    public class InternalException
    {
        public Exception InnerException { get; set; }

        public string Message { get; set; }

        public string Description { get; set; }

        public string HelpLink { get; set; }

        public string HelpLinkCaption { get; set; }

        public InternalExceptionType ExceptionHandlerType { get; set; }

        public ErrorCode ExceptionErrorCode { get; set; }

        public ExceptionType ExceptionType { get; set; }

        public bool IsPOSTToCRM { get; set; }

        public bool OpenChat { get; set; }

        public bool ShowMoreInformation { get; set; }

        public bool ShowTryAgainMessage { get; set; }

        public bool ShowContactSupportMessage { get; set; }

        /// <summary>
        /// ExceptionHandler.Exception has no parameter for this flag, so instances built there
        /// leave it false.
        /// </summary>
        public bool ShowContactAdminMessage { get; set; }
    }
}
