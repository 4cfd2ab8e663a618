/*
 * Connects the point-of-sale app to an integrated payments service over HTTP and to the local
 * SQLite store held by SyncEngine. The network methods (CancelTransaction, GetTerminals,
 * GetLiveAddonSaasConfig) follow one path: pick a URL based on ThirdPartyLoginAccess, build an
 * optional JSON body, get auth headers, send through APIClient, then deserialize the JSON reply.
 * The local methods read and write Terminals, Payment and AddonSaasConfig rows. GetTerminals
 * depends on those local lookups for the API key and service user id it passes to the header call.
 * Each public method catches exceptions and returns them as an InternalException inside
 * OperationResult instead of throwing.
 */
namespace Evvevo.POS.DataAccess.BusinessAccess
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Net.Http;
    using System.Reflection;
    using System.Threading;
    using System.Threading.Tasks;

    using Evvevo.POS.Core.Common;
    using Evvevo.POS.Core.Domain.Models;
    using Evvevo.POS.Core.Exceptions;
    using Evvevo.POS.Core.Settings;
    using Evvevo.POS.CoreHelper.DataBase.Models;
    using Evvevo.POS.Platform.SyncEngine.Client;
    using Evvevo.POS.Platform.SyncEngine.Helpers;

    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using Newtonsoft.Json.Serialization;

    using SQLiteNetExtensions.Extensions;

    using Payment = Evvevo.POS.CoreHelper.DataBase.Models.Payment;

    /// <summary>
    /// Stateless static helper. The only shared state it touches is AppSettings.WebReporter, which
    /// it reads for mode and URLs and writes through SalePostErrorCode.
    /// </summary>
    public static class PaymentProcessor
    {
        #region Fetch Transaction Terminals
        /// <summary>
        /// Cancels the integrated payment transaction.
        /// </summary>
        /// <param name="transactionId">The transaction identifier.</param>
        /// <param name="paymentType">Type of the payment.</param>
        /// <returns>
        /// Operation result.
        /// </returns>
        public static async Task<OperationResult<IntegratedPaymentResult>> CancelTransaction(string transactionId
                                                                             , PaymentType paymentType)
        {
            Log.Info(" Inside IntegratedPaymentQR Details ", MethodBase.GetCurrentMethod());
            // Result is created up front, so callers can read CancelledTransaction or
            // TransactionError without a null check. On any early return or failure it stays an
            // empty IntegratedPaymentResult.
            var integratedPaymentQRResult = new OperationResult<IntegratedPaymentResult> { Result = new IntegratedPaymentResult() };
            try
            {
                // In third-party mode the transaction id goes into the query string of the web
                // reporter API. Example: id "T1" gives WebReporterAPILink followed directly by
                // "cancelTransaction?transaction_id=T1", so the link must already end with its
                // separator. In direct mode the configured IntegratedPaymentsUrl is used, and the
                // id travels in the JSON body instead.
                string host = AppSettings.WebReporter.AppType.ThirdPartyLoginAccess
                                  ? string.Format(
                                      CultureInfo.InvariantCulture,
                                      "{0}{1}",
                                      AppSettings.WebReporter.WebReporterAPILink,
                                      "cancelTransaction?transaction_id=" + transactionId)
                                  : ConfigFileResolver.ConfigInfo.IntegratedPaymentsUrl + "cancelTransaction";

                // Maps ProcessingType case-insensitively to the value sent in the body.
                // "integrated_gateway_terminal" becomes "integrated_payment_terminal".
                // "Payment_Link" and "DYNAMIC_UPI_QRCODE" are sent in lowercase. Any other value,
                // including null, becomes an empty string.
                string processingType = "integrated_gateway_terminal".Equals(paymentType.ProcessingType, StringComparison.OrdinalIgnoreCase) ? 
                                            "integrated_payment_terminal"
                                            : "payment_link".Equals(paymentType.ProcessingType, StringComparison.OrdinalIgnoreCase) ?
                                            "payment_link"
                                            : "dynamic_upi_qrcode".Equals(paymentType.ProcessingType, StringComparison.OrdinalIgnoreCase) ? "dynamic_upi_qrcode" : string.Empty;

                // The body is built only in direct mode and is null in third-party mode. The same
                // string goes to GetAuthHeaders and then to APIClient, so the body sent is exactly
                // the one the headers were made from. Rebuilding it would change its timestamp.
                string requestJson = AppSettings.WebReporter.AppType.ThirdPartyLoginAccess
                                         ? null
                                         : GetCommonPaymentRequestData(paymentType.PaymentProvider, processingType, transactionId);

                //Getting auth headers
                var authTokenResult = await AuthHeaders.GetAuthHeaders(
                                          !AppSettings.WebReporter.AppType.ThirdPartyLoginAccess,
                                          paymentType.PaymentApiKey,
                                          paymentType.AddonServiceUserId,
                                          requestJson);

                // Without headers no request is sent. The auth error is copied onto the result and
                // the empty Result is returned.
                if (authTokenResult.HasError || authTokenResult.Result == null)
                {
                    integratedPaymentQRResult.InternalException = authTokenResult.InternalException;
                    return integratedPaymentQRResult;
                }

                var headers = authTokenResult.Result;

                // Cancel is always a POST. In third-party mode it carries no body, because
                // requestJson is null there.
                var client = new APIClient(
                                     host,
                                     AuthenticationType.HTTPHeaders,
                                     HttpMethod.Post,
                                     headers,
                                     requestJson);

                // using APIClient to call API using HTTP  (GET/POST)....
                APIResult result = await client.GetAPIResultAsync(CancellationToken.None);
                // A reply flagged neither as an error nor as a success falls through both
                // branches. The method then returns with an empty Result and no InternalException.
                if (result.HasError && !result.IsSuccess)
                {
                    // The error code is stored in shared app settings, where other code can read
                    // it. It is cleared on success, so it reflects only the latest cancel call.
                    AppSettings.WebReporter.SalePostErrorCode = result.ErrorCode;
                    integratedPaymentQRResult.InternalException = result.InternalException;
                }
                else if (result.IsSuccess)
                {
                    AppSettings.WebReporter.SalePostErrorCode = null;

                    // The reply is parsed twice. A non-null Status means it is a cancel
                    // confirmation. Otherwise the same JSON is re-read as ResultType to pull out a
                    // TransactionError. A JSON "null" body yields null here, and the ?. sends it
                    // to the error branch.
                    CancelledTransaction cancelledTransactionResponse = JsonConvert.DeserializeObject<CancelledTransaction>(result.JSONString);

                    if (cancelledTransactionResponse?.Status != null)
                    {
                        integratedPaymentQRResult.Result.CancelledTransaction = cancelledTransactionResponse;
                    }
                    else
                    {
                        ResultType resultType = JsonConvert.DeserializeObject<ResultType>(result.JSONString);

                        integratedPaymentQRResult.Result.TransactionError = resultType?.TransactionError;
                    }
                }
            }

            catch (Exception ex)
            {

                // Every exception, including JSON parse failures, is reported as a server access
                // failure with SER_CONNECT_FAILED.
                InternalException internalException = ExceptionHandler.Exception(
                                                                   ex,
                                                                   string.Empty,
                                                                   string.Empty,
                                                                   string.Empty,
                                                                   string.Empty,
                                                                   InternalExceptionType.UnableToAccessServer,
                                                                   ErrorCode.SER_CONNECT_FAILED,
                                                                   ExceptionType.ERROR);

                Log.Error(internalException, MethodBase.GetCurrentMethod());

                integratedPaymentQRResult.InternalException = internalException;

            }

            return integratedPaymentQRResult;
        }


        /// <summary>
        /// Function used to get Active Payment Terminals.
        /// </summary>
        /// <param name="syncEngine">SyncEngine object.</param>
        /// <param name="paymentType">paymentType object.</param>
        /// <param name="addonpk">The addon Pk</param>
        /// <returns>List of Terminals</returns>
        public static async Task<OperationResult<List<Terminals>>> GetTerminals(SyncEngine syncEngine, PaymentType paymentType = null, long addonpk = 0)
        {
            Log.Info(" Inside Get Transaction Status ", MethodBase.GetCurrentMethod());
            var result = new OperationResult<List<Terminals>>();
            // Starts as an empty result so the variable is never null. In third-party mode it is
            // never filled, and its Result is never read there.
            var transactionResult = new OperationResult<IEnumerable<AddonSaasConfig>>();
            try
            {
                // There are four URL cases. With a known provider, third-party mode uses
                // "terminals?payment_provider=" plus the provider (provider "P" gives
                // "...terminals?payment_provider=P"), and direct mode posts to
                // IntegratedPaymentsUrl "terminals". With no payment type or no provider,
                // third-party mode uses plain "terminals", and direct mode adds "?registerId="
                // plus the register name.
                var host = paymentType?.PaymentProvider != null
                    ? (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess ? $"{AppSettings.WebReporter.WebReporterAPILink}terminals?payment_provider={paymentType.PaymentProvider}" : $"{ConfigFileResolver.ConfigInfo.IntegratedPaymentsUrl}terminals")
                    : $"{(AppSettings.WebReporter.AppType.ThirdPartyLoginAccess ? string.Format(CultureInfo.InvariantCulture, "{0}{1}", AppSettings.WebReporter.WebReporterAPILink, "terminals") : $"{ConfigFileResolver.ConfigInfo.IntegratedPaymentsUrl}terminals?registerId={AppSettings.WebReporter.RegisterName}")}";


                Payment addonData = null;

                if (!AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
                {
                    // An explicit addonpk above zero always wins. Otherwise the payment type's
                    // AddonPk is used, or 0 when there is no payment type. Example: addonpk 0 with
                    // AddonPk 7 gives 7, and addonpk 3 gives 3 whatever AddonPk is.
                    long id = paymentType != null ? (addonpk > 0 ? addonpk : paymentType.AddonPk) : (addonpk > 0 ? addonpk : 0);
                    addonData = PaymentProcessor.GetActiveIntegratedPayment(id, syncEngine, CancellationToken.None)?.Result?.Result;
                    // With an empty payment type string, GetAddonSaasConfig filters by Id. The
                    // first matching row supplies the ApiKey and ServiceUserId for the headers
                    // below. If no row matches, or the lookup failed and left Result null, that
                    // read throws. The catch then reports it as a server connection failure.
                    transactionResult = await PaymentProcessor.GetAddonSaasConfig(id, string.Empty, syncEngine, CancellationToken.None);
                }

                // Direct mode sends a body asking for terminals of every provider. The same string
                // is given to the header call and to the client.
                var payload = AppSettings.WebReporter.AppType.ThirdPartyLoginAccess ? null : GetTerminalRequestData();
                var authTokenResult = await AuthHeaders.GetAuthHeaders(
                                                !AppSettings.WebReporter.AppType.ThirdPartyLoginAccess,
                                                AppSettings.WebReporter.AppType.ThirdPartyLoginAccess ? string.Empty : transactionResult.Result.FirstOrDefault().ApiKey,
                                                AppSettings.WebReporter.AppType.ThirdPartyLoginAccess ? string.Empty : transactionResult.Result.FirstOrDefault().ServiceUserId.ToString(),
                                                payload);

                // Stops before any request when headers could not be obtained, and passes the auth
                // error through.
                if (authTokenResult.HasError || authTokenResult.Result == null)
                {
                    result.InternalException = authTokenResult.InternalException;
                    return result;
                }

                var headers = authTokenResult.Result;
                // Third-party mode issues a GET with no body (payload is null). Direct mode issues
                // a POST with the body.
                var client = new APIClient(
                                    host,
                                    AuthenticationType.HTTPHeaders,
                                    AppSettings.WebReporter.AppType.ThirdPartyLoginAccess ? HttpMethod.Get : HttpMethod.Post,
                                    headers,
                                    payload);

                APIResult apiResult = await client.GetAPIResultAsync(CancellationToken.None);
                // Unlike CancelTransaction, failures here leave SalePostErrorCode untouched.
                if (apiResult.HasError && !apiResult.IsSuccess)
                {
                    result.InternalException = apiResult.InternalException;
                }
                else if (apiResult.IsSuccess)
                {
                    TerminalsRoot response = JsonConvert.DeserializeObject<TerminalsRoot>(apiResult.JSONString);

                    ResultType jsonResult = JsonConvert.DeserializeObject<ResultType>(apiResult.JSONString);

                    // Only terminals whose Status equals "active", ignoring case, are returned.
                    // Example: statuses "Active", "inactive", "ACTIVE" leave two terminals.
                    result.Result = jsonResult?.Terminals.Where(i => i.Status.Equals("active", StringComparison.OrdinalIgnoreCase)).ToList();
                }
            }
            catch (Exception ex)
            {
                // Exceptions, including a missing config row or a parse failure, are reported as
                // SER_CONNECT_FAILED.
                InternalException internalException = ExceptionHandler.Exception(
                                                                         ex,
                                                                         string.Empty,
                                                                         string.Empty,
                                                                         string.Empty,
                                                                         string.Empty,
                                                                         InternalExceptionType.UnableToAccessServer,
                                                                         ErrorCode.SER_CONNECT_FAILED,
                                                                         ExceptionType.ERROR);

                Log.Error(internalException, MethodBase.GetCurrentMethod());

                result.InternalException = internalException;
            }

            return result;
        }

        /// <summary>
        /// This method is used to Write Terminal Settings to sqlite.
        /// </summary>
        /// <param name="terminals">The Terminals object.</param>
        /// <param name="syncEngine">The syncEngine object.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>Returns boolean if setting is written successfully</returns>
        public static async Task<OperationResult<bool>> WriteTerminalSettings(Terminals terminals, SyncEngine syncEngine, CancellationToken cancellationToken)
        {
            // Result stays false unless the whole write completes. Callers should check both
            // Result and InternalException.
            var result = new OperationResult<bool>();
            try
            {
                // Locking the connection object serializes this write with any other code in the
                // process that locks the same connection.
                lock (syncEngine.SQLiteConnection)
                {
                    // Delete and insert run in one sqlite-net transaction, so the table ends up
                    // holding only the given terminal. If the insert throws, the transaction rolls
                    // back and the previous row survives. The true flag makes
                    // InsertOrReplaceWithChildren also write related child objects.
                    syncEngine.SQLiteConnection.RunInTransaction(() =>
                       {
                           //Deletes the existing Terminal Setting.
                           syncEngine.SQLiteConnection.DeleteAll<Terminals>();

                           //Insert or Replaces the Terminal Setting.
                           syncEngine.SQLiteConnection.InsertOrReplaceWithChildren(terminals, true);
                       });
                    syncEngine.SQLiteConnection.Commit();
                }

                // Reached only when no exception was thrown by the transaction or the commit.
                result.Result = true;
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(
                                                                         ex,
                                                                         string.Empty,
                                                                         string.Empty,
                                                                         string.Empty,
                                                                         string.Empty,
                                                                         InternalExceptionType.Data,
                                                                         ErrorCode.INP_GET_TERMINALS_FAILED,
                                                                         ExceptionType.ERROR);

                Log.Error(internalException, MethodBase.GetCurrentMethod());

                result.InternalException = internalException;

            }

            return result;
        }

        /// <summary>
        /// This method is used to Get Terminal Settings from sqlite.
        /// </summary>
        /// <param name="syncEngine">The syncEngine object.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>Returns TerminalSettings if Setting is Present in Sqlite.</returns>
        public static async Task<OperationResult<Terminals>> GetTerminalSettings(SyncEngine syncEngine, CancellationToken cancellationToken)
        {
            var result = new OperationResult<Terminals>();
            try
            {
                //Get the Terminal Setting.
                result.Result = syncEngine.SQLiteConnection.Table<Terminals>()?.FirstOrDefault();
            }
            catch (Exception ex)
            {
                // Read failures use the same error code as write failures in
                // WriteTerminalSettings.
                InternalException internalException = ExceptionHandler.Exception(
                                                                         ex,
                                                                         string.Empty,
                                                                         string.Empty,
                                                                         string.Empty,
                                                                         string.Empty,
                                                                         InternalExceptionType.Data,
                                                                         ErrorCode.INP_GET_TERMINALS_FAILED,
                                                                         ExceptionType.ERROR);

                Log.Error(internalException, MethodBase.GetCurrentMethod());

                result.InternalException = internalException;

            }

            return result;
        }

        /// <summary>
        /// Function used to get Active Integrated Payment addon.
        /// </summary>
        /// <param name="id">The addon pk.</param>
        /// <param name="syncEngine">The syncEngine object.</param>
        /// <param name="token">The cancellation token.</param>
        /// <returns> Active Integrated addon </returns>
        public static async Task<OperationResult<Payment>> GetActiveIntegratedPayment(long id, SyncEngine syncEngine, CancellationToken token)
        {
            var result = new OperationResult<Payment>();
            try
            {
                // Loads every Payment row with its children, then filters in memory by AddonPk.
                // The first row whose Status upper-cases to "ACTIVE" is returned. Example: rows
                // for pk 5 with "inactive" then "Active" give the second one. With no match the
                // Result is null and there is no error.
                var addonData = syncEngine.SQLiteConnection.GetAllWithChildren<Payment>()?.Where(i => i.AddonPk == id)?.FirstOrDefault(i => i.Status.ToUpper() == "ACTIVE");
                result.Result = addonData;
                return result;
            }
            catch (Exception ex)
            {
                // Failures are tagged with the addon SaaS config error code.
                InternalException internalException = ExceptionHandler.Exception(
                                                                         ex,
                                                                         string.Empty,
                                                                         string.Empty,
                                                                         string.Empty,
                                                                         string.Empty,
                                                                         InternalExceptionType.Data,
                                                                         ErrorCode.INP_GET_ADDON_SAAS_CONFIG_FAILED,
                                                                         ExceptionType.ERROR);

                Log.Error(internalException, MethodBase.GetCurrentMethod());

                result.InternalException = internalException;
                return result;
            }
        }

        /// <summary>
        /// Function used to get Active Integrated Payment addon from sqlite.
        /// </summary>
        /// <param name="id">The addon pk.</param>
        /// <param name="paymentType">The payment provider.</param>
        /// <param name="syncEngine">The syncEngine object.</param>
        /// <param name="token">The cancellation token.</param>
        /// <returns> Active Integrated addon </returns>
        public static async Task<OperationResult<IEnumerable<AddonSaasConfig>>> GetAddonSaasConfig(long id, string paymentType, SyncEngine syncEngine, CancellationToken token)
        {
            var result = new OperationResult<IEnumerable<AddonSaasConfig>>();
            try
            {
                //Getting the AddonSaasConfig from SQLite.
                if (!string.IsNullOrEmpty(paymentType))
                {
                    IEnumerable<AddonSaasConfig> payment = syncEngine.SQLiteConnection.GetAllWithChildren<AddonSaasConfig>()?.Where(i => i.PaymentType == paymentType);
                    result.Result = payment;
                    return result;
                }
                else
                {
                    IEnumerable<AddonSaasConfig> payment = syncEngine.SQLiteConnection.GetAllWithChildren<AddonSaasConfig>()?.Where(i => i.Id == id);
                    result.Result = payment;
                    return result;
                }
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(
                                                                            ex,
                                                                            string.Empty,
                                                                            string.Empty,
                                                                            string.Empty,
                                                                            string.Empty,
                                                                            InternalExceptionType.Data,
                                                                            ErrorCode.INP_GET_ADDON_SAAS_CONFIG_FAILED,
                                                                            ExceptionType.ERROR);

                Log.Error(internalException, MethodBase.GetCurrentMethod());

                result.InternalException = internalException;
                return result;
            }
        }
        
        /// <summary>
        /// Function used to get Integrated Payment addon information(Using Register mapping addon even though).
        /// </summary>
        /// <param name="query">The query string appended to the request.</param>
        /// <param name="token">The cancellation token.</param>
        /// <returns> Active Integrated addon </returns>
        public static async Task<OperationResult<IEnumerable<AddonSaasConfig>>> GetLiveAddonSaasConfig(string query, CancellationToken token)
        {
            var result = new OperationResult<IEnumerable<AddonSaasConfig>>();
            try
            {
                // Builds "<WebReporterAPILink>addonSaaSConfig?<query>". The query is appended as
                // given, so callers pass it without a leading '?'. Example: "id=4" ends the URL
                // with "addonSaaSConfig?id=4".
                var host = string.Format(
                     CultureInfo.InvariantCulture,
                     "{0}{1}?{2}",
                     AppSettings.WebReporter.WebReporterAPILink,
                     "addonSaaSConfig",
                     query);

                // The current base product may return a different URL, and that returned value is
                // the one used for the request.
                host = AppSettings.WebReporter.CurrentBaseProduct.SetCompanyDataContextIfRequired(host);

                //Getting auth headers
                var authTokenResult = await AuthHeaders.GetAuthHeaders(false, string.Empty, string.Empty, string.Empty);

                // Headers here come from a call with false and empty key, user and body, unlike
                // the direct-mode calls above. A failure aborts with the auth error.
                if (authTokenResult.HasError || authTokenResult.Result == null)
                {

                    result.InternalException = authTokenResult.InternalException;
                    return result;

                }

                var headers = authTokenResult.Result;
                var client = new APIClient(
                                   host,
                                   AuthenticationType.HTTPHeaders,
                                   HttpMethod.Get,
                                   headers);

                // This is the only network call in the class that honours the caller's
                // cancellation token. The others pass CancellationToken.None.
                APIResult apiResult = await client.GetAPIResultAsync(token);
                // Only success is handled. A failed reply returns with a null Result and no
                // InternalException, so callers must check Result itself.
                if (apiResult.IsSuccess)
                {
                    // JSON nulls are skipped, leaving property defaults in place. The custom
                    // JsonIgnoreAttributeIgnorerContractResolver governs how properties are
                    // mapped.
                    var settings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore, ContractResolver = new JsonIgnoreAttributeIgnorerContractResolver() };

                    ResultType jsonResult = JsonConvert.DeserializeObject<ResultType>(apiResult.JSONString, settings);

                    IEnumerable<AddonSaasConfig> addonSaas = jsonResult.AddonSaasConfigs;

                    result.Result = addonSaas;
                }
                return result;
            }
            catch (Exception ex)
            {
                // Exceptions here, such as a JSON "null" body making jsonResult null, are reported
                // with the generic SystemError code.
                InternalException internalException = ExceptionHandler.Exception(
                                                              ex,
                                                              string.Empty,
                                                              string.Empty,
                                                              string.Empty,
                                                              string.Empty,
                                                              InternalExceptionType.UnableToAccessServer,
                                                              ErrorCode.SystemError,
                                                              ExceptionType.ERROR);

                Log.Error(internalException, MethodBase.GetCurrentMethod());

                result.InternalException = internalException;
                return result;
            }
        }

        #endregion Fetch Transaction Terminals

        #region IntegratedPayment Common Request

        /// <summary>
        /// Builds the body for direct-mode cancel calls. It has four properties: paymentProvider,
        /// processingType, transactionId, and timeStamp as Unix seconds. Because the timestamp
        /// changes every second, each call returns a different string, so callers must reuse the
        /// returned value.
        /// </summary>
        private static string GetCommonPaymentRequestData(
                                 string paymentProvider,
                                 string processingType,
                                 string transactionId)
        {
            var data = new JObject { new JProperty("paymentProvider", paymentProvider),
                                     new JProperty("processingType", processingType),
            new JProperty("transactionId", transactionId),
            new JProperty("timeStamp", DateTimeOffset.Now.ToUnixTimeSeconds())
        };

            // JObject.ToString() produces indented JSON. That exact text is what gets sent and
            // handed to the header call.
            return data.ToString();
        }

        #region Terminal Request

        /// <summary>
        /// Builds the direct-mode terminals body. It has a fixed paymentProvider of "All" plus the
        /// current Unix timestamp in seconds.
        /// </summary>
        private static string GetTerminalRequestData()
        {
            var data = new JObject { new JProperty("paymentProvider", "All"),
            new JProperty("timeStamp", DateTimeOffset.Now.ToUnixTimeSeconds())
        };

            return data.ToString();
        }

        #endregion Terminal Request

        #endregion IntegratedPayment Common Request



    }

}
