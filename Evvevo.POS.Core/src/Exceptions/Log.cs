using System;
using System.Globalization;
using System.Reflection;
using log4net;

namespace Evvevo.POS.Core.Exceptions
{
    /// <summary>
    /// Class to Log Both Development And Enduser log Messages
    /// </summary>
    public static class Log
    {
        private static readonly ILog DevLog = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Error Log Handler
        /// </summary>
        /// <param name="e">Exception to Log</param>
        /// <param name="methodType">Assemli Name From Where Log Contained </param>
        public static void Error(Exception e, MethodBase methodType = null)
        {
            // A method without a declaring type gives a null className, which string.Format writes
            // as empty.
            string className = (methodType != null) ? methodType.DeclaringType?.ToString() : string.Empty;
            // The exception is formatted through ToString, so the log line includes its type,
            // message and stack trace.
            string exMsg = string.Format(CultureInfo.InvariantCulture, "{0} {1}", className, e);
            DevLog.Error(exMsg);
        }

        public static void Error(InternalException e, MethodBase methodType = null)
        {
            string className = (methodType != null) ? methodType.DeclaringType?.ToString() : string.Empty;
            // A null record still writes a line, "Unhandled Exception", rather than throwing.
            string exMsg = e != null
                ? string.Format(CultureInfo.InvariantCulture,
                    "**ClassName** : {0} \n **ErrorCode** :{1}, **Type** : {2} \n **Message** : {3} \n **Description** : {4} \n **Exception** : {5}",
                    className, e.ExceptionErrorCode, e.ExceptionHandlerType, e.Message, e.Description, e.InnerException)
                : "Unhandled Exception";
            DevLog.Error(exMsg);
        }

        /// <summary>
        /// Info log Handler
        /// </summary>
        /// <param name="message">Meassage to Log</param>
        /// <param name="methodType">Module Name from where Meassage Log</param>
        /// <param name="optionalData">Additional Information to Log</param>
        public static void Info(string message, MethodBase methodType = null, string optionalData = "")
        {
            // Unlike Error, this dereferences DeclaringType without a null check.
            string className = (methodType != null) ? methodType.DeclaringType.ToString() : string.Empty;
            string exMsg = string.Format(CultureInfo.InvariantCulture, "{0} {1} {2}", className, message, optionalData);
            DevLog.Info(exMsg);
        }

        /// <summary>
        /// Debug log Handler
        /// </summary>
        /// <param name="message">Meassage to Log</param>
        /// <param name="methodType">Module Name from where Meassage Log</param>
        /// <param name="optionalData">Additional Information to Log</param>
        public static void Debug(string message, MethodBase methodType = null, string optionalData = "")
        {
            // Unlike Error, this dereferences DeclaringType without a null check.
            string className = (methodType != null) ? methodType.DeclaringType.ToString() : string.Empty;
            string exMsg = string.Format(CultureInfo.InvariantCulture, "{0} {1} {2}", className, message, optionalData);
            DevLog.Debug(exMsg);
        }
    }
}
