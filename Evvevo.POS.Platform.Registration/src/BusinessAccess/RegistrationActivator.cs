/*
 * Wraps the HTTP calls and local SQLite writes used to register a point-of-sale device. One group
 * of methods calls the server at ConfigInfo.SamUrl with agent headers to generate and verify an
 * OTP, register the app, and look up stores and customers. A second group calls WebReporterAPILink
 * with headers from AuthHeaders.GetAuthHeaders to read, create and update registers. A third group
 * persists Register and OutletLocationDetails rows through a SyncEngine's SQLite connection. Every
 * public method returns an OperationResult and turns a caught exception into its
 * InternalException. Several methods also leave state behind: the Registration,
 * GenerateOtpResponse and CounterDetails properties, AppSettings.WebReporter.SalePostErrorCode and
 * IsDeviceMapped, and the FullSync flag in the configuration file.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.Platform.Registration.Models.HelperModels;
using Evvevo.POS.Platform.SyncEngine.Client;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SQLiteNetExtensions.Extensions;

namespace Evvevo.POS.Platform.Registration.BusinessAccess
{
    /// <summary>
    /// Registration activator class
    /// </summary>
    public class RegistrationActivator
    {
        /// <summary>
        /// Get registration response
        /// </summary>
        public Evvevo.POS.Platform.Registration.Models.HelperModels.Registration Registration { get; set; }

        /// <summary>
        /// Get generate otp response
        /// </summary>
        public GenerateOtpResponse GenerateOtpResponse { get; set; }

        /// <summary>
        /// Get counter details
        /// </summary>
        public CounterDetails CounterDetails { get; set; }

        /// <summary>
        /// Fetch registration details from SAM
        /// </summary>
        /// <param name="loginRegistration">Login registration</param>
        /// <param name="token">task cancellation token</param>
        /// <returns>Registration result</returns>
        public async Task<OperationResult<Evvevo.POS.Platform.Registration.Models.HelperModels.Registration>> SendOtp(LoginRegistration loginRegistration, CancellationToken token)
        {
            Log.Info(" Inside SendOtp ", MethodBase.GetCurrentMethod(), string.Empty);
            // The result starts with neither Result nor InternalException set. If the API result
            // reports neither an error nor success, it is returned in that empty state, so callers
            // must check both fields rather than assume one is filled.
            OperationResult<Evvevo.POS.Platform.Registration.Models.HelperModels.Registration> operationResult = new OperationResult<Evvevo.POS.Platform.Registration.Models.HelperModels.Registration>();
            try
            {
                // Posts the LoginRegistration, serialized as JSON, to new_app_register.php under
                // the configured SamUrl, using the agent headers rather than a per-user token.
                var url = ConfigFileResolver.ConfigInfo.SamUrl + "/new_app_register.php";
                var requestData = JsonConvert.SerializeObject(loginRegistration);
                var headers = AppSettings.WebReporter.AppType.GetAgentAuthHeaders();
                var apiClient = new APIClient(url, AuthenticationType.None, HttpMethod.Post, headers, requestData);
                APIResult apiResult = await apiClient.GetAPIResultAsync(token, 2);
                // The failure branch needs HasError true and IsSuccess false together. A result
                // that has both HasError and IsSuccess true skips this branch and is deserialized
                // as a success.
                if (apiResult.HasError && !apiResult.IsSuccess)
                {
                    operationResult.InternalException = apiResult.InternalException;
                }
                else if (apiResult.IsSuccess)
                {
                    // The parsed body is also kept in the Registration property, so the same
                    // object stays reachable from this instance after the call. The secure
                    // overload writes to the same property.
                    Evvevo.POS.Platform.Registration.Models.HelperModels.Registration samRegistration = JsonConvert.DeserializeObject<Evvevo.POS.Platform.Registration.Models.HelperModels.Registration>(apiResult.JSONString);
                    this.Registration = samRegistration;
                    operationResult.Result = this.Registration;
                    return operationResult;
                }

                return operationResult;
            }
            catch (Exception exception)
            {
                // Any exception thrown inside the try block, such as a JSON parse failure, is
                // wrapped with UnableToAccessServer and AS_SendOTP, logged, and returned in
                // InternalException instead of escaping to the caller.
                InternalException internalException = ExceptionHandler.Exception(exception, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.UnableToAccessServer, ErrorCode.AS_SendOTP);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }

        /// <summary>
        /// GenerateOtp
        /// </summary>
        /// <param name="generateOtp">generate otp object</param>
        /// <param name="token">task cancellation token</param>
        /// <returns>Generate otp response</returns>
        public async Task<OperationResult<GenerateOtpResponse>> GenerateOtp(GenerateOtp generateOtp, CancellationToken token)
        {
            Log.Info(" Inside SendOtp ", MethodBase.GetCurrentMethod(), string.Empty);
            OperationResult<GenerateOtpResponse> operationResult = new OperationResult<GenerateOtpResponse>();
            try
            {
                // The query string carries request_from=3 and the four GenerateOtp values.
                // MobileNumber and EmailId are escaped with Uri.EscapeDataString, and a null
                // becomes an empty value, so a null EmailId yields email_id= with nothing after
                // it. ProductCode and DeviceId are inserted as they are.
                var url = $"{ConfigFileResolver.ConfigInfo.SamUrl}/ismile/generate_otp.php?request_from=3&mobile_no={Uri.EscapeDataString(generateOtp.MobileNumber ?? string.Empty)}&email_id={Uri.EscapeDataString(generateOtp.EmailId ?? string.Empty)}&product_code={generateOtp.ProductCode}&device_id={generateOtp.DeviceId}";
                // The same object is also serialized to JSON and handed to APIClient as request
                // data, alongside the GET query string.
                var requestData = JsonConvert.SerializeObject(generateOtp);
                var headers = AppSettings.WebReporter.AppType.GetAgentAuthHeaders();
                var apiClient = new APIClient(url, AuthenticationType.None, HttpMethod.Get, headers, requestData);
                APIResult apiResult = await apiClient.GetAPIResultAsync(token, 2);
                if (apiResult.HasError && !apiResult.IsSuccess)
                {
                    operationResult.InternalException = apiResult.InternalException;
                }
                else if (apiResult.IsSuccess)
                {
                    // On success the parsed GenerateOtpResponse is stored in the
                    // GenerateOtpResponse property and returned.
                    GenerateOtpResponse samRegistration = JsonConvert.DeserializeObject<GenerateOtpResponse>(apiResult.JSONString);
                    this.GenerateOtpResponse = samRegistration;
                    operationResult.Result = this.GenerateOtpResponse;
                    return operationResult;
                }

                return operationResult;
            }
            catch (Exception exception)
            {
                // Exceptions here are tagged with ErrorCode.AS_SendOTP, the same code both SendOtp
                // overloads use, so log entries from these methods cannot be told apart by code
                // alone.
                InternalException internalException = ExceptionHandler.Exception(exception, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.UnableToAccessServer, ErrorCode.AS_SendOTP);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }

        /// <summary>
        /// Fetch store details
        /// </summary>
        /// <param name="emailId">Sends an email id</param>
        /// <param name="customerId">Send a customer id</param>
        /// <param name="token">task cancellation token</param>
        /// <returns>Returns store details</returns>
        public async Task<OperationResult<LiveStoreDetails>> FetchStoreDetails(string emailId, string customerId, CancellationToken token)
        {
            Log.Info(" Inside WithoutOtp ", MethodBase.GetCurrentMethod(), string.Empty);
            OperationResult<LiveStoreDetails> operationResult = new OperationResult<LiveStoreDetails>();
            try
            {
                // The email is converted to UTF-8 bytes and Base64-encoded before it goes into the
                // email_id parameter. customerId is appended as lead_code without escaping. A null
                // emailId makes GetBytes throw, which the catch reports.
                var mailBytes = System.Text.Encoding.UTF8.GetBytes(emailId);
                var encryptedMail = System.Convert.ToBase64String(mailBytes);
                var url = ConfigFileResolver.ConfigInfo.SamUrl + "/SMS_Gateway/get_store_list.php?email_id=" + encryptedMail + "&lead_code=" + customerId;
                Dictionary<string, string> headers = AppSettings.WebReporter.AppType.GetAgentAuthHeaders();
                // This request sends no body; only the query string and the agent headers identify
                // the lookup.
                APIClient apiClient = new APIClient(url, AuthenticationType.None, HttpMethod.Get, headers);
                APIResult apiResult = await apiClient.GetAPIResultAsync(token, 2);
                if (apiResult.HasError && !apiResult.IsSuccess)
                {
                    operationResult.InternalException = apiResult.InternalException;
                }
                else if (apiResult.IsSuccess)
                {
                    // The body must be a JSON array; JArray.Parse throws on anything else, and the
                    // catch reports it. Of the store entries, the first whose CustomerId equals
                    // customerId by exact string comparison is returned, and Result is null when
                    // none match.
                    JArray jArray = JArray.Parse(apiResult.JSONString);
                    List<LiveStoreDetails> liveStoreDetails = jArray.ToObject<List<LiveStoreDetails>>();
                    operationResult.Result = liveStoreDetails.FirstOrDefault(i => i.CustomerId == customerId);
                }
            }
            catch (Exception exception)
            {
                InternalException internalException = ExceptionHandler.Exception(exception, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.UnableToAccessServer, ErrorCode.AS_SendOTP);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
            }

            // This method has a single exit, so the failure, success and catch paths all return
            // the same operationResult here.
            return operationResult;
        }

        /// <summary>
        /// Send otp to sam
        /// </summary>
        /// <param name="otpValidationResponse">Response of otp validation</param>
        /// <param name="generateOtp">Generate otp</param>
        /// <param name="locationData">Location data</param>
        /// <param name="token">task cancellation token</param>
        /// <returns>Registration result</returns>
        public async Task<OperationResult<Evvevo.POS.Platform.Registration.Models.HelperModels.Registration>> SendOtp(OtpValidationResponse otpValidationResponse, GenerateOtp generateOtp, LocationData locationData, CancellationToken token)
        {
            OperationResult<Evvevo.POS.Platform.Registration.Models.HelperModels.Registration> operationResult = new OperationResult<Evvevo.POS.Platform.Registration.Models.HelperModels.Registration>();
            try
            {
                // Registers through secure_app_register.php. The body comes from
                // SerializeLocationInput. The headers come from GetAuthHeaders with the
                // Userauthtoken in otpValidationResponse and the configured CustomerId, not from
                // the agent headers the other SamUrl calls use. This overload therefore needs the
                // OtpValidationResponse type that VerifyOtp returns.
                var url = ConfigFileResolver.ConfigInfo.SamUrl + "/secure_app_register.php";

                // If locationData, generateOtp or otpValidationResponse is null, the member access
                // in SerializeLocationInput or on the next line throws. The catch returns that as
                // an AS_SendOTP error.
                var requestData = this.SerializeLocationInput(locationData, generateOtp, otpValidationResponse);
                var apiClient = new APIClient(url, AuthenticationType.None, HttpMethod.Post, AppSettings.WebReporter.AppType.GetAuthHeaders(otpValidationResponse.Userauthtoken, AppSettings.WebReporter.CustomerId), requestData);
                APIResult apiResult = await apiClient.GetAPIResultAsync(token, 2);
                if (apiResult.HasError && !apiResult.IsSuccess)
                {
                    operationResult.InternalException = apiResult.InternalException;
                }
                else if (apiResult.IsSuccess)
                {
                    // As in the login overload, the parsed Registration replaces the Registration
                    // property, so whichever overload ran last determines its value.
                    Evvevo.POS.Platform.Registration.Models.HelperModels.Registration samRegistration = JsonConvert.DeserializeObject<Evvevo.POS.Platform.Registration.Models.HelperModels.Registration>(apiResult.JSONString);
                    this.Registration = samRegistration;
                    operationResult.Result = this.Registration;
                    return operationResult;
                }

                return operationResult;
            }
            catch (Exception exception)
            {
                InternalException internalException = ExceptionHandler.Exception(exception, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.UnableToAccessServer, ErrorCode.AS_SendOTP);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }

        /// <summary>
        /// Verify otp
        /// </summary>
        /// <param name="otpValidation">Otp validation entered by store owner</param>
        /// <param name="generateOtp">Generate otp sent</param>
        /// <param name="token">task cancellation token</param>
        /// <returns>Otp resend object</returns>
        public async Task<OperationResult<OtpValidationResponse>> VerifyOtp(string otpValidation, GenerateOtp generateOtp, CancellationToken token)
        {
            Log.Info(" Inside Verifyotp ", MethodBase.GetCurrentMethod(), string.Empty);
            OperationResult<OtpValidationResponse> operationResult = new OperationResult<OtpValidationResponse>();
            try
            {
                // Posts to verify_otp.php with agent headers. The body from SerializeValidateInput
                // pairs the entered code with the device, email, mobile and product values taken
                // from generateOtp.
                var url = ConfigFileResolver.ConfigInfo.SamUrl + "/verify_otp.php";
                Dictionary<string, string> headers = AppSettings.WebReporter.AppType.GetAgentAuthHeaders();
                var requestData = this.SerializeValidateInput(otpValidation, generateOtp);
                var apiClient = new APIClient(url, AuthenticationType.None, HttpMethod.Post, headers, requestData);
                APIResult apiResult = await apiClient.GetAPIResultAsync(token, 2);
                if (apiResult.HasError && !apiResult.IsSuccess)
                {
                    operationResult.InternalException = apiResult.InternalException;
                }
                else if (apiResult.IsSuccess)
                {
                    // The verification response is returned without being stored on this instance,
                    // unlike the Registration and GenerateOtpResponse results. Callers have to
                    // keep it themselves to pass it to the secure SendOtp overload.
                    OtpValidationResponse samRegistration = JsonConvert.DeserializeObject<OtpValidationResponse>(apiResult.JSONString);
                    operationResult.Result = samRegistration;
                    return operationResult;
                }

                return operationResult;
            }
            catch (Exception exception)
            {
                // Failures in this method are reported with ErrorCode.AS_VerifyOTP.
                InternalException internalException = ExceptionHandler.Exception(exception, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.UnableToAccessServer, ErrorCode.AS_VerifyOTP);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }

        /// <summary>
        /// Get counter details async
        /// </summary>
        /// <param name="companyId">counter company id</param>
        /// <param name="locationId">location id</param>
        /// <param name="warehouseId">ware house id</param>
        /// <param name="token">task cancellation token</param>
        /// <returns>Counter details</returns>
        public async Task<OperationResult<CounterDetails>> GetCounterDetailsAsync(string companyId, string locationId, string warehouseId, CancellationToken token)
        {
            Log.Info(" Inside GetCounterDetailsAsync ", MethodBase.GetCurrentMethod(), string.Empty);
            OperationResult<CounterDetails> operationResult = new OperationResult<CounterDetails>();
            try
            {
                string url = string.Empty;
                // The query has two forms. With CustomRegisterValidation, the register is looked
                // up by this device's key and companyId is not used. For a base link X, DeviceId
                // D, locationId L and warehouseId W, the url is
                // Xregisters?q=registerKey==D&locationId=L&warehouseId=W. warehouseId is appended
                // only when locationId is non-empty.
                if (AppSettings.WebReporter.AppType.CustomRegisterValidation)
                {
                    url = string.Format(CultureInfo.InvariantCulture, "{0}{1}{2}", AppSettings.WebReporter.WebReporterAPILink, "registers?q=registerKey==", AppSettings.WebReporter.DeviceId);
                    url += !string.IsNullOrEmpty(locationId) ? "&locationId=" + locationId + (!string.IsNullOrEmpty(warehouseId) ? "&warehouseId=" + warehouseId : string.Empty) : string.Empty;
                }
                else
                {
                    // Otherwise the register list is filtered by companyId, locationId, status
                    // Inactive and addonType 4. For company 5 and location 7, the endpoint is
                    // registers?q=companyId==5,locationId==7,status==Inactive,addonType==4.
                    var endPoint = string.Format(
                    CultureInfo.InvariantCulture,
                    "registers?q=companyId=={0},locationId=={1},status=={2},addonType==4",
                    companyId,
                    locationId,
                    "Inactive");
                    url = string.Format(CultureInfo.InvariantCulture, "{0}{1}", AppSettings.WebReporter.WebReporterAPILink, endPoint);
                }

                // When AuthHeaders.GetAuthHeaders fails or returns no dictionary, the method stops
                // before any request is sent and passes that call's InternalException through.
                OperationResult<Dictionary<string, string>> authTokenResult = await AuthHeaders.GetAuthHeaders(false, string.Empty, string.Empty, string.Empty);
                if (authTokenResult.HasError || authTokenResult.Result == null)
                {
                    operationResult.InternalException = authTokenResult.InternalException;
                    return operationResult;
                }

                Dictionary<string, string> headers = authTokenResult.Result;
                APIClient apiClient = new APIClient(url, AuthenticationType.None, HttpMethod.Get, headers);
                APIResult apiResult = await apiClient.GetAPIResultAsync(token, 2);
                if (apiResult.HasError && !apiResult.IsSuccess)
                {
                    // A server error that carries an ErrorCode is stored in
                    // AppSettings.WebReporter.SalePostErrorCode instead of being returned. The
                    // caller then gets neither Result nor InternalException and must read that
                    // setting. Only errors without a code come back as InternalException.
                    if (apiResult.ErrorCode != null)
                    {
                        AppSettings.WebReporter.SalePostErrorCode = apiResult.ErrorCode;
                    }
                    else
                    {
                        operationResult.InternalException = apiResult.InternalException;
                    }
                }
                else if (apiResult.IsSuccess)
                {
                    this.CounterDetails = new CounterDetails();
                    // For ThirdPartyLoginAccess, a body that does not contain the text registers
                    // is read as a single-register ResultType and wrapped in a one-item list. Any
                    // other body is read directly as CounterDetails. The test is a plain substring
                    // check on the raw JSON.
                    if (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess && !apiResult.JSONString.Contains("registers"))
                    {
                        var register = JsonConvert.DeserializeObject<ResultType>(apiResult.JSONString);
                        List<Evvevo.POS.CoreHelper.DataBase.Models.Register> registers = new List<Evvevo.POS.CoreHelper.DataBase.Models.Register>();
                        registers.Add(register.Register);
                        this.CounterDetails.Registers = registers;

                        // After a single-register response, SalePostErrorCode takes the
                        // TransactionError code when no register came back and is cleared when one
                        // did. This call therefore also resets an earlier error once the register
                        // is found.
                        if (register?.Register == null)
                        {
                            AppSettings.WebReporter.SalePostErrorCode = register?.TransactionError.Code;
                        }
                        else
                        {
                            AppSettings.WebReporter.SalePostErrorCode = null;
                        }
                    }
                    else
                    {
                        // The freshly created CounterDetails is replaced here by the deserialized
                        // one. On both paths, the CounterDetails property holds exactly what is
                        // returned.
                        this.CounterDetails = JsonConvert.DeserializeObject<CounterDetails>(apiResult.JSONString);
                    }

                    operationResult.Result = this.CounterDetails;
                    return operationResult;
                }

                return operationResult;
            }
            catch (Exception exception)
            {
                // Failures in this method are reported with ErrorCode.AS_CounterDetails.
                InternalException internalException = ExceptionHandler.Exception(exception, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.UnableToAccessServer, ErrorCode.AS_CounterDetails);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;

                return operationResult;
            }
        }

        /// <summary>
        /// Post counter details async
        /// </summary>
        /// <param name="invoiceNumber">Invoice number</param>
        /// <param name="registerKey">Register key</param>
        /// <param name="token">task cancellation token</param>
        /// <returns> Returns post response</returns>
        public async Task<OperationResult<bool>> PostCounterDetailsAsync(long invoiceNumber, string registerKey, CancellationToken token)
        {
            OperationResult<bool> operationResult = new OperationResult<bool>();
            try
            {
                // Posts to registers?product=SQ with a body holding one registers entry that
                // carries invoiceNumber and registerKey, built by SerializeDemoRegisterInput.
                var url = string.Format(CultureInfo.InvariantCulture, "{0}{1}", AppSettings.WebReporter.WebReporterAPILink, "registers?product=SQ");
                OperationResult<Dictionary<string, string>> authTokenResult = await AuthHeaders.GetAuthHeaders(false, string.Empty, string.Empty, string.Empty);
                if (authTokenResult.HasError || authTokenResult.Result == null)
                {
                    operationResult.InternalException = authTokenResult.InternalException;
                    return operationResult;
                }

                Dictionary<string, string> headers = authTokenResult.Result;
                var requestData = this.SerializeDemoRegisterInput(invoiceNumber, registerKey);
                var apiClient = new APIClient(url, AuthenticationType.None, HttpMethod.Post, headers, requestData);
                APIResult apiResult = await apiClient.GetAPIResultAsync(token, 2);
                if (apiResult.HasError && !apiResult.IsSuccess)
                {
                    // Error code 4417 counts as success: Result is set to true and no exception is
                    // added. Any other error gives false plus the API's InternalException. The
                    // code is read with Convert.ToInt32, so a null ErrorCode counts as 0. Text
                    // that is not an integer throws and ends in the catch with
                    // InvoiceSequencePostFailed.
                    if (Convert.ToInt32(apiResult.ErrorCode, CultureInfo.InvariantCulture) == 4417)
                    {
                        operationResult.Result = true; //// Assigning the result as true to continue the logic
                    }
                    else
                    {
                        operationResult.Result = false;
                        operationResult.InternalException = apiResult.InternalException;
                    }
                }
                else
                {
                    // To handle the scenario when HTTP 200 status code is returned with failure status along with error code and description
                    JObject responseJson = (JObject)JsonConvert.DeserializeObject(apiResult.JSONString);
                    // A successful HTTP response can still carry a failure, so result.status in
                    // the body decides. Only a value equal to success after
                    // StringHelper.ConvertLower sets true; anything else leaves Result at false
                    // with no InternalException. A body without result or status throws into the
                    // catch.
                    JObject resultBody = (JObject)responseJson["result"];
                    if (StringHelper.ConvertLower(resultBody["status"].ToString()).Equals("success", StringComparison.Ordinal))
                    {
                        operationResult.Result = true; //// Assigning the result as true to continue the logic
                    }
                }

                return operationResult;
            }
            catch (Exception exception)
            {
                InternalException internalException = ExceptionHandler.Exception(exception, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.UnableToAccessServer, ErrorCode.InvoiceSequencePostFailed);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }

        /// <summary>
        /// Update register in live server async
        /// </summary>
        /// <param name="registerId">Register id</param>
        /// <param name="registerName">Register name</param>
        /// <param name="status">Status</param>
        /// <param name="token">Task cancellation token</param>
        /// <param name="registerKey">Register key</param>
        /// <param name="sessionId">Session id</param>
        /// <param name="considerforFullsync">whether to consider for full sync or not</param>
        /// <param name="locationId">location id</param>
        /// <param name="wareHouseId">warehouse id</param>
        /// <returns>Returns posted result</returns>
        public async Task<OperationResult<string>> PostCounterDetailsAsync(long registerId, string registerName, string status, CancellationToken token, string registerKey = null, long sessionId = 0, bool considerforFullsync = true, string locationId = null, string wareHouseId = null)
        {
            OperationResult<string> operationResult = new OperationResult<string>();
            try
            {
                // The update is a PUT to registers. For ThirdPartyLoginAccess,
                // isBranchRestricted=true is added to the query.
                var url = string.Format(CultureInfo.InvariantCulture, "{0}{1}", AppSettings.WebReporter.WebReporterAPILink, "registers");
                if (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
                {
                    url += "?isBranchRestricted=true" ;
                }

                // IsDeviceMapped is reset to "false" before the request. It stays "false" on every
                // path except the third-party success branch, which copies the server's
                // isDeviceMapped value.
                AppSettings.WebReporter.IsDeviceMapped = "false";

                OperationResult<Dictionary<string, string>> authTokenResult = await AuthHeaders.GetAuthHeaders(false, string.Empty, string.Empty, string.Empty);
                if (authTokenResult.HasError || authTokenResult.Result == null)
                {
                    operationResult.InternalException = authTokenResult.InternalException;
                    return operationResult;
                }

                Dictionary<string, string> headers = authTokenResult.Result;
                // The body shape depends on the app type flags (see SerializeLiveRegisterInput).
                // When omitted, registerKey, sessionId, locationId and wareHouseId are null, 0,
                // null and null.
                var requestData = this.SerializeLiveRegisterInput(registerId, registerName, status, registerKey, sessionId, locationId, wareHouseId);
                var apiClient = new APIClient(url, AuthenticationType.None, HttpMethod.Put, headers, requestData);
                APIResult apiResult = await apiClient.GetAPIResultAsync(token, 2);
                if (apiResult.HasError && !apiResult.IsSuccess)
                {
                    // Error codes containing ZAK, in any case, go to SalePostErrorCode and produce
                    // no InternalException. Other errors become a Common InternalException whose
                    // message joins the inner exception message with the API description. It keeps
                    // JRNEndDateMappingFailed when the API's exception carried that code and uses
                    // InvoiceSequencePostFailed otherwise.
                    if (StringHelper.Contains(apiResult.ErrorCode, "ZAK", StringComparison.OrdinalIgnoreCase))
                    {
                        AppSettings.WebReporter.SalePostErrorCode = apiResult.ErrorCode;
                    }
                    else
                    {
                        var exception = ExceptionHelper.CustomException(apiResult?.InternalException?.InnerException?.Message + " " + apiResult.Description);
                        operationResult.InternalException = ExceptionHandler.Exception(exception, exception.Message, string.Empty, string.Empty, string.Empty, InternalExceptionType.Common, apiResult?.InternalException?.ExceptionErrorCode == ErrorCode.JRNEndDateMappingFailed ? ErrorCode.JRNEndDateMappingFailed : ErrorCode.InvoiceSequencePostFailed, ExceptionType.ERROR, false);
                    }
                }
                else
                {
                    JObject responseJson = (JObject)JsonConvert.DeserializeObject(apiResult.JSONString);
                    JObject resultBody = (JObject)responseJson["result"];
                    // If the lowercased result object contains the text code anywhere, in a key or
                    // a value, the whole result JSON is returned as Result. This check runs before
                    // the status check. A caller can therefore receive a single id, an ids array
                    // or this raw object, and has to tell them apart.
                    if (StringHelper.Contains(StringHelper.ConvertLower(resultBody.ToString()), "code", StringComparison.Ordinal))
                    {
                        operationResult.Result = resultBody.ToString();
                    }
                    else if (StringHelper.ConvertLower(resultBody["status"].ToString()).Equals("success", StringComparison.Ordinal))
                    {
                        if (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
                        {
                            // On this path the body must include isDeviceMapped and ids; if either
                            // is missing, the ToString calls throw and the catch reports
                            // InvoiceSequencePostFailed.
                            var jsonArray = (JArray)resultBody["ids"];
                            JValue IsDeviceMapped = (JValue)resultBody["isDeviceMapped"];
                            AppSettings.WebReporter.IsDeviceMapped = IsDeviceMapped.ToString();
                            // FullSync is set and the configuration file rewritten only when
                            // considerforFullsync is true and the stored IsDeviceMapped text
                            // equals "false". Passing considerforFullsync false leaves the
                            // configuration file untouched.
                            if (considerforFullsync && AppSettings.WebReporter.IsDeviceMapped == "false")
                            {
                                ConfigFileResolver.ConfigInfo.FullSync = true;
                                ConfigFileResolver.WriteConfigurationFile();
                            }

                            AppSettings.WebReporter.SalePostErrorCode = null;
                            // Third-party callers receive the full ids array as JSON text, and
                            // SalePostErrorCode is cleared.
                            operationResult.Result = jsonArray.ToString();
                        }
                        else
                        {
                            // Other app types get only the id of the first element of ids. A
                            // status other than success leaves Result null with no exception.
                            var jsonArray = (JArray)resultBody["ids"];
                            operationResult.Result = jsonArray.First["id"].ToString();
                        }
                    }
                }

                return operationResult;
            }
            catch (Exception exception)
            {
                // Exceptions in this method use ErrorCode.InvoiceSequencePostFailed, the same code
                // as the demo-register post.
                InternalException internalException = ExceptionHandler.Exception(exception, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.UnableToAccessServer, ErrorCode.InvoiceSequencePostFailed);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }

        /// <summary>
        /// Get register details async to get the status
        /// </summary>
        /// <param name="registerKey">Register key</param>
        /// <param name="token">task cancellation token</param>
        /// <returns>Returns register</returns>
        public async Task<OperationResult<Evvevo.POS.CoreHelper.DataBase.Models.Register>> GetRegisterDetailsAsync(string registerKey, CancellationToken token)
        {
            OperationResult<Evvevo.POS.CoreHelper.DataBase.Models.Register> operationResult = new OperationResult<Evvevo.POS.CoreHelper.DataBase.Models.Register>();
            try
            {
                // registerKey is appended to the query without escaping, so key K gives a url
                // ending registers?q=registerKey==K.
                var url = string.Format(CultureInfo.InvariantCulture, "{0}{1}", AppSettings.WebReporter.WebReporterAPILink, "registers?q=registerKey==");
                url += registerKey;

                OperationResult<Dictionary<string, string>> authTokenResult = await AuthHeaders.GetAuthHeaders(false, string.Empty, string.Empty, string.Empty);
                if (authTokenResult.HasError || authTokenResult.Result == null)
                {
                    operationResult.InternalException = authTokenResult.InternalException;
                    return operationResult;
                }

                Dictionary<string, string> headers = authTokenResult.Result;
                APIClient apiClient = new APIClient(url, AuthenticationType.None, HttpMethod.Get, headers);
                APIResult apiResult = await apiClient.GetAPIResultAsync(token, 2);
                if (apiResult.HasError && !apiResult.IsSuccess)
                {
                    operationResult.InternalException = apiResult.InternalException;
                }
                else
                {
                    // Any result that is not a failure is parsed here, not only one with
                    // IsSuccess. The CounterDetails property is overwritten as a side effect.
                    // Result is the first register, or null when the parsed body has no Registers
                    // list.
                    this.CounterDetails = new CounterDetails();
                    this.CounterDetails = JsonConvert.DeserializeObject<CounterDetails>(apiResult.JSONString);
                    operationResult.Result = this.CounterDetails?.Registers?.First();
                }

                return operationResult;
            }
            catch (Exception exception)
            {
                InternalException internalException = ExceptionHandler.Exception(exception, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.UnableToAccessServer, ErrorCode.AS_GetRegisterDetails);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }

        /// <summary>
        /// Get register details async to get the status
        /// </summary>
        /// <param name="token">task cancellation token</param>
        /// <param name="isCallfromSync">is call from sync</param>
        /// <returns>Returns register</returns>
        public async Task<OperationResult<Evvevo.POS.CoreHelper.DataBase.Models.Register>> GetRegisterDetailsLiveAsync(CancellationToken token, bool isCallfromSync = false)
        {
            OperationResult<Evvevo.POS.CoreHelper.DataBase.Models.Register> operationResult = new OperationResult<Evvevo.POS.CoreHelper.DataBase.Models.Register>();
            try
            {
                var url = string.Format(CultureInfo.InvariantCulture, "{0}{1}", AppSettings.WebReporter.WebReporterAPILink, "registers/");
                url += AppSettings.WebReporter.RegisterId;
                if (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
                {
                    // For ThirdPartyLoginAccess, the query gets locationId only when LocationId is
                    // non-empty and differs from CompanyId's text. warehouseId follows the same
                    // rule, and isBranchRestricted=true is added only with locationId. With
                    // RegisterId 12, CompanyId 3, LocationId "8" and an empty WarehouseId, the url
                    // ends registers/12?locationId=8&isBranchRestricted=true; with LocationId "3"
                    // it ends registers/12.
                    url += !(AppSettings.WebReporter.CompanyId.ToString().Equals(AppSettings.WebReporter.LocationId) || string.IsNullOrEmpty(AppSettings.WebReporter.LocationId)) ? "?locationId=" + AppSettings.WebReporter.LocationId + (!(AppSettings.WebReporter.CompanyId.ToString().Equals(AppSettings.WebReporter.WarehouseId) || string.IsNullOrEmpty(AppSettings.WebReporter.WarehouseId)) ? "&warehouseId=" + AppSettings.WebReporter.WarehouseId : string.Empty) + "&isBranchRestricted=true" : string.Empty;
                }

                OperationResult<Dictionary<string, string>> authTokenResult = await AuthHeaders.GetAuthHeaders(false, string.Empty, string.Empty, string.Empty);
                if (authTokenResult.HasError || authTokenResult.Result == null)
                {
                    operationResult.InternalException = authTokenResult.InternalException;
                    return operationResult;
                }

                Dictionary<string, string> headers = authTokenResult.Result;
                APIClient apiClient = new APIClient(url, AuthenticationType.None, HttpMethod.Get, headers);
                APIResult apiResult = await apiClient.GetAPIResultAsync(token, 2);
                if (apiResult.HasError && !apiResult.IsSuccess)
                {
                    // On failure, the API's ErrorCode overwrites SalePostErrorCode, even when that
                    // code is null.
                    AppSettings.WebReporter.SalePostErrorCode = apiResult.ErrorCode;
                    operationResult.InternalException = apiResult.InternalException;
                }
                else
                {
                    // The body is read as ResultType. A found register refreshes RegisterName and
                    // LocationName in settings before the error-code rules below run.
                    var register = JsonConvert.DeserializeObject<ResultType>(apiResult.JSONString);
                    operationResult.Result = register.Register;
                    if (operationResult.Result != null)
                    {
                        AppSettings.WebReporter.RegisterName = operationResult.Result.Name;
                        AppSettings.WebReporter.LocationName = operationResult.Result.LocationName;
                    }

                    if (operationResult.Result == null)
                    {
                        // When no register comes back, SalePostErrorCode takes the
                        // TransactionError code from the response.
                        AppSettings.WebReporter.SalePostErrorCode = register?.TransactionError.Code;
                    }
                    else if (isCallfromSync)
                    {
                        // On a sync call with a found register, an Inactive status (any case) sets
                        // a ZAK code unless SalePostErrorCode already contains ZAK. The code is
                        // ZAK-1 when DeviceId differs from the register's RegisterKey and ZAK-4003
                        // when they match. If the code already contains ZAK or the register is not
                        // Inactive, the code is cleared. Outside sync, a found register always
                        // clears it.
                        if (!StringHelper.Contains(AppSettings.WebReporter.SalePostErrorCode, "ZAK", StringComparison.OrdinalIgnoreCase) && operationResult.Result.Status.Equals("Inactive", StringComparison.OrdinalIgnoreCase))
                        {
                            if (AppSettings.WebReporter.DeviceId != operationResult.Result.RegisterKey)
                            {
                                AppSettings.WebReporter.SalePostErrorCode = "ZAK-1";
                            }
                            else
                            {
                                AppSettings.WebReporter.SalePostErrorCode = "ZAK-4003";
                            }
                        }
                        else
                        {
                            AppSettings.WebReporter.SalePostErrorCode = null;
                        }
                    }
                    else
                    {
                        AppSettings.WebReporter.SalePostErrorCode = null;
                    }

                    // This only runs on the non-failure path. Once SalePostErrorCode ends up null,
                    // a SaleOrderPostErrorCode of exactly ZAK-7001 is cleared too, and other
                    // sale-order codes are left as they are.
                    if (AppSettings.WebReporter.SalePostErrorCode == null && AppSettings.WebReporter.SaleOrderPostErrorCode == "ZAK-7001")
                    {
                        AppSettings.WebReporter.SaleOrderPostErrorCode = null;
                    }
                }

                return operationResult;
            }
            catch (Exception exception)
            {
                InternalException internalException = ExceptionHandler.Exception(exception, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.UnableToAccessServer, ErrorCode.AS_GetRegisterDetails);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }

        /// <summary>
        /// Get live location details async
        /// </summary>
        /// <param name="token">task cancellation token</param>
        /// <returns>Returns location data</returns>
        public async Task<OperationResult<LocationData>> GetLiveLocationDetailsAsync(CancellationToken token)
        {
            OperationResult<LocationData> operationResult = new OperationResult<LocationData>();
            try
            {
                var headers = new Dictionary<string, string>();
                // The location lookup uses a fixed address rather than SamUrl or
                // WebReporterAPILink, and sends an empty header dictionary.
                var apiClient = new APIClient("https://iplocator.example/iplocator.php", AuthenticationType.None, HttpMethod.Get, headers);
                APIResult apiResult = await apiClient.GetAPIResultAsync(token, 2);
                // Here the failure test uses OR: any HasError or a missing IsSuccess counts as
                // failure, so the body is parsed only for a clean success.
                if (apiResult.HasError || !apiResult.IsSuccess)
                {
                    operationResult.InternalException = apiResult.InternalException;
                }
                else
                {
                    // The parsed LocationData has the type the secure SendOtp overload takes for
                    // its City, Country and StateName fields.
                    operationResult.Result = JsonConvert.DeserializeObject<LocationData>(apiResult.JSONString);
                }

                return operationResult;
            }
            catch (Exception exception)
            {
                // Failures in this method are reported with ErrorCode.AS_LocationFectchingError.
                InternalException internalException = ExceptionHandler.Exception(exception, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.UnableToAccessServer, ErrorCode.AS_LocationFectchingError);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }

        /// <summary>
        /// Create register in live server async
        /// </summary>
        /// <param name="registerName">Register name</param>
        /// <param name="status">Status</param>
        /// <param name="invoiceSequence">Invoice sequence</param>
        /// <param name="token">Task cancellation token</param>
        /// <returns>Returns posted result</returns>
        public async Task<OperationResult<string>> CreateRegisterLiveAsync(string registerName, string status, int invoiceSequence, CancellationToken token)
        {
            OperationResult<string> operationResult = new OperationResult<string>();
            try
            {
                // Creates a register with a POST to registers?product=GB, using the body from
                // GetCreateRegisterRequestData.
                var url = string.Format(CultureInfo.InvariantCulture, "{0}{1}", AppSettings.WebReporter.WebReporterAPILink, "registers?product=GB");
                OperationResult<Dictionary<string, string>> authTokenResult = await AuthHeaders.GetAuthHeaders(false, string.Empty, string.Empty, string.Empty);
                if (authTokenResult.HasError || authTokenResult.Result == null)
                {
                    operationResult.InternalException = authTokenResult.InternalException;
                    return operationResult;
                }

                Dictionary<string, string> headers = authTokenResult.Result;
                var requestData = this.GetCreateRegisterRequestData(registerName, status, invoiceSequence);
                var apiClient = new APIClient(url, AuthenticationType.None, HttpMethod.Post, headers, requestData);
                APIResult apiResult = await apiClient.GetAPIResultAsync(token, 2);
                if (apiResult.HasError && !apiResult.IsSuccess)
                {
                    // Error 4417 becomes a RegisterPostFailed exception whose message asks for the
                    // named counter to be made inactive. Other errors build a message from the
                    // inner exception and the description, and pick JRNEndDateMappingFailed or
                    // InvoiceSequencePostFailed as the register update does. Convert.ToInt32
                    // treats a null ErrorCode as 0; a non-numeric one throws into the catch.
                    if (Convert.ToInt32(apiResult.ErrorCode, CultureInfo.InvariantCulture) == 4417)
                    {
                        var exception = ExceptionHelper.CustomException(apiResult.Description + ". Kindly inactive the counter " + registerName + " and proceed.");
                        operationResult.InternalException = ExceptionHandler.Exception(exception, exception.Message, string.Empty, string.Empty, string.Empty, InternalExceptionType.Common, ErrorCode.RegisterPostFailed, ExceptionType.ERROR, false);
                    }
                    else
                    {
                        var exception = ExceptionHelper.CustomException(apiResult?.InternalException?.InnerException?.Message + ". " + apiResult.Description + ". Kindly inactive the register and proceed.");
                        operationResult.InternalException = ExceptionHandler.Exception(exception, exception.Message, string.Empty, string.Empty, string.Empty, InternalExceptionType.Common, apiResult?.InternalException?.ExceptionErrorCode == ErrorCode.JRNEndDateMappingFailed ? ErrorCode.JRNEndDateMappingFailed : ErrorCode.InvoiceSequencePostFailed, ExceptionType.ERROR, false);
                    }
                }
                else
                {
                    var responseJson = (JObject)JsonConvert.DeserializeObject(apiResult.JSONString);
                    var resultBody = (JObject)responseJson["result"];
                    // When result.status is success, the first entry of ids supplies the new
                    // register id. Otherwise Result stays null and no exception is set.
                    if (StringHelper.ConvertLower(resultBody["status"].ToString()).Equals("success", StringComparison.Ordinal))
                    {
                        var jsonArray = (JArray)resultBody["ids"];
                        operationResult.Result = jsonArray.First["id"].ToString();
                    }
                }

                return operationResult;
            }
            catch (Exception exception)
            {
                // Exceptions in this method use ErrorCode.RegisterPostFailed.
                InternalException internalException = ExceptionHandler.Exception(exception, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.UnableToAccessServer, ErrorCode.RegisterPostFailed);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }

        /// <summary>
        /// Get customer details by customer id async
        /// </summary>
        /// <param name="customerId">Customer id</param>
        /// <param name="token">Task cancellation token</param>
        /// <returns>Returns customer details</returns>
        public async Task<OperationResult<CustomerDetails>> GetCustomerDetailsByCustomerIdAsync(string customerId, CancellationToken token)
        {
            OperationResult<CustomerDetails> operationResult = new OperationResult<CustomerDetails>();
            try
            {
                // Customer info is requested with a POST that has no body. purpose=cust_info and
                // the unescaped customer id are placed in the query string of
                // license_automation.php.
                var url = string.Format(CultureInfo.InvariantCulture, "{0}{1}{2}", ConfigFileResolver.ConfigInfo.SamUrl, "/license_module/license_automation.php?purpose=cust_info&cust_id=", customerId);
                Dictionary<string, string> headers = AppSettings.WebReporter.AppType.GetAgentAuthHeaders();
                APIClient client = new APIClient(url, AuthenticationType.None, HttpMethod.Post, headers);
                APIResult apiResult = await client.GetAPIResultAsync(token, 2);
                if (apiResult.HasError && !apiResult.IsSuccess)
                {
                    operationResult.InternalException = apiResult.InternalException;
                }
                else
                {
                    // The response text held in JSONString is deserialized as XML into
                    // CustomerDetails by XmlSerializer, not parsed as JSON.
                    XmlSerializer serializer = new XmlSerializer(typeof(CustomerDetails));
                    var stream = new MemoryStream();
                    var writer = new StreamWriter(stream);
                    writer.Write(apiResult.JSONString);
                    writer.Flush();
                    // Flush pushes the buffered text into the stream, which leaves it positioned
                    // at its end. Position is reset to 0 so the reader starts at the first
                    // character instead of seeing no data.
                    stream.Position = 0;
                    StreamReader reader = new StreamReader(stream);
                    CustomerDetails customerDetails = (CustomerDetails)serializer.Deserialize(reader);
                    // Only the first comma-separated entry of each field is kept, so an EmailId of
                    // first,second yields first. No other CustomerDetails field is copied into the
                    // returned object.
                    operationResult.Result = new CustomerDetails()
                    {
                        EmailId = customerDetails?.EmailId.Split(',')?.FirstOrDefault(),
                        MobileNumber = customerDetails?.MobileNumber.Split(',')?.FirstOrDefault()
                    };
                }

                return operationResult;
            }
            catch (Exception exception)
            {
                InternalException internalException = ExceptionHandler.Exception(exception, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.UnableToAccessServer, ErrorCode.GetCustomerDetailsFailed);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }

        /// <summary>
        /// Write register detail to sqlite
        /// </summary>
        /// <param name="register">Register object</param>
        /// <param name="syncEngine">Sync engine</param>
        /// <param name="cancellationToken">task cancellation token</param>
        /// <returns>Returns posted register</returns>
        public async Task<OperationResult<bool>> WriteRegisterDetails(Evvevo.POS.CoreHelper.DataBase.Models.Register register, SyncEngine.Helpers.SyncEngine syncEngine, CancellationToken cancellationToken)
        {
            // Nothing in this method is awaited, so the whole write runs synchronously on the
            // calling thread, including waiting for the lock, before the returned task completes.
            OperationResult<bool> operationResult = new OperationResult<bool>();
            try
            {
                // The lock is taken on the shared SQLiteConnection, so this write is serialized
                // with any other code that locks the same object. InsertOrReplaceWithChildren with
                // recursive true writes the register and its related child objects inside one
                // transaction.
                lock (syncEngine.SQLiteConnection)
                {
                    syncEngine.SQLiteConnection.RunInTransaction(() =>
                    {
                        syncEngine.SQLiteConnection.InsertOrReplaceWithChildren(register, true);
                    });

                    syncEngine.SQLiteConnection.Commit();
                }

                // Result becomes true only when the transaction finished without an exception.
                // Failures leave it false and carry DatabaseWriteFailed.
                operationResult.Result = true;
            }
            catch (Exception exception)
            {
                InternalException internalException = ExceptionHandler.Exception(exception, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.Data, ErrorCode.DatabaseWriteFailed);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
            }

            return operationResult;
        }

        /// <summary>
        /// Reads the first OutletLocationDetails row from the SyncEngine's SQLite table, or null
        /// when the table is empty. It is virtual, so a subclass can supply the row another way.
        /// The body runs synchronously despite the async signature, and a read failure is returned
        /// as DatabaseReadFailed.
        /// </summary>
        public virtual async Task<OperationResult<OutletLocationDetails>> GetLocationDetailsAsync(SyncEngine.Helpers.SyncEngine syncEngine, CancellationToken token)
        {
            OperationResult<OutletLocationDetails> operationResult = new OperationResult<OutletLocationDetails>();

            try
            {
                operationResult.Result = syncEngine.SQLiteConnection.Table<OutletLocationDetails>()?.FirstOrDefault();
            }
            catch (Exception exception)
            {
                InternalException internalException = ExceptionHandler.Exception(exception, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.Data, ErrorCode.DatabaseReadFailed);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }

            return operationResult;
        }

        /// <summary>
        /// Stores one OutletLocationDetails row and its children the same way WriteRegisterDetails
        /// stores a register: under the connection lock and inside a transaction. Insert-or-replace
        /// overwrites an existing row with the same primary key instead of failing.
        /// </summary>
        public async Task<OperationResult<bool>> WriteLocationDetails(OutletLocationDetails outletLocationDetails, SyncEngine.Helpers.SyncEngine syncEngine, CancellationToken cancellationToken)
        {
            OperationResult<bool> operationResult = new OperationResult<bool>();
            try
            {
                lock (syncEngine.SQLiteConnection)
                {
                    syncEngine.SQLiteConnection.RunInTransaction(() =>
                    {
                        syncEngine.SQLiteConnection.InsertOrReplaceWithChildren(outletLocationDetails, true);
                    });

                    syncEngine.SQLiteConnection.Commit();
                }

                operationResult.Result = true;
            }
            catch (Exception exception)
            {
                InternalException internalException = ExceptionHandler.Exception(exception, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.Data, ErrorCode.DatabaseWriteFailed);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
            }

            return operationResult;
        }

        /// <summary>
        /// Removes every OutletLocationDetails row in one transaction under the connection lock.
        /// After it succeeds, GetLocationDetailsAsync returns null until WriteLocationDetails
        /// stores a row again. Failures are returned as DatabaseDeleteFailed.
        /// </summary>
        public async Task<OperationResult<bool>> DeleteLocationDetailsTable(SyncEngine.Helpers.SyncEngine syncEngine, CancellationToken token)
        {
            OperationResult<bool> operationResult = new OperationResult<bool>();

            try
            {
                lock (syncEngine.SQLiteConnection)
                {
                    syncEngine.SQLiteConnection.RunInTransaction(() =>
                    {
                        syncEngine.SQLiteConnection.DeleteAll<OutletLocationDetails>();
                    });

                    syncEngine.SQLiteConnection.Commit();
                }

                operationResult.Result = true;
                return operationResult;
            }
            catch (Exception exception)
            {
                InternalException internalException = ExceptionHandler.Exception(exception, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.Data, ErrorCode.DatabaseDeleteFailed);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }

        /// <summary>
        /// Serialize location input
        /// </summary>
        /// <param name="locationData">Location data</param>
        /// <param name="generateOtp">Generate otp</param>
        /// <param name="otpValidationResponse">Otp validation response</param>
        /// <returns>Return serialize location input</returns>
        private string SerializeLocationInput(LocationData locationData, GenerateOtp generateOtp, OtpValidationResponse otpValidationResponse)
        {
            // Builds the secure registration body from several sources. City, country and state
            // come from the location lookup. Contact and product fields come from generateOtp, and
            // the verification Status goes into the GenerateOtp field. App version and device id
            // come from settings, and InstalledByContact is always sent empty.
            var location = new LocationDetail()
            {
                AppVersion = AppSettings.WebReporter.AppVersion,
                City = locationData.City,
                Country = locationData.Country,
                StateName = locationData.StateName,
                Vertical = AppSettings.WebReporter.AppVersion,
                DeviceId = AppSettings.WebReporter.DeviceId,
                EmailId = generateOtp.EmailId,
                GenerateOtp = otpValidationResponse.Status,
                InstalledByContact = string.Empty,
                MobileNumber = generateOtp.MobileNumber,
                MobileOs = generateOtp.MobileOs,
                ProductCode = generateOtp.ProductCode
            };

            return JsonConvert.SerializeObject(location);
        }

        /// <summary>
        /// Serialize validate input
        /// </summary>
        /// <param name="oneTimePassword">One time password</param>
        /// <param name="generateOtp">Generate otp</param>
        /// <returns>Returns serialize validate input</returns>
        private string SerializeValidateInput(string oneTimePassword, GenerateOtp generateOtp)
        {
            // ConfirmCode is the typed code converted to a long by IntHelper.ConvertLong.
            // VerifyFrom is fixed to secureMobileApp and RequiredAuthToken is always sent as true.
            var location = new OtpValidation()
            {
                ConfirmCode = IntHelper.ConvertLong(oneTimePassword),
                DeviceId = generateOtp.DeviceId,
                EmailId = generateOtp.EmailId,
                MobileNumber = generateOtp.MobileNumber,
                ProductCode = generateOtp.ProductCode,
                VerifyFrom = "secureMobileApp",
                RequiredAuthToken = true
            };

            return JsonConvert.SerializeObject(location);
        }

        /// <summary>
        /// Serialize demo register input
        /// </summary>
        /// <param name="invoiceSequence">Invoice sequence</param>
        /// <param name="registerKey">Register key</param>
        /// <returns>Converted string</returns>
        private string SerializeDemoRegisterInput(long invoiceSequence, string registerKey)
        {
            // The resulting object has a single key, registers, holding a one-element array with
            // invoiceSequence and registerKey. A null registerKey is written as a JSON null rather
            // than being dropped.
            JObject jObject = new JObject(
                new JProperty(
                    new JProperty("registers", new JArray(
                            new JObject(
                                new JProperty("invoiceSequence", invoiceSequence),
                                new JProperty("registerKey", registerKey))))));
            return jObject.ToString();
        }

        /// <summary>
        /// Serialize live register input
        /// </summary>
        /// <param name="registerId">Register Id</param>
        /// <param name="registerName">Register name</param>
        /// <param name="statusView">Status of the register</param>
        /// <param name="registerKey">Register key</param>
        /// <param name="sessionId">Session id</param>
        /// <param name="locationId">location id</param>
        /// <param name="wareHouseId">warehouse id</param>
        /// <returns>Converted string</returns>
        private string SerializeLiveRegisterInput(long registerId, string registerName, string statusView, string registerKey, long sessionId, string locationId, string wareHouseId)
        {
            JObject jObject = null;
            // CustomRegisterValidation is tested first and wins when both flags are set; it sends
            // a single register object under the key register. The other two forms send a
            // one-element registers array and differ only in their last field. The third-party
            // form carries sessionId, while the default form carries deviceUUID from settings and
            // no sessionId.
            if (AppSettings.WebReporter.AppType.CustomRegisterValidation)
            {
                jObject = new JObject(
                    new JProperty(
                       "register", new JObject(
                                new JProperty("id", registerId),
                                new JProperty("name", registerName),
                                new JProperty("status", statusView),
                                new JProperty("registerKey", registerKey),
                                new JProperty("locationId", locationId),
                                new JProperty("warehouseId", wareHouseId),
                                new JProperty("sessionId", sessionId))));
            }
            else if (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
            {
                jObject = new JObject(
                    new JProperty(
                            new JProperty("registers", new JArray(
                            new JObject(
                                    new JProperty("id", registerId),
                                    new JProperty("name", registerName),
                                    new JProperty("status", statusView),
                                    new JProperty("registerKey", registerKey),
                                    new JProperty("locationId", locationId),
                                    new JProperty("warehouseId", wareHouseId),
                                    new JProperty("sessionId", sessionId))))));
            }
            else
            {
                jObject = new JObject(
                    new JProperty(
                            new JProperty("registers", new JArray(
                            new JObject(
                                    new JProperty("id", registerId),
                                    new JProperty("name", registerName),
                                    new JProperty("status", statusView),
                                    new JProperty("registerKey", registerKey),
                                    new JProperty("locationId", locationId),
                                    new JProperty("warehouseId", wareHouseId),
                                    new JProperty("deviceUUID", AppSettings.WebReporter.DeviceId))))));
            }

            return jObject.ToString();
        }

        /// <summary>
        /// Get create register request data
        /// </summary>
        /// <param name="registerName">Register name</param>
        /// <param name="status">Register status</param>
        /// <param name="invoiceSequence">Invoice sequence</param>
        /// <returns>Returns register data</returns>
        private string GetCreateRegisterRequestData(string registerName, string status, int invoiceSequence)
        {
            // The new register uses CompanyId as its locationId and has an explicit null
            // registerKey, with deviceUUID from settings. No id is sent; the server's id comes
            // back in the response's ids array, which CreateRegisterLiveAsync reads.
            JObject jObject = new JObject(
                new JProperty(
                            new JProperty("registers", new JArray(
                            new JObject(
                                    new JProperty("name", registerName),
                                    new JProperty("invoiceSequence", invoiceSequence),
                                    new JProperty("status", status),
                                    new JProperty("locationId", AppSettings.WebReporter.CompanyId),
                                    new JProperty("registerKey", null),
                                    new JProperty("deviceUUID", AppSettings.WebReporter.DeviceId))))));
            return jObject.ToString();
        }
    }
}
