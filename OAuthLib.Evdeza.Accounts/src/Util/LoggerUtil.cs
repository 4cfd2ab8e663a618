/*
 * Writes diagnostic lines to two files, Event.log and Failure.log, in an SSOLogs folder under
 * StorageFolderPath, through one lazily created instance. Static entry points reach that instance
 * through GetInstance. Each formatting method returns at once unless ShowLogs is set, and
 * InDebugMode adds fuller URL and header detail. Every write goes through WriteLine or
 * FlushLogBufferAsync, which take fileLock and ask GetLogFilePath for the target; that call rolls
 * a file over to a single _01 backup once it reaches 1 MiB. StorageFolderPath must be set before
 * the first GetInstance call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using OAuthLib.Evdeza.Accounts.Models;
using Newtonsoft.Json.Linq;

namespace OAuthLib.Evdeza.Accounts.Util
{
    internal class LoggerUtil
    {
        internal static bool ShowLogs = false;
        internal static string StorageFolderPath;
        private const string Event_TAG = "ZSSOEventLog: ";
        private const string NETWORK_TAG = "ZNetworkLog: ";
        private const string RESPONSE_TAG = "Response: ";
        private const string HEADERS_TAG = "Headers: ";
        private const string URL_TAG = "Url: ";
        private const string PARAMETERS_TAG = "Parameters: ";
        private const string REQUEST_HEADERS_TAG = "RequestHeaders: ";
        private const string ENCODED_CONTENT_TAG = "UrlEncodedContent: ";
        private static string LogFilePath;
        internal static bool InDebugMode = false;
        /// <summary>
        /// 1 MiB (1024 × 1024 bytes); GetLogFilePath rolls a file over once its length reaches
        /// this.
        /// </summary>
        private const long MaxLogFileSize = 1048576;
        /// <summary>
        /// Guards both singleton creation and all file access. Monitor locks are re-entrant, so
        /// WriteLine can call GetLogFilePath, which locks it again on the same thread.
        /// </summary>
        private static readonly object fileLock = new object();
        private DirectoryInfo LogsDirectory { get; set; }

        internal static LoggerUtil thisInstance;

        private LoggerUtil()
        {
            // CreateDirectory returns the folder if it already exists; a null StorageFolderPath
            // makes Path.Combine throw here.
            LogsDirectory = Directory.CreateDirectory(System.IO.Path.Combine(StorageFolderPath, "SSOLogs"));
        }

        /// <summary>
        /// Creation is double-checked under fileLock. If construction throws, the error is
        /// swallowed, null is returned and thisInstance stays null, so callers using ?. skip
        /// logging and the next call tries again.
        /// </summary>
        internal static LoggerUtil GetInstance()
        {
            try
            {
                if (thisInstance == null)
                {
                    lock (fileLock)
                    {
                        if (thisInstance == null)
                        {
                            thisInstance = new LoggerUtil();
                        }
                    }
                }

                return thisInstance;
            }
            catch (Exception)
            {
                return null;
            }
        }

        internal static void LogException(Exception ex, string zuid = null)
        {
            if (ShowLogs) { }
        }

        internal static void LogNetworkCall(URLInfo urlInfo)
        {
            if (ShowLogs && urlInfo.UrlString != null)
            {
                if (urlInfo.Parameters != null)
                {
                    foreach (KeyValuePair<string, string> parameter in urlInfo.Parameters)
                    {
                    }
                }

                if (urlInfo.ClientHeaders != null)
                {
                    foreach (KeyValuePair<string, string> header in urlInfo.ClientHeaders)
                    {
                    }
                }
            }
        }

        internal static void LogNetworkResponse(JObject result, System.Net.Http.Headers.HttpResponseHeaders headers,
            System.Net.HttpStatusCode statusCode, string reasonPhrase = null,
            URLInfo.ZSSOUrls zSSOUrl = URLInfo.ZSSOUrls.TokenFetchUrl, string zuid = null)
        {
            // LogResponseToFile checks ShowLogs itself, so calling it before the check here writes
            // nothing when logging is off.
            GetInstance()?.LogResponseToFile(result, headers, statusCode, reasonPhrase, zSSOUrl, zuid);
            if (ShowLogs) { }
        }

        internal static void LogEvent(string eventName, string param = null, string message = null)
        {
            if (ShowLogs) { }
        }

        internal void LogExceptionToFile(Exception ex,
            string zuid = null, string specificException = null, string responseMessage = null,
            [CallerFilePath] string filePath = null, [CallerMemberName] string memberName = null, [CallerLineNumber] int lineNumber = 0)
        {
            try
            {
                if (!ShowLogs)
                {
                    return;
                }

                // Each entry starts with the UTC time in brackets, then the bracketed zuid and
                // exception label when they are given.
                StringBuilder exTxt = new StringBuilder(string.Format("[{0:yyyy-MM-dd HH:mm:ss} UTC] ", DateTime.UtcNow));

                if (zuid != null)
                {
                    exTxt.Append("[" + zuid + "] ");
                }

                if (specificException != null)
                {
                    exTxt.Append("[" + specificException + "] ");
                }

                // An exception that was never thrown has no stack trace, so the compiler-supplied
                // caller file, member and line mark where it was logged instead.
                if (string.IsNullOrWhiteSpace(ex.StackTrace))
                {
                    exTxt.Append(string.Format("{0}: {1}\n at {2}.{3} in line: {4}", ex.GetType(), ex.Message, filePath, memberName, lineNumber));
                }
                else
                {
                    exTxt.Append(string.Format("{0}: {1}\n{2}", ex.GetType(), ex.Message, ex.StackTrace));
                }
                if (responseMessage != null)
                {
                    exTxt.AppendLine(responseMessage);
                }

                // Error entries go to Failure.log.
                WriteLine(exTxt.ToString(), true);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Passes its own caller-info values on explicitly; if they were left out, the compiler
        /// would fill in this method's location instead of its caller's.
        /// </summary>
        internal void LogSpecificExceptions(Exception ex, string zuid = null, string type = null, string responseMessage = null,
            [CallerFilePath] string filePath = null, [CallerMemberName] string memberName = null, [CallerLineNumber] int lineNumber = 0)
        {
            LogExceptionToFile(ex, zuid, type, responseMessage, filePath, memberName, lineNumber);
        }

        internal void LogNetworkCallsToFile(URLInfo urlInfo)
        {
            try
            {
                if (!ShowLogs)
                {
                    return;
                }

                StringBuilder stringBuilder = new StringBuilder(string.Format("[{0:yyyy-MM-dd HH:mm:ss} UTC] ", DateTime.UtcNow));

                if (urlInfo.Zuid != null)
                {
                    stringBuilder.Append("[" + urlInfo.Zuid + "] ");
                }

                if (urlInfo != null)
                {
                    // Debug mode logs the whole URLInfo text on a new line; otherwise only the
                    // ZSSOUrl name is written.
                    if (InDebugMode)
                    {
                        stringBuilder.Append("\n" + urlInfo.ToString());
                    }
                    else
                    {
                        stringBuilder.Append(urlInfo.ZSSOUrl.ToString());
                    }
                }

                WriteLine(stringBuilder.ToString(), false);
            }
            catch (Exception)
            {
            }
        }

        internal void LogEventToFile(string eventName = null, string parameter = null, string zuid = null,
            [CallerMemberName] string memberName = "", [CallerFilePath] string filePath = "", [CallerLineNumber] int lineNumber = 0)
        {
            try
            {
                if (!ShowLogs)
                {
                    return;
                }

                StringBuilder stringBuilder = new StringBuilder(string.Format("[{0:yyyy-MM-dd HH:mm:ss} UTC] ", DateTime.UtcNow));

                if (zuid != null)
                {
                    stringBuilder.Append("[" + zuid + "] ");
                }

                if (eventName != null)
                {
                    stringBuilder.Append(eventName);
                }

                if (parameter != null)
                {
                    stringBuilder.Append("\n" + parameter);
                }

                // Every event entry ends with the calling file, member and line, supplied by the
                // compiler attributes.
                stringBuilder.Append(string.Format("\n at {0}.{1} in line: {2}", filePath, memberName, lineNumber));

                WriteLine(stringBuilder.ToString(), false);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Unlike the other file loggers it has no try/catch, so an exception while building the
        /// entry reaches the caller.
        /// </summary>
        internal void LogResponseToFile(JObject result, System.Net.Http.Headers.HttpResponseHeaders headers,
            System.Net.HttpStatusCode statusCode, string reasonPhrase = null,
            URLInfo.ZSSOUrls zSSOUrl = URLInfo.ZSSOUrls.TokenFetchUrl, string zuid = null)
        {
            if (!ShowLogs)
            {
                return;
            }

            StringBuilder stringBuilder = new StringBuilder(string.Format("[{0:yyyy-MM-dd HH:mm:ss} UTC] ", DateTime.UtcNow));
            if (zuid != null)
            {
                stringBuilder.Append("[" + zuid + "] ");
            }

            stringBuilder.AppendLine("Response: Status Code: " + statusCode.ToString() + " ReasonPhrase: " + reasonPhrase);
            // For any status other than 200 only the status line is written and the body is not
            // inspected.
            if (statusCode != System.Net.HttpStatusCode.OK)
            {
                WriteLine(stringBuilder.ToString(), false);
                return;
            }

            // Token values are reduced to their length, so a token "abc123" logs as "access_token
            // : 6". expires_in and ZUID are written as they are, and Email again only as a length.
            if (result.ContainsKey("access_token"))
            {
                stringBuilder.AppendLine("access_token : " + (result["access_token"]).ToString().Length);
            }

            if (result.ContainsKey("refresh_token"))
            {
                stringBuilder.AppendLine("refresh_token : " + (result["refresh_token"]).ToString().Length);
            }

            if (result.ContainsKey("expires_in"))
            {
                stringBuilder.AppendLine("expires_in : " + result["expires_in"].ToString());
            }

            if (result.ContainsKey("ZUID"))
            {
                stringBuilder.AppendLine("ZUID : " + result["ZUID"].ToString());
            }

            if (result.ContainsKey("Email"))
            {
                stringBuilder.AppendLine("Email : " + result["Email"].ToString().Length);
            }

            // Response headers are added only in debug mode.
            if (InDebugMode)
            {
                stringBuilder.AppendLine(HEADERS_TAG);
                stringBuilder.AppendLine(headers.ToString());
            }

            WriteLine(stringBuilder.ToString(), false);
        }

        /// <summary>
        /// Appends the whole buffer in one call on a thread-pool thread under fileLock. A null or
        /// empty buffer writes nothing, and the returned task completes at once.
        /// </summary>
        public async Task FlushLogBufferAsync(IList<string> logBuffer, bool isErrorLog)
        {
            if (logBuffer != null && logBuffer.Count > 0)
            {
                await Task.Run(() =>
                {
                    lock (fileLock)
                    {
                        File.AppendAllLines(GetLogFilePath(isErrorLog), logBuffer);
                    }
                });
            }
        }

        public void WriteLine(string msg, bool isErrorLog)
        {
            // Write errors, including an empty path returned by GetLogFilePath, are swallowed.
            try
            {
                lock (fileLock)
                {
                    string filePath = GetLogFilePath(isErrorLog);
                    // Failure entries get a trailing empty line, which separates the multi-line
                    // exception entries.
                    if (isErrorLog)
                    {
                        File.AppendAllLines(filePath, new string[] { msg, "" });
                    }
                    else
                    {
                        File.AppendAllLines(filePath, new string[] { msg });
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Returns the path for Event.log or Failure.log, first rotating the file if it has reached
        /// MaxLogFileSize: the current file becomes the _01 backup and a new empty file is created.
        /// If anything throws before the path is set, an empty string comes back and the caller's
        /// write fails quietly.
        /// </summary>
        private string GetLogFilePath(bool isErrorLog)
        {
            string path = string.Empty;
            var extension = (!isErrorLog) ? "Event.log" : "Failure.log";
            try
            {
                lock (fileLock)
                {
                    path = GetAbsoluteFilePath(extension);
                    if (File.Exists(path) && new FileInfo(path).Length >= MaxLogFileSize)
                    {
                        BackupLogFile(extension);
                        // CreateText creates the empty file at once, and the using block disposes
                        // the writer immediately.
                        using (var s = File.CreateText(path)) ;
                    }
                }
            }
            catch
            {
            }

            return path;
        }

        private string GetAbsoluteFilePath(string logFileName)
        {
            return System.IO.Path.Combine(LogsDirectory.FullName, logFileName);
        }

        /// <summary>
        /// Keeps a single generation. The old backup is deleted first because File.Move throws when
        /// the destination exists, and failures are swallowed.
        /// </summary>
        private void BackupLogFile(string logFileName)
        {
            var path = GetAbsoluteFilePath(logFileName);
            var backupPath = GetAbsoluteFilePath(GetBackupLogFileName(logFileName));
            try
            {
                if (File.Exists(backupPath))
                {
                    File.Delete(backupPath);
                }
                File.Move(path, backupPath);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Inserts "_01" before the last dot: "Event.log" becomes "Event_01.log" and "a.b.log"
        /// becomes "a.b_01.log". A name without a dot just gets "_01" appended.
        /// </summary>
        public string GetBackupLogFileName(string logFileName)
        {
            var index = logFileName.LastIndexOf('.');
            string backupFilename;
            if (index != -1)
            {
                backupFilename = logFileName.Substring(0, index);
                backupFilename += "_01";
                backupFilename += logFileName.Substring(index, logFileName.Length - index);
            }
            else
            {
                backupFilename = logFileName + "_01";
            }

            return backupFilename;
        }
    }
}
