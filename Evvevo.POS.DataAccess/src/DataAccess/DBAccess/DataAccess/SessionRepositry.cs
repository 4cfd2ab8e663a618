/*
 * Keeps POS register sessions in step between the web reporter API and the local SQLite store
 * reached through SyncEngine.SQLiteConnection. Opening a session sends a POST to the "sessions"
 * endpoint and closing one sends a PUT, each with headers from AuthHeaders. After a successful
 * call, GetSessionAsync reads the server copy back and SaveSessionAsync writes it locally. A close
 * is sent only after PostCashOutTransactions has posted the pending cash transactions and marked
 * them "active" locally. Local queries return sessions, cash transactions and denominations, and
 * server error codes are shared through AppSettings.WebReporter.SalePostErrorCode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using Newtonsoft.Json;
using Evvevo.POS.Platform.SyncEngine.Client;
using System.Threading;
using Newtonsoft.Json.Linq;
using Evvevo.POS.Core.Helpers;
using System.Windows;
using System.Globalization;
using Evvevo.POS.Core.Exceptions;
using System.ComponentModel;
using SQLiteNetExtensions.Extensions;
using Evvevo.POS.Core;
using Evvevo.POS.Core.Properties;

namespace Evvevo.POS.DataAccess.DBAccess.DataAccess
{
    /// <summary>
    /// Holds no fields. Each method works on the SyncEngine passed in and on
    /// AppSettings.WebReporter, so calls share only that connection and those settings. Methods
    /// marked async that contain no await run their whole body synchronously and hand back a task
    /// that is already completed.
    /// </summary>
    public class SessionRepositry
    {
        /// <summary>
        /// Opens a session with a POST, copies the server id into session.Id, then reads the server
        /// copy back and saves it. Besides a bool result, it can also return null. That happens
        /// when the server fails with an error code other than "4417": the code is stored in
        /// SalePostErrorCode first. Callers must therefore check for a null result before reading
        /// it.
        /// </summary>
        public virtual async Task<OperationResult<bool>> CreateSessionAsync(string installationType, Session session, SyncEngine syncEngine, CancellationToken token)
        {
            var operationResult = new OperationResult<bool>();
            try
            {
                var results = (AppSettings.WebReporter.CurrentBaseProduct.IsConsideredRegisterKeyForSessionCreation) ? GetSessionCreateContantsWithRegisterKey(session, syncEngine) : GetSessionCreateContants(session, syncEngine);
                // The request body is this JSON text. Its set of fields depends on
                // ThirdPartyLoginAccess, as built in SerializeSessionInput.
                var output = SerializeSessionInput(session);
                // Builds the settlement query fragment. It is "&isSettlementRequired=true" when
                // the configured Settlement flag is on and "&isSettlementRequired=false"
                // otherwise.
                var settlement = String.Format(CultureInfo.InvariantCulture, "{0}{1}", "&isSettlementRequired=", (AppSettings.WebReporter.ConfigurationFactory.Settlement) ? "true" : "false");
                // Only "live" or "trial" select isDemo=false, and they are compared after
                // lower-casing, so "LIVE" also matches. Every other installation type, including
                // an empty one, opens a demo session.
                var sessionUrl = (StringHelper.ConvertLower(installationType).Equals("live",StringComparison.Ordinal) || StringHelper.ConvertLower(installationType).Equals("trial",StringComparison.Ordinal)) ? "sessions?isDemo=false&Product=SQ" : "sessions?isDemo=true&Product=SQ";
                // The settlement fragment is appended only when the base product requires
                // settlement, and its true or false value comes from a separate setting. Example:
                // with both settings on and a live install, the URL ends
                // "sessions?isDemo=false&Product=SQ&isSettlementRequired=true". When settlement is
                // not required, it ends "sessions?isDemo=false&Product=SQ".
                var host = (AppSettings.WebReporter.CurrentBaseProduct.IsSettlementRequired) ? string.Format(CultureInfo.InvariantCulture,"{0}{1}{2}", AppSettings.WebReporter.WebReporterAPILink, sessionUrl, settlement) : string.Format(CultureInfo.InvariantCulture,"{0}{1}",AppSettings.WebReporter.WebReporterAPILink, sessionUrl);

                // Headers are fetched before every request. When the lookup fails, nothing is sent
                // and Result stays false. If it returned no headers but no error either, the
                // result carries no exception at all.
                var authTokenResult = await AuthHeaders.GetAuthHeaders();
                if (authTokenResult.HasError || authTokenResult.Result == null)
                {
                    operationResult.InternalException = authTokenResult.InternalException;
                    return operationResult;
                }
                var headers = authTokenResult.Result;

                var client = new APIClient(host, AuthenticationType.Online, HttpMethod.Post, headers, output);


                APIResult json = await client.GetAPIResultAsync(token);
                if (json.IsSuccess)
                {
                    // The response is read as {"result": {"id": ...}}: the "result" token is
                    // turned back into text and parsed a second time. A response without "result"
                    // passes null to JObject.Parse, which throws, and the catch block below
                    // handles it.
                    JObject o = JObject.Parse(json.JSONString);

                    var result = o["result"]?.ToString();

                    JObject idObj = JObject.Parse(result);
                    var id = idObj["id"]?.ToString();

                    if (!string.IsNullOrEmpty(id))
                    {
                        // Int64.TryParse leaves 0 in convertId when the id is not a whole number,
                        // so such a response sets session.Id to 0. When there is no id at all,
                        // session.Id keeps the value the caller passed in, and the fetch below
                        // uses that value.
                        Int64 convertId;
                        Int64.TryParse(id, out convertId);
                        session.Id = convertId;
                    }
                    // The fetch uses the id just taken from the response. The saved row therefore
                    // carries the server's id and fields, not the fields of the caller's object.
                    var resultSession = await GetSessionAsync(session.Id, syncEngine,token);

                    // A fetch error is recorded, and the save still runs with whatever Result
                    // holds. Saving a null session stores nothing, so Result is true only when a
                    // session came back and was saved.
                    if (resultSession.HasError && resultSession.InternalException != null)
                    {
                        operationResult.InternalException = resultSession.InternalException;
                    }
                    var saveResult = await SaveSessionAsync(resultSession.Result, syncEngine, token);
                    operationResult.Result = resultSession.Result != null && saveResult.Result;
                }
                else
                {
                    Log.Error(json.InternalException, MethodBase.GetCurrentMethod());
                    operationResult.InternalException = json.InternalException;
                    // Error code "4417" becomes a MAJOR_UPDATE business exception whose message is
                    // the server's Description. It replaces the raw request error assigned just
                    // above.
                    if (json.ErrorCode == "4417")
                    {
                        Exception exception = ExceptionHelper.CustomException(json.Description);
                        operationResult.InternalException = ExceptionHandler.Exception(exception, exception.Message, "", "", "", InternalExceptionType.BusinessLogic, ErrorCode.MAJOR_UPDATE, ExceptionType.ERROR);
                    }
                    else if (json.ErrorCode == null)
                    {
                        Exception exception = ExceptionHelper.CustomException(Resources.UnableToConnectServerWarning);
                        InternalException exc = ExceptionHandler.Exception(exception, exception.Message, "", "", "", InternalExceptionType.BusinessLogic, ErrorCode.MAJOR_UPDATE, ExceptionType.ERROR);
                        operationResult.InternalException = exc;
                    }
                    else if (json.ErrorCode != null)
                    {
                        // Any other non-null error code makes the method return null. The code
                        // itself is left in the shared SalePostErrorCode setting for the caller to
                        // read.
                        operationResult = null;
                        AppSettings.WebReporter.SalePostErrorCode = json.ErrorCode;
                    }
                    else
                    {
                        operationResult.InternalException = json.InternalException;
                    }

                }
                return operationResult;
            }
            catch (Exception ex)
            {
                // Any exception, including a failure to parse the response, is wrapped as a Data
                // exception with DB_SessionRepoError. It is then logged and returned with Result
                // false.
                InternalException internalException = ExceptionHandler.Exception(ex, String.Empty, "", "", "", InternalExceptionType.Data, ErrorCode.DB_SessionRepoError, ExceptionType.ERROR, true);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }

        }

        /// <summary>
        /// Builds a session-create payload with a plain "yyyy-MM-dd HH:mm:ss" start time and the
        /// register key of the first locally stored Register, or no key when no Register row exists.
        /// </summary>
        public Dictionary<string, object> GetSessionCreateContants(object session, object syncEngine)
        {
            // Both arguments are typed object and cast with as. A value that is not a Session or a
            // SyncEngine becomes null, and the first member access on it throws.
            var UserSession = session as Session;
            // The start time is written with the invariant culture, so the text is the same
            // whatever the machine's regional settings are.
            var currentDateStr = DateHelper.ToDate(UserSession.StartTime);
            var TrnDatetime = currentDateStr.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);

            var sqliteEngine = syncEngine as SyncEngine;
            var register = sqliteEngine.SQLiteConnection.GetAllWithChildren<Register>(null).FirstOrDefault();
            
            return new Dictionary<string, object>
            {
                {
                    "session",
                    new
                    {
                        userName = UserSession.UserName,
                        registerName = UserSession.RegisterName,
                        openingCash = UserSession.OpeningCash,
                        startTime = TrnDatetime,
                        registerKey = register?.RegisterKey

                    }
                }
            };

        }

        /// <summary>
        /// Builds the same "session" payload as GetSessionCreateContants; only the start time
        /// differs. Here it is written as "yyyy-MM-ddTHH:mm:sszzz", which adds a "T" separator and
        /// a UTC offset such as "+05:30". The register key again comes from the first locally
        /// stored Register, or is null when that table is empty. Arguments that are not a Session
        /// and a SyncEngine make the casts null, and the first member access throws.
        /// </summary>
        public Dictionary<string, object> GetSessionCreateContantsWithRegisterKey(object session, object syncEngine)
        {
            var UserSession = session as Session;
            var currentDateStr = DateHelper.ToDate(UserSession.StartTime);
            var TrnDatetime = currentDateStr.ToString("yyyy-MM-ddTHH:mm:sszzz", CultureInfo.InvariantCulture);

            var sqliteEngine = syncEngine as SyncEngine;
            var register = sqliteEngine.SQLiteConnection.GetAllWithChildren<Register>(null).FirstOrDefault();


            return new Dictionary<string, object>
            {
                {
                    "session",
                    new
                    {
                        userName = UserSession.UserName,
                        registerName = UserSession.RegisterName,
                        openingCash = UserSession.OpeningCash,
                        startTime = TrnDatetime,
                        registerKey = register?.RegisterKey

                    }
                }
            };


        }

        /// <summary>
        /// Writes the create body with JObject rather than anonymous types. Without third-party
        /// login it sends userName, registerName, startTime, isAutoMode and openingCash. With
        /// third-party login it also sends registerId from settings, the DeviceId setting under the
        /// name registerKey, and remarks. StartTime is sent exactly as the session holds it,
        /// without the re-formatting the GetSessionCreate builders apply.
        /// </summary>
        private string SerializeSessionInput(Session session)
        {
            JObject session_ = null;
            if (!AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
            {
                session_ = new JObject(
               new JProperty("session",
               new JObject(
                 new JProperty("userName", session.UserName),
                 new JProperty("registerName", session.RegisterName),
                 new JProperty("startTime", session.StartTime),
                 new JProperty("isAutoMode", session.IsAutoMode),
                 new JProperty("openingCash", session.OpeningCash)
                   ))
               );
            }
            else
            {
                session_ = new JObject(
              new JProperty("session",
              new JObject(
                new JProperty("userName", session.UserName),
                new JProperty("registerName", session.RegisterName),
                new JProperty("registerId", AppSettings.WebReporter.RegisterId),
                new JProperty("registerKey", AppSettings.WebReporter.DeviceId),
                new JProperty("startTime", session.StartTime),
                new JProperty("isAutoMode", session.IsAutoMode),
                new JProperty("openingCash", session.OpeningCash),
                new JProperty("remarks", session.Remarks)
                  ))
              );

            }
            // JObject.ToString() gives indented JSON text, and that text is sent as the request
            // body.
            return session_.ToString();
        }



        /// <summary>
        /// Opens a session in auto mode. It follows CreateSessionAsync's order of POST, id copy,
        /// read-back and local save. It returns the server's Session rather than a flag, and adds
        /// no settlement fragment to the URL. It never returns null: every failure stays inside the
        /// result.
        /// </summary>
        public virtual async Task<OperationResult<Session>> CreateSessionAutoAsync(string installationType, Session session, SyncEngine syncEngine, CancellationToken token)
        {
            var operationResult = new OperationResult<Session>();
            try
            {
                var results = new Dictionary<string, object>();

                // With third-party login, the payload carries the session's own RegisterId rather
                // than the RegisterId setting that SerializeSessionInput uses. It also leaves out
                // registerKey and remarks.
                if (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
                    results = new Dictionary<string, object>
                        {
                            {
                                "session",
                                new
                                {
                                    userName = session.UserName,
                                    registerName = session.RegisterName,
                                    registerId = session.RegisterId,
                                    startTime = session.StartTime,
                                    isAutoMode = session.IsAutoMode,
                                    openingCash = session.OpeningCash
                                }
                            }
                        };
                else
                    results = new Dictionary<string, object>
                        {
                            {
                                "session",
                                new
                                {
                                    userName = session.UserName,
                                    registerName = session.RegisterName,
                                    startTime = session.StartTime,
                                    isAutoMode = session.IsAutoMode,
                                    openingCash = session.OpeningCash
                                }
                            }
                        };

                // Json.NET turns the dictionary into {"session": {...}}, using the anonymous
                // object's property names as keys.
                var output = JsonConvert.SerializeObject(results);
                string host;

                // Same rule as in CreateSessionAsync: "live" or "trial" in any casing selects
                // isDemo=false, and anything else selects isDemo=true.
                if (StringHelper.ConvertLower(installationType).Equals("live",StringComparison.Ordinal) ||
                    StringHelper.ConvertLower(installationType).Equals("trial",StringComparison.Ordinal))
                {
                    host = AppSettings.WebReporter.WebReporterAPILink + "sessions?isDemo=false&Product=SQ";
                }
                else
                {
                    host = AppSettings.WebReporter.WebReporterAPILink + "sessions?isDemo=true&Product=SQ";
                }

                // When the header lookup fails, the method returns at once with a null session and
                // the lookup's error, and the POST is never sent.
                var authTokenResult = await AuthHeaders.GetAuthHeaders();
                if (authTokenResult.HasError || authTokenResult.Result == null)
                {
                    operationResult.InternalException = authTokenResult.InternalException;
                    return operationResult;
                }
                var headers = authTokenResult.Result;

                var client = new APIClient(host, AuthenticationType.Online, HttpMethod.Post, headers, output);

                APIResult json = await client.GetAPIResultAsync(token);

                if (json.IsSuccess)
                {
                    // The response shape is the same as in CreateSessionAsync: result.id,
                    // re-parsed from text. A non-numeric id gives 0, and a missing result ends in
                    // the catch block.
                    JObject o = JObject.Parse(json.JSONString);

                    var result = o["result"]?.ToString();

                    JObject idObj = JObject.Parse(result);
                    var id = idObj["id"]?.ToString();

                    if (!string.IsNullOrEmpty(id))
                    {
                        Int64 convertId;
                        Int64.TryParse(id, out convertId);
                        session.Id = convertId;
                    }

                    // If the fetch fails, Result is null and the fetch error is returned.
                    var resultSession = await GetSessionAsync(session.Id, syncEngine, token);

                    if (resultSession.HasError && resultSession.InternalException !=null)
                    {
                        operationResult.InternalException = resultSession.InternalException;
                    }
                    var saveResult = await SaveSessionAsync(resultSession.Result, syncEngine, token);
                    // The server copy of the session is returned only once it is saved locally. A
                    // failed save returns no session and the save's error.
                    operationResult.Result = saveResult.Result ? resultSession.Result : null;
                    // When both a fetch error and a save error exist, the fetch error is kept. The
                    // save error is reported only when the fetch had none.
                    operationResult.InternalException = operationResult.InternalException ?? saveResult.InternalException;
                }
                else
                {
                    Log.Error(json.InternalException, MethodBase.GetCurrentMethod());
                    operationResult.InternalException = json.InternalException;
                    // Unlike CreateSessionAsync, a non-null code other than "4417" neither yields
                    // null nor touches SalePostErrorCode; the request's own error is kept.
                    if (json.ErrorCode == "4417")
                    {
                        Exception exception = ExceptionHelper.CustomException(json.Description);
                        operationResult.InternalException = ExceptionHandler.Exception(exception, exception.Message, "", "", "", InternalExceptionType.BusinessLogic, ErrorCode.MAJOR_UPDATE, ExceptionType.ERROR);
                    }
                    else if (json.ErrorCode == null)
                    {
                        Exception exception = ExceptionHelper.CustomException(Resources.UnableToConnectServerWarning);
                        InternalException exc = ExceptionHandler.Exception(exception, exception.Message, "", "", "", InternalExceptionType.BusinessLogic, ErrorCode.MAJOR_UPDATE, ExceptionType.ERROR);
                        operationResult.InternalException = exc;
                    }
                    else
                    {
                        operationResult.InternalException = json.InternalException;
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions become a Data-type DB_SessionRepoError and are logged. The method
                // then falls through and returns the result with a null session.
                InternalException internalException = ExceptionHandler.Exception(ex, String.Empty, "", "", "", InternalExceptionType.Data, ErrorCode.DB_SessionRepoError, ExceptionType.ERROR, true);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
            }
            return operationResult;
        }

        /// <summary>
        /// Closes a session. Pending cash transactions must post successfully first, and only then
        /// is the close sent as a PUT. On success, the server session is saved locally with the
        /// counted hand cash, or the local session marked closed when it cannot be read back.
        /// </summary>
        public virtual async Task<OperationResult<bool>> CloseSessionAsync(Session session, double handCash, List<SessionDenomination> sessionDenominations, SyncEngine syncEngine, CancellationToken token)
        {
            var operationResult = new OperationResult<bool>();
            try
            {
                var denominations = new List<object>();

                // The payload builders take List<object>, so each denomination is copied into one.
                // A null list throws here and is reported by the catch block.
                foreach (SessionDenomination sessionDenomination in sessionDenominations)
                {
                    denominations.Add(sessionDenomination);
                }

                // A non-auto close posts only this session's pending cash transactions. If that
                // post does not succeed, no PUT is sent.
                var isCashTrans = await PostCashOutTransactions(session.Id, syncEngine, token, isAutoSession: false);
                if(isCashTrans){
                    // The product setting chooses the payload. One option carries the start time,
                    // invoice sequence, denomination lists and payment summaries; the other is the
                    // plain payload from GetSessionCloseContants.
                    var results = (AppSettings.WebReporter.CurrentBaseProduct.IsConsideredPaymentSummaryForSessionClose) ? GetSessionCloseContantsWithPaymentSummaries(session, handCash, denominations) : GetSessionCloseContants(session, handCash, denominations);
                    var output = JsonConvert.SerializeObject(results);

                    // With third-party login the URL is the bare "sessions". Otherwise it carries
                    // isDemo=false, whatever the installation type.
                    var sessionUrl = AppSettings.WebReporter.AppType.ThirdPartyLoginAccess ? "sessions" : "sessions?isDemo=false&Product=SQ";
                    var host = string.Format(CultureInfo.InvariantCulture,"{0}{1}", AppSettings.WebReporter.WebReporterAPILink, sessionUrl);

                    var authTokenResult = await AuthHeaders.GetAuthHeaders();
                    if (authTokenResult.HasError || authTokenResult.Result == null)
                    {
                        operationResult.InternalException = authTokenResult.InternalException;
                        return operationResult;
                    }
                    var headers = authTokenResult.Result;
                    var client = new APIClient(host, AuthenticationType.Online, HttpMethod.Put, headers, output);

                    APIResult json = await client.GetAPIResultAsync(token);

                    if (json.IsSuccess)
                    {
                        // On success, the response's result.sessionStatus is stored in
                        // SalePostErrorCode. The dynamic access throws if the response has no
                        // result object, and the catch block handles that exception.
                        dynamic data = JsonConvert.DeserializeObject(json.JSONString);
                        AppSettings.WebReporter.SalePostErrorCode = data.result.sessionStatus;

                        var resultSession = await GetSessionAsync(session.Id, syncEngine, token);
                        if (resultSession.Result == null)
                        {
                            // The session is closed on the server, so when it cannot be read back
                            // the local copy is saved as closed.
                            session.Status = "Closed";
                        }
                        // The counted hand cash is written onto whichever copy is saved, replacing
                        // the value the server returned.
                        var tempSession = resultSession.Result ?? session;
                        tempSession.CloseCashInHand = handCash;

                        var saveResult = await SaveSessionAsync(tempSession, syncEngine, token);

                        // Result is the outcome of the local save. A close that succeeded on the
                        // server but failed to save locally still reports false.
                        operationResult.Result = saveResult.Result;
                    }
                    else
                    {
                        if (json?.ErrorCode != null)
                        {
                            // Error codes containing "ZAK" are stored in SalePostErrorCode. The
                            // five codes listed next make the method return null. Any other such
                            // code still leads to a re-read and a local save of the server
                            // session. If that read returns nothing, Result stays false with no
                            // error.
                            if (json.ErrorCode.Contains("ZAK"))
                            {
                                AppSettings.WebReporter.SalePostErrorCode = json.ErrorCode;
                                if (json.ErrorCode == "ZAK-4010" || json.ErrorCode == "ZAK-6001" || json.ErrorCode == "ZAK-6002" || json.ErrorCode == "ZAK-4003" || json.ErrorCode == "ZAK-4006")
                                {
                                    operationResult = null;
                                }
                                else
                                {
                                    var resultSession = await GetSessionAsync(session.Id, syncEngine, token);
                                    // A read error is returned with Result false, and nothing is
                                    // saved.
                                    if (resultSession.HasError && resultSession.InternalException != null)
                                    {
                                        operationResult.InternalException = resultSession.InternalException;
                                        return operationResult;
                                    }
                                    if (resultSession != null && resultSession.Result != null)
                                    {
                                        var tempSession = resultSession.Result;
                                        tempSession.CloseCashInHand = handCash;
                                        var saveResult = await SaveSessionAsync(tempSession, syncEngine, token);
                                        operationResult.Result = saveResult.Result;
                                    }
                                }
                            }
                            else if (json.ErrorCode == "4417")
                            {
                                Exception exception = ExceptionHelper.CustomException(json.Description);
                                operationResult.InternalException = ExceptionHandler.Exception(exception, exception.Message, "", "", "", InternalExceptionType.BusinessLogic, ErrorCode.MAJOR_UPDATE, ExceptionType.ERROR);
                            }
                        }
                        else
                        {
                            Exception exception = ExceptionHelper.CustomException(Resources.UnableToConnectServerWarning);
                            operationResult.InternalException = ExceptionHandler.Exception(exception, exception.Message, "", "", "", InternalExceptionType.BusinessLogic, ErrorCode.MAJOR_UPDATE, ExceptionType.ERROR);
                        }
                    }
                }else if(AppSettings.WebReporter.SalePostErrorCode != null){
                    operationResult = null;
                }

                return operationResult;
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, String.Empty, "", "", "", InternalExceptionType.Data, ErrorCode.DB_SessionRepoError, ExceptionType.ERROR, true);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }

        /// <summary>
        /// Builds the close payload used when the product counts payment summaries. The end time is
        /// the current local time in "yyyy-MM-ddTHH:mm:sszzz" form, which includes the UTC offset.
        /// The list items are cast back to SessionDenomination, so an item of any other type
        /// throws. Null Denominations or PaymentSummaries on the session are sent as empty lists.
        /// </summary>
        public Dictionary<string, object> GetSessionCloseContantsWithPaymentSummaries(object session, double handCash, List<object> sessionDenominations)
        {
            var UserSession = session as Session;
            var TrnDatetime = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:sszzz",CultureInfo.InvariantCulture);
            var denominations = sessionDenominations.Cast<SessionDenomination>().ToList();

            var results = new Dictionary<string, object>();
                    results.Add("session",
                   new
                   {
                    id = UserSession.Id,
                    userName= UserSession.UserName,
                    registerName= UserSession.RegisterName,
                    invoiceSequence = UserSession.InvoiceSequence,
                    startTime = UserSession.StartTime, 
                    endTime = TrnDatetime,
                    closeCashInHand = handCash,
                    denominations = UserSession.Denominations ?? new List<Denomination>(),
                    sessionDenominations = denominations ?? new List<SessionDenomination>(),
                    paymentSummaries = UserSession.PaymentSummaries ?? new List<PaymentSummary>()

                   });
                    return results;
        }
        /// <summary>
        /// Builds the plain close payload, with the current local time as "yyyy-MM-dd HH:mm:ss".
        /// With third-party login it adds registerId and the DeviceId setting as registerKey, plus
        /// the session's remarks and isAutoMode.
        /// </summary>
        public Dictionary<string, object> GetSessionCloseContants(object session, double handCash, List<object> sessionDenominations)
        {
            var UserSession = session as Session;
            if( AppSettings.WebReporter.AppType.ThirdPartyLoginAccess){
            return new Dictionary<string, object> {
            {
                "session",
                new
                {
                    id = UserSession.Id,
                    userName = UserSession.UserName,
                    registerName = UserSession.RegisterName,
                    endTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss",CultureInfo.InvariantCulture),
                    closeCashInHand = handCash,
                    sessionDenominations = sessionDenominations,
                    registerId = AppSettings.WebReporter.RegisterId,
                    registerKey = AppSettings.WebReporter.DeviceId,
                    remarks = UserSession.Remarks,
                    isAutoMode = UserSession.IsAutoMode
                }
            }
            };
            }else{
            return new Dictionary<string, object>
            {
                {
                    "session",
                    new
                    {
                        id = UserSession.Id,
                        userName = UserSession.UserName,
                        registerName = UserSession.RegisterName,
                        endTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss",CultureInfo.InvariantCulture), 
                        closeCashInHand = handCash,
                        sessionDenominations = sessionDenominations
                    }
                }
            };
            }

        }

        /// <summary>
        /// Automatic-mode close. It posts every non-active cash transaction, re-assigning it to
        /// this session, and then closes the session. Result is never set, so success appears as a
        /// non-error result with a null session, and a failure carries an error.
        /// </summary>
        public virtual async Task<OperationResult<Session>> CloseSessionAutoAsync(Session session, double handCash, List<SessionDenomination> sessionDenominations, SyncEngine syncEngine, CancellationToken token)
        {
            var operationResult = new OperationResult<Session>();
            try
            {
                // When the cash post fails, no close is sent, and the method returns the
                // unable-to-connect error.
                var isCashTrans = await PostCashOutTransactions(session.Id, syncEngine, token, isAutoSession: true);
                if(isCashTrans){
                    var results = new Dictionary<string, object>();

                    // The payload shapes match GetSessionCloseContants, with one difference under
                    // third-party login: remarks is the fixed text "note for closing session"
                    // rather than the session's own remarks.
                    if (!AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
                        results = new Dictionary<string, object>
                        {
                            {
                                "session",
                                new
                                {
                                    id = session.Id,
                                    userName = session.UserName,
                                    registerName = session.RegisterName,
                                    endTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss",CultureInfo.InvariantCulture),
                                    closeCashInHand = handCash,
                                    sessionDenominations = sessionDenominations
                                }
                            }
                        };
                    else
                        results = new Dictionary<string, object>
                        {
                            {
                                "session",
                                new
                                {
                                    id = session.Id,
                                    userName = session.UserName,
                                    registerName = session.RegisterName,
                                    endTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss",CultureInfo.InvariantCulture),
                                    closeCashInHand = handCash,
                                    sessionDenominations = sessionDenominations,
                                    registerId = AppSettings.WebReporter.RegisterId,
                                    registerKey = AppSettings.WebReporter.DeviceId,
                                    remarks = "note for closing session",
                                    isAutoMode = session.IsAutoMode
                                }
                            }
                        };

                    var output = JsonConvert.SerializeObject(results);

                    // The URL always carries isDemo=false, including under third-party login,
                    // where CloseSessionAsync uses the bare "sessions".
                    var host = string.Format(CultureInfo.InvariantCulture, "{0}{1}", AppSettings.WebReporter.WebReporterAPILink,
                      "sessions?isDemo=false&Product=SQ");

                    var authTokenResult = await AuthHeaders.GetAuthHeaders();
                    if (authTokenResult.HasError || authTokenResult.Result == null)
                    {
                        operationResult.InternalException = authTokenResult.InternalException;
                        return operationResult;
                    }
                    var headers = authTokenResult.Result;
                    var client = new APIClient(host, AuthenticationType.Online, HttpMethod.Put, headers, output);

                    APIResult json = await client.GetAPIResultAsync(token);

                    if (json.IsSuccess)
                    {
                        // After a successful PUT, the server copy is read back, given the hand
                        // cash and saved, as in CloseSessionAsync. SalePostErrorCode is not
                        // updated on this path.
                        var resultSession = await GetSessionAsync(session.Id, syncEngine, token);
                        if (resultSession.Result == null)
                        {
                            // The session is closed on the server, so when it cannot be read back
                            // the local copy is saved as closed.
                            session.Status = "Closed";
                        }
                        var tempSession = resultSession.Result ?? session;
                        tempSession.CloseCashInHand = handCash;

                        var saveResult = await SaveSessionAsync(tempSession, syncEngine, token);
                    }
                    else
                    {
                        // Only "4417" keeps the server's Description. Every other failure,
                        // including a "ZAK" code, is reported as the unable-to-connect warning,
                        // and nothing is stored in SalePostErrorCode.
                        if (json.ErrorCode == "4417")
                        {
                            Exception exception = ExceptionHelper.CustomException(json.Description);
                            operationResult.InternalException = ExceptionHandler.Exception(exception, exception.Message, "", "", "", InternalExceptionType.BusinessLogic, ErrorCode.MAJOR_UPDATE, ExceptionType.ERROR);
                        }
                        else
                        {
                            Exception exception = ExceptionHelper.CustomException(Resources.UnableToConnectServerWarning);
                            operationResult.InternalException = ExceptionHandler.Exception(exception, exception.Message, "", "", "", InternalExceptionType.BusinessLogic, ErrorCode.MAJOR_UPDATE, ExceptionType.ERROR);
                        }
                    }
                }
                else
                {
                    Exception exception = ExceptionHelper.CustomException(Resources.UnableToConnectServerWarning);
                    operationResult.InternalException = ExceptionHandler.Exception(exception, exception.Message, "", "", "", InternalExceptionType.BusinessLogic, ErrorCode.MAJOR_UPDATE, ExceptionType.ERROR);
                }

                return operationResult;
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, String.Empty, "", "", "", InternalExceptionType.Data, ErrorCode.DB_SessionRepoError, ExceptionType.ERROR, true);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }

        /// <summary>
        /// Upserts one cash transaction inside a SQLite transaction; with recursive set to true,
        /// its related child rows are written too. The lock on the connection object stops this
        /// write from interleaving with other writers that lock the same object, such as
        /// SaveSessionAsync and PostCashOutTransactions. Result is true only when no exception was
        /// thrown.
        /// </summary>
        public virtual async Task<OperationResult<bool>> SaveCashOutAsync(SessionCashTransactions cashOut, SyncEngine syncEngine, CancellationToken token)
        {
            var operationResult = new OperationResult<bool>();
            try
            {
                lock (syncEngine.SQLiteConnection)
                {
                    syncEngine.SQLiteConnection.RunInTransaction(() =>
                    {
                        syncEngine.SQLiteConnection.InsertOrReplaceWithChildren(cashOut, true);
                    });
                    syncEngine.SQLiteConnection.Commit();
                }
                operationResult.Result = true;
                return operationResult;
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, String.Empty, "", "", "", InternalExceptionType.Data, ErrorCode.DB_SessionRepoError, ExceptionType.ERROR, true);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }

        /// <summary>
        /// Reads every Session row with its children; the null filter applies no condition. The
        /// list is materialized, so later changes to the table do not alter it.
        /// </summary>
        public virtual async Task<OperationResult<IEnumerable<Session>>> GetAllSessions(SyncEngine syncEngine, CancellationToken token)
        {
            var operationResult = new OperationResult<IEnumerable<Session>>();
            try
            {
  
                var sessions= syncEngine.SQLiteConnection.GetAllWithChildren<Session>(null).ToList();
                operationResult.Result = sessions;
                return operationResult;
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, String.Empty, "", "", "", InternalExceptionType.Data, ErrorCode.DB_SessionRepoError, ExceptionType.ERROR, true);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }

        /// <summary>
        /// Returns the first row, in table order, whose Status is exactly "Open". The match is
        /// case-sensitive, and Result is null when no session is open.
        /// </summary>
        public virtual async Task<OperationResult<Session>> GetFirstOpenSession(SyncEngine syncEngine, CancellationToken token)
        {
            var operationResult = new OperationResult<Session>();
            try
            {
                operationResult.Result = syncEngine.SQLiteConnection.GetAllWithChildren<Session>(null).Where(i => i.Status == "Open")?.FirstOrDefault();
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, String.Empty, "", "", "", InternalExceptionType.Data, ErrorCode.DB_SessionRepoError, ExceptionType.ERROR, true);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
            return operationResult;
        }

        /// <summary>
        /// Returns the cash transactions of every session whose status is set and is not "active"
        /// in any casing. These are the rows PostCashOutTransactions still has to post in auto
        /// mode. The rows are loaded at once, but the filter is deferred and runs again each time
        /// Result is enumerated.
        /// </summary>
        public virtual async Task<OperationResult<IEnumerable<SessionCashTransactions>>> GetInactiveCashOutAsync(SyncEngine syncEngine, CancellationToken token)
        {
            var operationResult = new OperationResult<IEnumerable<SessionCashTransactions>>();
            try
            {
                var cashOuts = syncEngine.SQLiteConnection.GetAllWithChildren<SessionCashTransactions>(null)
                        .Where(p => p.Status != null && !(p.Status.Equals("active", StringComparison.OrdinalIgnoreCase)));
                operationResult.Result = cashOuts;
                return operationResult;
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, String.Empty, "", "", "", InternalExceptionType.Data, ErrorCode.DB_SessionRepoError, ExceptionType.ERROR, true);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }

        /// <summary>
        /// Returns the not-yet-posted cash transactions of one session. As in
        /// GetInactiveCashOutAsync, rows with a null status are excluded.
        /// </summary>
        public virtual async Task<OperationResult<IEnumerable<SessionCashTransactions>>> GetCurrentCashOutAsync(long id, SyncEngine syncEngine, CancellationToken token)
        {
            var operationResult = new OperationResult<IEnumerable<SessionCashTransactions>>();
            try
            {
                var cashOuts = syncEngine.SQLiteConnection.GetAllWithChildren<SessionCashTransactions>(null)
                        .Where(p => p.SessionId == id && p.Status != null && !p.Status.Equals("active", StringComparison.OrdinalIgnoreCase));
                operationResult.Result = cashOuts;
                return operationResult;
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, String.Empty, "", "", "", InternalExceptionType.Data, ErrorCode.DB_SessionRepoError, ExceptionType.ERROR, true);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }
        /// <summary>
        /// Returns every cash transaction of the session whatever its status, including rows whose
        /// status is null.
        /// </summary>
        public virtual async Task<OperationResult<IEnumerable<SessionCashTransactions>>> GetAllCashOutAsync(long id, SyncEngine syncEngine, CancellationToken token)
        {
            var operationResult = new OperationResult<IEnumerable<SessionCashTransactions>>();
            try
            {
                var cashOuts = syncEngine.SQLiteConnection.GetAllWithChildren<SessionCashTransactions>(null)
                        .Where(p => p.SessionId == id);
                operationResult.Result = cashOuts;
                return operationResult;
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, String.Empty, "", "", "", InternalExceptionType.Data, ErrorCode.DB_SessionRepoError, ExceptionType.ERROR, true);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }

        /// <summary>
        /// Returns only denominations of type "Cash Handover", highest value first. The type match
        /// is exact and case-sensitive.
        /// </summary>
        public virtual async Task<OperationResult<IEnumerable<DenominationMaster>>> GetDenominationMaster(SyncEngine syncEngine, CancellationToken token)
        {
            var operationResult = new OperationResult<IEnumerable<DenominationMaster>>();
            try
            {
                operationResult.Result = syncEngine.SQLiteConnection.GetAllWithChildren<DenominationMaster>()?.Where(i => i.DenominationType == "Cash Handover")?.OrderByDescending(i => i.DenominationValue)?.ToList();
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, String.Empty, "", "", "", InternalExceptionType.Data, ErrorCode.DB_SessionRepoError, ExceptionType.ERROR, true);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
            }
            return operationResult;
        }

        /// <summary>
        /// Returns just the values of the "Express Tender" denominations, as plain doubles in table
        /// order.
        /// </summary>
        public virtual async Task<OperationResult<List<double>>> GetCashDenominationMaster(SyncEngine syncEngine, CancellationToken token)
        {
            var operationResult = new OperationResult<List<double>>();
            try
            {
                operationResult.Result = syncEngine.SQLiteConnection.GetAllWithChildren<DenominationMaster>()?.Where(i => i.DenominationType == "Express Tender")?.ToList()?.Select(i => i.DenominationValue)?.ToList();
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, String.Empty, "", "", "", InternalExceptionType.Data, ErrorCode.DB_SessionRepoError, ExceptionType.ERROR, true);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
            }
            return operationResult;
        }

        /// <summary>
        /// Upserts a session and its children in a transaction while holding the connection lock.
        /// Result is true whenever no exception was thrown.
        /// </summary>
        public virtual async Task<OperationResult<bool>> SaveSessionAsync(Session session, SyncEngine syncEngine, CancellationToken token)
        {
            var operationResult = new OperationResult<bool>();
            try
            {
                lock (syncEngine.SQLiteConnection)
                {
                    syncEngine.SQLiteConnection.RunInTransaction(() =>
                    {
                        syncEngine.SQLiteConnection.InsertOrReplaceWithChildren(session, true);
                    });
                    syncEngine.SQLiteConnection.Commit();
                }
                operationResult.Result = true;
                return operationResult;
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, String.Empty, "", "", "", InternalExceptionType.Data, ErrorCode.DB_SessionRepoError, ExceptionType.ERROR, true);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }

        /// <summary>
        /// Fetches a session from the server by id. It never throws on an HTTP failure and returns
        /// the request's error with a null Result. With third-party login, the query is also
        /// scoped by registerId.
        /// </summary>
        public virtual async Task<OperationResult<Session>> GetSessionAsync(long id, SyncEngine syncEngine, CancellationToken token)
        {
            // Unlike most methods here, this one has no try block, so an exception thrown while
            // requesting or deserializing reaches the caller. Every caller in this class handles
            // it in its own catch block.
            var session = new OperationResult<Session>();

            // Example: id 42 with RegisterId 7 gives the link plus "sessions/42" normally, and the
            // link plus "sessions/42?q=registerId==7" under third-party login.
            var host = (!AppSettings.WebReporter.AppType.ThirdPartyLoginAccess) ?
                string.Concat(AppSettings.WebReporter.WebReporterAPILink, "sessions/", id) :
                String.Format("{0}{1}{2}?q={3}{4}", AppSettings.WebReporter.WebReporterAPILink,
                "sessions/", id, "registerId==", AppSettings.WebReporter.RegisterId);

            var authTokenResult = await AuthHeaders.GetAuthHeaders();
            if (authTokenResult.HasError || authTokenResult.Result == null)
            {
                Log.Error(authTokenResult.InternalException, MethodBase.GetCurrentMethod());
                session.InternalException = authTokenResult.InternalException;
                return session;
            }
            var headers = authTokenResult.Result;

            // Only the auth failure is logged. A failed GET leaves Result null and passes on the
            // request's error.
            var client = new APIClient(host, AuthenticationType.Online, HttpMethod.Get, headers);

            var json = await client.GetAPIResultAsync(token);

            if (json.IsSuccess)
            {
                var sessionString = json.JSONString;
                // The body is deserialized into Wrapper, and its Session property becomes Result.
                // A body without that property yields a null session with no error.
                Wrapper wrapper = JsonConvert.DeserializeObject<Wrapper>(sessionString);
                session.Result = wrapper.Session;
            }
            else
            {
                session.InternalException = json.InternalException;
            }
            return session;

        }

        /// <summary>
        /// Upserts all the given denominations and their children in one SQLite transaction. Either
        /// every row is written, or an exception leads the method to return false with a
        /// WRITE_STOCK_TRANSFER_FAILED error.
        /// </summary>
        public virtual async Task<OperationResult<bool>> WriteSessionDenominationList(List<SessionDenomination> denoms, SyncEngine syncEngine, CancellationToken token)
        {
            var result = new OperationResult<bool>
            {
                Result = false
            };
            try
            {

                syncEngine.SQLiteConnection.RunInTransaction(() =>
                {
                    syncEngine.SQLiteConnection.InsertOrReplaceAllWithChildren(denoms, true);
                });

                syncEngine.SQLiteConnection.Commit();

                result.Result = true;
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, "", "", "", InternalExceptionType.Data, ErrorCode.WRITE_STOCK_TRANSFER_FAILED, ExceptionType.ERROR, true);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
            }

            return result;
        }

        /// <summary>
        /// Table&lt;T&gt;().Where is turned into a SQL query, so only this session's rows are read.
        /// Unlike the GetAllWithChildren reads, it does not load child relations. An empty list
        /// means nothing is stored for the session.
        /// </summary>
        public virtual async Task<OperationResult<List<SessionDenomination>>> GetSessionDenominationList(long sessionId, SyncEngine syncEngine, CancellationToken token)
        {
            var result = new OperationResult<List<SessionDenomination>>();
            try
            {
                result.Result = syncEngine.SQLiteConnection.Table<SessionDenomination>().Where(p => p.SessionId == sessionId).ToList();


            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, "", "", "", InternalExceptionType.Data, ErrorCode.WRITE_STOCK_TRANSFER_FAILED, ExceptionType.ERROR, true);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
            }

            return result;
        }
        /// <summary>
        /// Posts pending cash transactions and, on success, marks them "active" locally so they are
        /// not sent again. It returns true when there is nothing to post, and otherwise the
        /// request's IsSuccess. With isAutoSession, every pending row from any session is sent
        /// under the given id and re-assigned to that id locally. Without it, only the given
        /// session's rows are sent, each with its own session id.
        /// </summary>
        public async Task<Boolean> PostCashOutTransactions(long id, SyncEngine syncEngine, CancellationToken token, Boolean isAutoSession = false)
        {
            var cashTransactions = (isAutoSession) ? await GetInactiveCashOutAsync(syncEngine, token) : await GetCurrentCashOutAsync(id, syncEngine, token);
            if (cashTransactions != null && cashTransactions.Result.ToList().Count>0)
            {
                var results = new Dictionary<string, List<object>>();
                var list = new List<object>();
              // Under third-party login each item also carries txnDateTime. Both item shapes carry
              // clientUID.
              if (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
                {
                    foreach (SessionCashTransactions item in cashTransactions.Result)
                    {
                        list.Add(new
                        {
                            sessionId = (isAutoSession) ? id : item.SessionId,
                            type = item.Type,
                            amount = item.Amount,
                            remarks = item.Remarks,
                            userName = item.UserName,
                            paymentId = item.PaymentId,
                            txnDateTime = item.TxnDateTime,
                            clientUID = item.ClientUID
                        });

                    }
              }else{
                    foreach (SessionCashTransactions item in cashTransactions.Result)
                    {
                        list.Add(new
                        {
                            sessionId =(isAutoSession) ? id : item.SessionId, 
                            type = item.Type, 
                            amount = item.Amount,
                            remarks = item.Remarks,
                            userName = item.UserName,
                            paymentId= item.PaymentId,
                             clientUID = item.ClientUID,
                        });
                    }
              }
                results.Add("sessionCashTransactions", list);
                var output = JsonConvert.SerializeObject(results);

                // All items go in a single POST as {"sessionCashTransactions": [...]}. That one
                // response decides whether every row is marked active or none is.
                var host = string.Format(CultureInfo.InvariantCulture, "{0}{1}", AppSettings.WebReporter.WebReporterAPILink, "sessionCashTransactions");

                var authTokenResult = await AuthHeaders.GetAuthHeaders();
                if (authTokenResult.HasError || authTokenResult.Result == null)
                {
                    // When the header lookup reports an error, the method returns false. When it
                    // returns no headers without an error, the method returns true, and nothing is
                    // posted or marked.
                    return !authTokenResult.HasError;
                }
                var headers = authTokenResult.Result;

                var client = new APIClient(host, AuthenticationType.Online, HttpMethod.Post, headers, output);

                var json =await client.GetAPIResultAsync(token);
                if(json.IsSuccess)
                {
                    // Result is a deferred filter on Status, so it must be copied to a list before
                    // the statuses are set to "active". Copying afterwards would re-run the
                    // filter, find no rows, and leave nothing to save.
                    var cashTransactionList = cashTransactions.Result.ToList();
                    cashTransactionList.ForEach(i => i.Status = "active");
                    
                    if(isAutoSession)
                    {
                        cashTransactionList.ForEach(i => i.SessionId = id);
                    }
                    IEnumerable<object> list1 = cashTransactionList;
                    // The updated rows are upserted with their children in one transaction while
                    // holding the connection lock.
                    lock (syncEngine.SQLiteConnection)
                    {
                        syncEngine.SQLiteConnection.RunInTransaction(() =>
                        {
                            syncEngine.SQLiteConnection.InsertOrReplaceAllWithChildren(list1, true);
                        });

                        syncEngine.SQLiteConnection.Commit();
                    }
                }else if (json?.ErrorCode != null && json.ErrorCode.Contains("ZAK"))
                {
                    AppSettings.WebReporter.SalePostErrorCode = json.ErrorCode;
                    json.InternalException = null;
                }

                return json.IsSuccess;
            }
            else
                return true;
        }

        /// <summary>
        /// Posts one cash transaction at once, wrapped in the same {"sessionCashTransactions":
        /// [...]} body. Json.NET serializes the whole object, so every serializable property is
        /// sent, not the chosen fields that PostCashOutTransactions picks. The local status is not
        /// changed here. As in the batch post, a "ZAK" code is stored in SalePostErrorCode.
        /// </summary>
        public async Task<Boolean> PostCashInOutTransaction(SessionCashTransactions sessionCashTransactions, SyncEngine syncEngine, CancellationToken token)
        {
            var results = new Dictionary<string, List<object>>();
            var list = new List<object>();
            list.Add(sessionCashTransactions);
            results.Add("sessionCashTransactions", list);
            var output = JsonConvert.SerializeObject(results);

            var host = string.Format(CultureInfo.InvariantCulture,"{0}{1}",AppSettings.WebReporter.WebReporterAPILink,  "sessionCashTransactions");

            var authTokenResult = await AuthHeaders.GetAuthHeaders();
            if (authTokenResult.HasError || authTokenResult.Result == null)
            {
                return !authTokenResult.HasError;
            }
            var headers = authTokenResult.Result;
            var client = new APIClient(host, AuthenticationType.Online, HttpMethod.Post, headers, output);

            APIResult json = await client.GetAPIResultAsync(token);
            if (json?.ErrorCode != null && json.ErrorCode.Contains("ZAK"))
            {
                AppSettings.WebReporter.SalePostErrorCode = json.ErrorCode;
                json.InternalException = null;
            }
            return json.IsSuccess;
        }

        /// <summary>
        /// Reads sessions from the local store. With both dates given, a session qualifies when its
        /// StartTime is set, does not start with "1900", and falls on or after fromDate. It must
        /// also either have an EndTime that is set, does not start with "1900" and falls on or
        /// before toDate, or be "Open" and have started on fromDate itself. With only one date, or
        /// none, all sessions are returned.
        /// </summary>
        public virtual async Task<OperationResult<IEnumerable<Session>>> GetSessionSearchAccess(SyncEngine syncEngine, CancellationToken token,DateTime? fromDate = null, DateTime? toDate = null)
        {
            Evvevo.POS.Core.Exceptions.Log.Info(" Inside GetSessionSearchAccess ", MethodBase.GetCurrentMethod());
            var operationResult = new OperationResult<IEnumerable<Session>>();
            try
            {
                IEnumerable<Session> sessions;
                if (fromDate != null && toDate != null)
                {
                    var from = fromDate.Value;
                    var to = toDate.Value;
                    // Example: fromDate and toDate are both day D. A session that started and
                    // ended on D is kept, and so is an open session started on D; an open session
                    // started the day before is dropped. Dates are parsed with DateTime.Parse
                    // under the current culture, and only after the emptiness checks pass. Text
                    // that cannot be parsed throws, and the catch block handles it.
                    sessions = syncEngine.SQLiteConnection.GetAllWithChildren<Session>(null).Where(i => (i.StartTime != null && i.StartTime != "" && !i.StartTime.StartsWith("1900")) && DateTime.Parse(i.StartTime).Date >= from.Date && ((i.EndTime != null && i.EndTime != "" && !i.EndTime.StartsWith("1900")) && DateTime.Parse(i.EndTime).Date <= to.Date || (i.Status == "Open" && DateTime.Parse(i.StartTime).Date == from.Date))).ToList();
                }
                else
                {
                    sessions = syncEngine.SQLiteConnection.GetAllWithChildren<Session>(null).ToList();

                }
                // Sorting uses the StartTime text, not a parsed date, so the order is
                // chronological only when the stored strings sort that way.
                operationResult.Result = sessions.OrderByDescending(i => i.StartTime);
                return operationResult;
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, "", "", "", InternalExceptionType.ServerAccessProcess, ErrorCode.DB_SessionRepoError, ExceptionType.ERROR, true);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }
    
        /// <summary>
        /// Reads a session from the server by id without touching the local store. The URL is the
        /// link plus "sessions/" plus Id, passed through SetCompanyDataContextIfRequired. Any
        /// failure becomes a ServerAccessProcess exception with DB_SessionRepoError. A "ZAK" code
        /// is also stored in SalePostErrorCode.
        /// </summary>
        public virtual async Task<OperationResult<Session>> GetLiveSession(long Id, CancellationToken token)
        {
            Evvevo.POS.Core.Exceptions.Log.Info(" Inside GetLiveSession ", MethodBase.GetCurrentMethod());
            var operationResult = new OperationResult<Session>();
            try
            {
                string host = string.Format(CultureInfo.InvariantCulture,"{0}{1}/{2}", AppSettings.WebReporter.WebReporterAPILink,"sessions", Id);
                host = AppSettings.WebReporter.CurrentBaseProduct.SetCompanyDataContextIfRequired(host, true);
                var authTokenResult = await AuthHeaders.GetAuthHeaders();
                if (authTokenResult.HasError || authTokenResult.Result == null)
                {
                    operationResult.InternalException = authTokenResult.InternalException;
                    return operationResult;
                }
                var headers = authTokenResult.Result;

                var client = new APIClient(host, AuthenticationType.Online, HttpMethod.Get, headers);
                APIResult result = await client.GetAPIResultAsync(token);
                if (result.IsSuccess == false  || result.HasError == true)
                {
                    if (result?.ErrorCode != null && result.ErrorCode.Contains("ZAK"))
                    {
                        AppSettings.WebReporter.SalePostErrorCode = result.ErrorCode;
                    }
                    // The inner exception of the request error goes through CustomException before
                    // it is wrapped. That helper swaps one specific HResult for the
                    // internet-checking exception and keeps the message of anything else.
                    Exception exception = CustomException(result?.InternalException?.InnerException);
                    operationResult.InternalException = ExceptionHandler.Exception(exception, exception.Message, "", "", "", InternalExceptionType.ServerAccessProcess, ErrorCode.DB_SessionRepoError, ExceptionType.ERROR);
                }
                else if (result.IsSuccess)
                {
                    // Null JSON values are skipped, so the matching session properties keep their
                    // defaults. Result is taken from the SessionResult property of the
                    // deserialized ResultType.
                    var settings = new JsonSerializerSettings
                    {
                        NullValueHandling = NullValueHandling.Ignore,
                        ContractResolver = new JsonIgnoreAttributeIgnorerContractResolver()
                    };
                    ResultType jsonResult = JsonConvert.DeserializeObject<ResultType>(result.JSONString, settings);
                    operationResult.Result = jsonResult.SessionResult;
                }
                return operationResult;
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, "", "", "", InternalExceptionType.ServerAccessProcess, ErrorCode.DB_SessionRepoError, ExceptionType.ERROR, true);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }
        /// <summary>
        /// Maps an exception by its HResult. The one listed value is replaced by
        /// ExceptionHelper.InternertCheckingException(), and every other exception, or null, is
        /// returned unchanged.
        /// </summary>
        private Exception CustomException(Exception exception)
        {
            switch (exception?.HResult)
            {
                case -2146233079:
                    return ExceptionHelper.InternertCheckingException();
                default:
                    return exception;
            }
        }
    }
}
