/*
 * Sends one HTTP request to the stored host URL with caller-supplied headers and folds the outcome
 * into an APIResult, or streams a file from that URL to disk. GetAPIResultAsync is the entry point
 * for requests: GET is handed to GetAPIUsingRestClientResultAsync (RestSharp), while other methods
 * go through HttpClient. On a 2xx response both paths set IsSuccess, StatusCode and JSONString. On
 * failure they turn the error body into an InternalException, using IsJson to decide whether the
 * body can be read as a JSON object. With third-party login access on, a 401 marks the stored auth
 * token expired, saves the config and triggers logout, and exceptions come back inside the result.
 */
namespace Evvevo.POS.Platform.SyncEngine.Client
{
    using Evvevo.POS.Core.Common;
    using Evvevo.POS.Core.Exceptions;
    using Evvevo.POS.Core.Helpers;
    using Evvevo.POS.Core.Properties;
    using Evvevo.POS.Core.Settings;

    using Newtonsoft.Json.Linq;

    using RestSharp;

    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.Net;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using System.Reflection;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;

    using Blowfish = global::Blowfish.BlowFish;

    /// <summary>
    /// Api client implementation
    /// </summary>
    public class APIClient
    {
        #region constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="APIClient" /> class.
        /// </summary>
        /// <param name="host">The host.</param>
        /// <param name="authentication">The authentication.</param>
        /// <param name="requestMode">The request mode.</param>
        /// <param name="headers">The headers.</param>
        /// <param name="content">The content.</param>
        public APIClient(string host, AuthenticationType authentication, HttpMethod requestMode, Dictionary<string, string> headers, string content = null)
        {
            // The constructor only stores its arguments and validates nothing, so a null Headers
            // makes the header loop in either request method throw, and the outer catch there
            // reports it as a failed result.
            Host = host;
            Authentication = authentication;
            RequestMode = requestMode;
            Headers = headers;
            Content = content;
        }

        #endregion constructor

        #region Private properties
        /// <summary>
        /// Gets or sets the content.
        /// </summary>
        /// <value>
        /// The content.
        /// </value>
        private string Content { get; set; }

        /// <summary>
        /// Gets or sets the host.
        /// </summary>
        /// <value>
        /// The host.
        /// </value>
        private string Host { get; set; }

        /// <summary>
        /// Gets or sets the authentication.
        /// </summary>
        /// <value>
        /// The authentication.
        /// </value>
        private AuthenticationType Authentication { get; set; }

        /// <summary>
        /// Gets or sets the request mode.
        /// </summary>
        /// <value>
        /// The request mode.
        /// </value>
        private HttpMethod RequestMode { get; set; }

        /// <summary>
        /// Gets or sets the headers.
        /// </summary>
        /// <value>
        /// The headers.
        /// </value>
        private Dictionary<string, string> Headers { get; set; }

        #endregion Private properties

        #region Public Methods
        /// <summary>
        /// Gets the API result asynchronous.
        /// </summary>
        /// <param name="token">The token.</param>
        /// <param name="timer">The timer.</param>
        /// <param name="PrintEncruptedLog">The print encrupted log.</param>
        /// <param name="parseDesc">The parse desc.</param>
        /// <param name="WriteResponseInLog">if set to <c>true</c> [write response in log].</param>
        /// <returns></returns>
        public async Task<APIResult> GetAPIResultAsync(CancellationToken token, double timer = 2, bool PrintEncruptedLog = false, bool parseDesc = false, bool WriteResponseInLog = true)
        {
            // A timer of exactly 2, the default, is replaced by the configured APIRequestTimeOut;
            // any other value is kept and read as minutes below, so passing 5 gives a five-minute
            // timeout.
            timer = timer == 2 ? ConfigFileResolver.ConfigInfo.APIRequestTimeOut : timer;
            // The Blowfish instance is used only to pass the URL and response text through
            // Encrypt_ECB_64 before they are logged, when PrintEncruptedLog is true.
            var blowfish = new Blowfish(AppSettings.WebReporter.BlowFishKey);
            APIResult apiResult = new APIResult();
            try
            {
                // GET requests return whatever the RestSharp-based method produces, with the
                // resolved timer passed on, so PrintEncruptedLog and parseDesc have no effect on
                // GET calls.
                if (RequestMode == HttpMethod.Get)
                {
                    apiResult = await GetAPIUsingRestClientResultAsync(token, timer,WriteResponseInLog);
                    return apiResult;
                }
                var url = Host;

                // Only the logged copy of the URL is transformed; the request itself is built from
                // the plain URL.
                var logurl = PrintEncruptedLog == true ? blowfish.Encrypt_ECB_64(url) : url;
                Log.Info("URL: " + logurl, MethodBase.GetCurrentMethod(),"");
                var request = new HttpRequestMessage(RequestMode, url);

                // Every header goes on the request, but Authorization and X-Auth-Token values stay
                // out of the debug log. HttpRequestHeaders.Add rejects content headers such as
                // Content-Type with an exception, which ends in the outer catch; the body's
                // content type is set on the StringContent instead.
                foreach (var item in Headers)
                {
                    request.Headers.Add(item.Key, item.Value);
                    if (item.Key != "Authorization" && item.Key != "X-Auth-Token")
                    {
                        Log.Debug(item.Key + " : " + item.Value, MethodBase.GetCurrentMethod(), "");
                    }
                }
                Log.Debug("API request method :::: " + RequestMode, null, "");
                // A body is attached only for POST and PUT with non-empty Content; for any other
                // method, Content is ignored. The body is always sent as UTF-8 application/json.
                if ((RequestMode == HttpMethod.Post || RequestMode == HttpMethod.Put) && !string.IsNullOrEmpty(Content))
                {
                    request.Content = new StringContent(Content, Encoding.UTF8, "application/json");
                    Log.Debug("Request body : " + Content, MethodBase.GetCurrentMethod(), "");
                }
                // Accept: application/json is added after the caller's headers, so it is sent even
                // when Headers has no Accept entry.
                request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                // A new HttpClient is built per call so the per-call timeout can be applied; timer
                // 0.5 gives 30 seconds. When the timeout passes, SendAsync throws and the outer
                // catch returns a failed result.
                var httpClient = new HttpClient() { Timeout = TimeSpan.FromMinutes(timer) };
                httpClient.DefaultRequestHeaders.TryAddWithoutValidation("User-Agent", AppSettings.WebReporter.UserAgent);
                // With the default completion option, SendAsync buffers the whole body, so the
                // measured time includes downloading it.
                var watch = System.Diagnostics.Stopwatch.StartNew();
                var response = await httpClient.SendAsync(request, token);
                watch.Stop();
                var json = string.Empty;
                Log.Debug(String.Format(CultureInfo.InvariantCulture, string.Format("Time Taken : {0}ms  Status Code  : {1} ", watch.ElapsedMilliseconds, (int)response.StatusCode)), MethodBase.GetCurrentMethod(),  "");

                // IsSuccessStatusCode covers 200–299; everything else, including redirects that
                // were not followed, goes to the error branch.
                if (response.IsSuccessStatusCode)
                {
                    apiResult.IsSuccess = true;
                    apiResult.StatusCode = response.StatusCode.ToString();
                    // The body is stored as raw text and not parsed here; callers parse JSONString
                    // themselves.
                    json = await response.Content.ReadAsStringAsync();

                    string responseLog = PrintEncruptedLog == true ? blowfish.Encrypt_ECB_64(json) : json;
                    if (WriteResponseInLog) { Log.Info("Response : " + responseLog, MethodBase.GetCurrentMethod(),"");}
                    apiResult.JSONString = json;
                }
                else
                {
                    // The raw error body is saved in ErrorResponseString before any parsing, so it
                    // is still available when the steps below throw.
                    var res = response.Content.ReadAsStringAsync().Result;
                    apiResult.ErrorResponseString = res;
                    try
                    {
                        string responseLog = PrintEncruptedLog == true ? blowfish.Encrypt_ECB_64(res) : res;
                        if (WriteResponseInLog) { Log.Info("Response : " + responseLog, MethodBase.GetCurrentMethod(),"");}
                        // With third-party login access, a 401 is treated as an ended session: the
                        // expired flag is written to the configuration file before
                        // CheckAndLogoutAsync runs, and the body is not inspected. Without that
                        // access, a 401 is parsed like any other error.
                        if (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess && response.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            apiResult.ErrorCode = response.StatusCode.ToString();
                            ConfigFileResolver.ConfigInfo.IsAuthTokenExpired = true;
                            ConfigFileResolver.WriteConfigurationFile();
                            await AppSettings.WebReporter.CurrentIntegrationBase.CheckAndLogoutAsync();
                            var _ex = ExceptionHelper.CustomException(Resources.Login_Credential_Message);
                            apiResult.InternalException =
                            ExceptionHandler.Exception(_ex, _ex.Message, "", "", "", InternalExceptionType.Common, ErrorCode.Unauthorized, ExceptionType.ERROR, false, false, false, false, false);
                        }
                        else
                        {
                            // Error bodies are read in three shapes, in order: an "error" string
                            // gives that text; an "error" object gives its message plus optional
                            // code and desc; any other JSON object gives the whole body as the
                            // message. If "error" is an object without "message",
                            // InternalException stays unset and only ErrorResponseString holds the
                            // body.
                            if (this.IsJson(res))
                            {
                                JObject obj = JObject.Parse(res);
                                if (obj["error"] != null && obj["error"] is JValue)
                                {
                                    // For a body like {"error":"Item not found"}, the message
                                    // becomes "Item not found" with the APIError code.
                                    var ex = ExceptionHelper.CustomException(((JValue)obj["error"]).ToString(CultureInfo.InvariantCulture));
                                    apiResult.InternalException = ExceptionHandler.Exception(ex, ex.Message, "", "", "", InternalExceptionType.Common, ErrorCode.APIError, ExceptionType.ERROR, false, false, false, false, false);
                                }
                                else if (obj["error"] != null && obj["error"] is JObject)
                                {
                                    JObject message = (JObject)obj["error"];
                                    if (message != null && message["message"] != null)
                                    {
                                        var mes = message["message"]?.ToString();
                                        if (message["code"] != null)
                                        {
                                            apiResult.ErrorCode = message["code"].ToString();
                                        }
                                        // Example with parseDesc true:
                                        // {"error":{"message":"Invalid
                                        // item","code":"E12","desc":"price missing"}} gives the
                                        // message "Invalid item - price missing" and ErrorCode
                                        // "E12"; with parseDesc false the message is just "Invalid
                                        // item".
                                        if (parseDesc && message["desc"] != null) { mes = mes + " - " + message["desc"]; }
                                        var ex = ExceptionHelper.CustomException(mes);
                                        apiResult.InternalException = ExceptionHandler.Exception(ex, ex.Message, "", "", "", InternalExceptionType.Common, ErrorCode.APIError, ExceptionType.ERROR, false, false, false, false, false);
                                        // Description is filled from desc whether or not parseDesc
                                        // appended it to the message.
                                        if (message["desc"] != null)
                                        {
                                            apiResult.Description = message["desc"].ToString();
                                        }
                                    }
                                }
                                else
                                {
                                    var ex = ExceptionHelper.CustomException(res);
                                    apiResult.InternalException = ExceptionHandler.Exception(ex, ex.Message, "", "", "", InternalExceptionType.Common, ErrorCode.APIError, ExceptionType.ERROR, false, false, false, false, false);
                                }
                            }
                            else
                            {
                                // Bodies that are not a JSON object, such as HTML, plain text, an
                                // empty body or a JSON array, get a generic message; the raw text
                                // is logged only when WriteResponseInLog is true.
                                var ex = ExceptionHelper.CustomException("Error occurred while fetching data. Please refer logs for more information");
                                if (WriteResponseInLog) { Log.Info("Actual response :::: " + res,null,""); }
                                Log.Error(ex, null);
                                apiResult.InternalException = ExceptionHandler.Exception(ex, ex.Message, "", "", "", InternalExceptionType.Common, ErrorCode.APIError, ExceptionType.ERROR, false, false, false, false, false);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // This catch covers failures in writing the config, in logout or in
                        // reading JSON tokens. The new exception replaces any InternalException
                        // set earlier, and IsSuccess was never set, so it stays false.
                        apiResult.IsSuccess = false;
                        var internalException = ExceptionHandler.Exception(ex, ex.Message);
                        apiResult.InternalException = internalException;
                        Log.Error(internalException, MethodBase.GetCurrentMethod());
                    }
                    // This final log runs for every non-success response, including the case where
                    // InternalException was left unset.
                    Log.Error(apiResult.InternalException,MethodBase.GetCurrentMethod());
                    return apiResult;
                }
                return apiResult;
            }
            catch (Exception ex)
            {
                // Connection failures, timeouts, cancellation through the token and header
                // rejections all end here; the method returns the failure in the result and never
                // rethrows.
                apiResult.IsSuccess = false;
                var internalException = ExceptionHandler.Exception(ex, ex.Message);
                apiResult.InternalException = internalException;
                Log.Error(apiResult.InternalException,MethodBase.GetCurrentMethod());
                return apiResult;
            }
        }

        /// <summary>
        /// Gets the API using rest client result asynchronous.
        /// </summary>
        /// <param name="token">The token.</param>
        /// <param name="timer">The timer.</param>
        /// <param name="WriteResonseInLog">if set to <c>true</c> [write reponse in log].</param>
        /// <returns></returns>
        public async Task<APIResult> GetAPIUsingRestClientResultAsync(CancellationToken token, double timer = 2, bool WriteResonseInLog = true)
        {
            // Gets the API using RestClient result asynchronous
            APIResult apiResult = new APIResult();
            // Besides serving GET calls from GetAPIResultAsync, this method can be called
            // directly. Then timer is used as given with no swap to the configured value, so the
            // default 2 means two minutes.
            try
            {
                var url = Host;
                // There is no log-masking option here, so the URL and success body are logged as
                // plain text.
                Log.Info("URL: " + url, MethodBase.GetCurrentMethod(), "");
                var client = new RestClient(url);
                client.UserAgent = AppSettings.WebReporter.UserAgent;
                var request = new RestRequest(Method.GET);
                // RestSharp takes the timeout in milliseconds: timer 2 gives 120000.
                request.Timeout = (int)TimeSpan.FromMinutes(timer).TotalMilliseconds;
                // cache-control: no-cache is added before the caller's headers on every request.
                request.AddHeader("cache-control", "no-cache");
                foreach (var item in Headers)
                {
                    request.AddHeader(item.Key, item.Value);
                    // Besides Authorization and X-Auth-Token, the customerId header is also kept
                    // out of the debug log on this path.
                    if (item.Key != "Authorization" && item.Key != "X-Auth-Token" && item.Key != "customerId")
                    {
                        Log.Debug(item.Key + " : " + item.Value, MethodBase.GetCurrentMethod(), "");
                    }
                }

                var watch = System.Diagnostics.Stopwatch.StartNew();
                // RestSharp's ExecuteAsync records transport failures on the response
                // (ErrorMessage, status code 0) instead of throwing, which the branch below relies
                // on.
                var response = await client.ExecuteAsync(request, token);
                watch.Stop();

                var json = string.Empty;
                Log.Debug(String.Format(CultureInfo.InvariantCulture, string.Format("Time Taken : {0}ms  Status Code  : {1} ", watch.ElapsedMilliseconds, (int)response.StatusCode)), MethodBase.GetCurrentMethod(),"");
                // IsSuccessful requires both a completed response and a 2xx status.
                if (response.IsSuccessful)
                {
                    apiResult.IsSuccess = true;
                    apiResult.StatusCode = response.StatusCode.ToString();
                    json = response.Content;
                    if (WriteResonseInLog) { Log.Info("Response : " + json, MethodBase.GetCurrentMethod(),"");}
                    apiResult.JSONString = json;
                }
                else
                {
                    var res = response.Content;
                    try
                    {
                        // The 401 handling matches the HttpClient path, but the returned message
                        // comes from a different resource string.
                        if (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess && response.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            apiResult.ErrorCode = response.StatusCode.ToString();
                            ConfigFileResolver.ConfigInfo.IsAuthTokenExpired = true;
                            ConfigFileResolver.WriteConfigurationFile();
                            await AppSettings.WebReporter.CurrentIntegrationBase.CheckAndLogoutAsync();
                            var _ex = ExceptionHelper.CustomException(Resources.POSAccess_RestrictionMsg);
                            apiResult.InternalException =
                            ExceptionHandler.Exception(_ex, _ex.Message, "", "", "", InternalExceptionType.Common, ErrorCode.Unauthorized, ExceptionType.ERROR, false, false, false, false, false);
                        }
                        else
                        {
                            // An empty body with an ErrorMessage is what RestSharp returns when no
                            // usable response arrived, for example a timeout or a refused
                            // connection, so the transport message becomes the error.
                            if (string.IsNullOrEmpty(res)&&!string.IsNullOrEmpty(response.ErrorMessage)) 
                            {
                                Log.Info("ResponseUserTimeLine.ErrorMessage : " + response.ErrorMessage, MethodBase.GetCurrentMethod(),"");
                                var ex = ExceptionHelper.CustomException(response.ErrorMessage);
                                apiResult.InternalException = ExceptionHandler.Exception(ex, ex.Message, "", "", "", InternalExceptionType.Common, ErrorCode.APIError, ExceptionType.ERROR, false, false, false, false, false);
                            }
                            else
                            {
                                // Error bodies are logged here regardless of WriteResonseInLog.
                                Log.Info("Response : " + res, MethodBase.GetCurrentMethod(),"");
                                if (this.IsJson(res))
                                {                            
                                    JObject obj = JObject.Parse(res);
                                    // The "error" token is cast straight to JObject. An "error"
                                    // given as a plain string makes this cast throw
                                    // InvalidCastException, which the inner catch turns into the
                                    // result's exception.
                                    JObject message = (JObject)obj["error"];
                                    // If "error" is missing or has no message, the whole body
                                    // becomes the message, so InternalException is always set in
                                    // this JSON branch.
                                    if (message != null && message["message"] != null)
                                    {
                                        if (message["code"] != null)
                                        {
                                            apiResult.ErrorCode = message["code"].ToString();
                                        }
                                        // desc is never appended to the message on this path; it
                                        // is only copied into Description.
                                        var ex = ExceptionHelper.CustomException(message["message"].ToString());
                                        apiResult.InternalException = ExceptionHandler.Exception(ex, ex.Message, "", "", "", InternalExceptionType.Common, ErrorCode.APIError, ExceptionType.ERROR, false, false, false, false, false);
                                        if (message["desc"] != null)
                                        {
                                            apiResult.Description = message["desc"].ToString();
                                        }
                                    }
                                    else
                                    {
                                        var ex = ExceptionHelper.CustomException(res);
                                        apiResult.InternalException = ExceptionHandler.Exception(ex, ex.Message, "", "", "", InternalExceptionType.Common, ErrorCode.APIError, ExceptionType.ERROR, false, false, false, false, false);
                                    }
                                }
                                else
                                {
                                    // Bodies that are not a JSON object get the generic message,
                                    // and the raw text is always logged.
                                    var ex = ExceptionHelper.CustomException("Error occurred while fetching data. Please refer logs for more information");
                                    Log.Info("Actual response :::: " + res ,null, "");
                                    Log.Error(ex, null);
                                    apiResult.InternalException = ExceptionHandler.Exception(ex, ex.Message, "", "", "", InternalExceptionType.Common, ErrorCode.APIError, ExceptionType.ERROR, false, false, false, false, false);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Failures in writing the config, in logout or in the JObject cast land
                        // here and replace any exception set earlier.
                        apiResult.IsSuccess = false;
                        var internalException = ExceptionHandler.Exception(ex, ex.Message);
                        apiResult.InternalException = internalException;
                        Log.Error(internalException, MethodBase.GetCurrentMethod());
                    }
                    Log.Error(apiResult.InternalException, MethodBase.GetCurrentMethod());
                    return apiResult;
                }

                return apiResult;
            }
            catch (Exception ex)
            {
                // Anything thrown before or during ExecuteAsync, such as an invalid URL or a null
                // Headers, is returned as a failed result.
                apiResult.IsSuccess = false;
                var internalException = ExceptionHandler.Exception(ex, ex.Message);
                apiResult.InternalException = internalException;
                Log.Error(apiResult.InternalException, MethodBase.GetCurrentMethod());
                return apiResult;
            }
        }

        /// <summary>
        /// Downloads for large file.
        /// </summary>
        /// <param name="version">The version.</param>
        /// <param name="token">The token.</param>
        /// <returns></returns>
        public async Task<APIResult> DownloadForLargeFile(string version, CancellationToken token) {

            // This method streams the response into AppDataPath/Updates/<version>/ under a fixed
            // file name. On success, JSONString holds that file path, not JSON.
            APIResult apiResult = new APIResult();
            try
            {
                // A plain HttpClient is used: the Headers dictionary, User-Agent and configured
                // timeout are not applied to downloads.
                using (var client = new HttpClient())
                {
                    var url = Host;
                    // ResponseHeadersRead instructs SendAsync to return once headers are read
                    // rather than buffer the whole response. This gives a big perf boost.
                    using (var response = await client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead, token))
                    using (Stream streamToReadFrom = await response.EnsureSuccessStatusCode().Content.ReadAsStreamAsync())
                    {
                        // Reaching this line means the status was 2xx, because
                        // EnsureSuccessStatusCode throws otherwise and the catch returns before
                        // any folder or file is touched.
                        string executionPath = ConfigCreater.AppDataPath;
                        string patchPath = Path.Combine(executionPath, "Updates", version);
                        Log.Debug("Patch download path " + patchPath, null, "");
                        // CreateDirectory builds any missing parent folders and does nothing when
                        // the folder already exists.
                        System.IO.Directory.CreateDirectory(patchPath);
                        string fileToWriteTo = Path.Combine(patchPath, "gobill_update.exe");
                        // Any earlier copy is removed first, so if the copy then fails part way,
                        // the catch reports failure and only the partly written new file remains.
                        if (File.Exists(fileToWriteTo))
                        {
                            File.Delete(fileToWriteTo);
                        }

                        using (Stream streamToWriteTo = File.Open(fileToWriteTo, FileMode.Create))
                        {
                            // The body is copied straight from the network stream to disk without
                            // holding the whole file in memory.
                            await streamToReadFrom.CopyToAsync(streamToWriteTo);
                        }

                        if (File.Exists(fileToWriteTo))
                        {
                            apiResult.IsSuccess = true;
                            // Callers read the saved file's full path from JSONString.
                            apiResult.JSONString = fileToWriteTo;
                        }
                        else
                        {
                            apiResult.IsSuccess = false;
                        }
                    }
                }
                return apiResult;
            }
            catch (Exception ex)
            {
                // Non-2xx statuses, network errors, cancellation and file-system errors (for
                // example, the file being locked by a running process) all come back here as a
                // failed result.
                apiResult.IsSuccess = false;
                var internalException = ExceptionHandler.Exception(ex, ex.Message);
                apiResult.InternalException = internalException;
                Log.Error(apiResult.InternalException, MethodBase.GetCurrentMethod());
                return apiResult;
            }
        }
        /// <summary>
        /// Downloads LARGE SETUP file.
        /// </summary>
        /// <param name="folderName">Name of the folder.</param>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="token">The token.</param>
        /// <returns></returns>
        public async Task<APIResult> DownloadLargeSetup(string folderName, string fileName,  CancellationToken token)
        {

            // This method works like DownloadForLargeFile, except the caller picks the folder
            // under AppDataPath and the file name; folderName "Setup" with fileName "app.msi"
            // writes AppDataPath/Setup/app.msi.
            APIResult apiResult = new APIResult();
            try
            {
                using (var client = new HttpClient())
                {
                    var url = Host;
                    // ResponseHeadersRead instructs SendAsync to return once headers are read
                    // rather than buffer the whole response. This gives a big perf boost.
                    using (var response = await client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead, token))
                    using (Stream streamToReadFrom = await response.EnsureSuccessStatusCode().Content.ReadAsStreamAsync())
                    {
                        string executionPath = ConfigCreater.AppDataPath;
                        string patchPath = Path.Combine(executionPath, folderName);
                        Log.Debug("Setup download path " + patchPath, null, "");
                        System.IO.Directory.CreateDirectory(patchPath);
                        // If fileName is an absolute path, Path.Combine returns it unchanged and
                        // the file is written there instead of under patchPath.
                        string fileToWriteTo = Path.Combine(patchPath, fileName);
                        if (File.Exists(fileToWriteTo))
                        {
                            File.Delete(fileToWriteTo);
                        }

                        using (Stream streamToWriteTo = File.Open(fileToWriteTo, FileMode.Create))
                        {
                            await streamToReadFrom.CopyToAsync(streamToWriteTo);
                        }

                        if (File.Exists(fileToWriteTo))
                        {
                            apiResult.IsSuccess = true;
                            // As with the update download, JSONString carries the written file
                            // path.
                            apiResult.JSONString = fileToWriteTo;
                        }
                        else
                        {
                            apiResult.IsSuccess = false;
                        }
                    }
                }
                return apiResult;
            }
            catch (Exception ex)
            {
                // Non-2xx statuses, network errors, cancellation and file-system errors all come
                // back here as a failed result.
                apiResult.IsSuccess = false;
                var internalException = ExceptionHandler.Exception(ex, ex.Message);
                apiResult.InternalException = internalException;
                Log.Error(apiResult.InternalException, MethodBase.GetCurrentMethod());
                return apiResult;
            }
        }
        #endregion Public Methods

        #region Internal methods

        /// <summary>
        /// Determines whether is json.
        /// </summary>
        /// <param name="res">The res.</param>
        /// <returns>
        ///   <c>true</c> if is json; otherwise, <c>false</c>.
        /// </returns>
        private bool IsJson(string res)
        {
            // Text counts as JSON only if it parses as a JSON object; arrays, bare values, empty
            // text and null all return false. Each false result also writes a parse error to the
            // log, and callers parse the same text again afterwards.
            try
            {
                JObject obj = JObject.Parse(res);
            }
            catch(Exception ex) 
            {
                var internalException = ExceptionHandler.Exception(ex, ex.Message);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                return false;
            }

            return true;
        }

        #endregion Internal methods
    }
}
