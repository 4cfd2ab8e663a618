/*
 * Fetches location data from the web reporter API through three GET requests: the location list,
 * the outlet location details list, and one outlet location by id. Each method joins the
 * configured API link with a relative path, gets auth headers, sends the request through an
 * APIClient using OAuth, and deserializes the JSON body into a wrapper type whose list or item
 * becomes the result. Failures are not thrown to the caller. They come back as the
 * InternalException of the returned OperationResult, either passed through from the header or API
 * call or built in the catch block.
 */
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Platform.Registration.Models.HelperModels;
using Evvevo.POS.Platform.SyncEngine.Client;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Settings;
using System.Net.Http;
using System.Threading;
using Evvevo.POS.Core.Domain.Interfaces;
using System.Globalization;

namespace Evvevo.POS.Platform.Registration.BusinessAccess
{
    public class LocationProcessor
    {
        public virtual async Task<OperationResult<List<Location>>> GetLocationList(CancellationToken token)
        {
            OperationResult<List<Location>> operationResult = new OperationResult<List<Location>>();
            Log.Info("Inside GetLocation", MethodBase.GetCurrentMethod());
            try
            {
                // Asks for at most 1000 locations in one request. The query string starts here so
                // that the optional filter below can be appended with '&'.
                string locationUrl = "locations?limit=1000";
                // When third-party login access is on, the request is narrowed with an extra
                // tax_return_type filter. AppType is read without a null check, so a null AppType
                // throws and ends in the catch block.
                if(AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
                {
                    locationUrl += "&tax_return_type=in_gst_return";
                }
                // Nothing is inserted between the base link and the path, so any separator must
                // already be part of the configured link. With the filter on, the path part is
                // locations?limit=1000&tax_return_type=in_gst_return.
                var host = string.Format(CultureInfo.InvariantCulture, "{0}{1}",
                    AppSettings.WebReporter.WebReporterAPILink, locationUrl);

                OperationResult<Dictionary<string, string>> authTokenResult = await AuthHeaders.GetAuthHeaders(false);
                // Either an error flag or a missing header dictionary stops the request before any
                // HTTP call. The auth result's InternalException is copied as is, and Result stays
                // unset.
                if (authTokenResult.HasError || authTokenResult.Result == null)
                {
                    operationResult.InternalException = authTokenResult.InternalException;
                    return operationResult;
                }

                var headers = authTokenResult.Result;

                var client = new APIClient(host, AuthenticationType.OAuth, HttpMethod.Get, headers);
                APIResult result = await client.GetAPIResultAsync(token, timer: 2);

                // A result counts as an error only when it is not also marked successful. A result
                // with both HasError and IsSuccess falls to the next branch and is deserialized as
                // data.
                if (result.HasError && !result.IsSuccess)
                {
                    operationResult.InternalException = result.InternalException;
                }
                else if (result.IsSuccess)
                {
                    // The body must be an object that wraps the list. If it deserializes to null,
                    // reading Locations throws and the catch block reports it, so no empty result
                    // is returned.
                    LocationDetails details = JsonConvert.DeserializeObject<LocationDetails>(result.JSONString);
                    operationResult.Result = details.Locations;
                    return operationResult;
                }
                // Reached after an error, and also when the API result has neither HasError nor
                // IsSuccess set. In that case the caller gets neither a Result nor an
                // InternalException.
                return operationResult;
            }
            catch (Exception ex)
            {
                // Any exception, including JSON parse failures and the null dereferences above, is
                // wrapped with the RegistrationGetLocation32 code, logged and returned. Nothing is
                // rethrown.
                InternalException internalexception = ExceptionHandler.Exception(ex, string.Empty, string.Empty, string.Empty,
                    string.Empty, InternalExceptionType.Common, ErrorCode.RegistrationGetLocation32, exceptionType: ExceptionType.ERROR);
                Log.Error(internalexception, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalexception;
                return operationResult;
            }
        }

        /// <summary>
        /// Same flow as GetLocationList, but against the locationDetails endpoint and without the
        /// third-party filter. It returns the root object's LocationDetails list.
        /// </summary>
        public virtual async Task<OperationResult<List<OutletLocationDetails>>> GetOutletLocationList(CancellationToken token)
        {
            OperationResult<List<OutletLocationDetails>> operationResult = new OperationResult<List<OutletLocationDetails>>();
            Log.Info("Inside GetLocation", MethodBase.GetCurrentMethod());
            try
            {
                var host = string.Format(CultureInfo.InvariantCulture, "{0}{1}",
                    AppSettings.WebReporter.WebReporterAPILink, "locationDetails?limit=1000");

                OperationResult<Dictionary<string, string>> authTokenResult = await AuthHeaders.GetAuthHeaders(false);
                if (authTokenResult.HasError || authTokenResult.Result == null)
                {
                    operationResult.InternalException = authTokenResult.InternalException;
                    return operationResult;
                }

                var headers = authTokenResult.Result;

                var client = new APIClient(host, AuthenticationType.OAuth, HttpMethod.Get, headers);
                APIResult result = await client.GetAPIResultAsync(token, timer: 2);

                if (result.HasError && !result.IsSuccess)
                {
                    operationResult.InternalException = result.InternalException;
                }
                else if (result.IsSuccess)
                {
                    OutletLocationDetailsRoot details = JsonConvert.DeserializeObject<OutletLocationDetailsRoot>(result.JSONString);
                    operationResult.Result = details.LocationDetails;
                    return operationResult;
                }
                return operationResult;
            }
            catch (Exception ex)
            {
                InternalException internalexception = ExceptionHandler.Exception(ex, string.Empty, string.Empty, string.Empty,
                    string.Empty, InternalExceptionType.Common, ErrorCode.RegistrationGetLocation32, exceptionType: ExceptionType.ERROR);
                Log.Error(internalexception, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalexception;
                return operationResult;
            }
        }
        public virtual async Task<OperationResult<OutletLocationDetails>> GetOutletLocationById(string locatonId, CancellationToken token)
        {
            OperationResult<OutletLocationDetails> operationResult = new OperationResult<OutletLocationDetails>();
            Log.Info("Inside GetLocation", MethodBase.GetCurrentMethod());
            try
            {
                var host = string.Format(CultureInfo.InvariantCulture, "{0}{1}",
                    AppSettings.WebReporter.WebReporterAPILink, "locationDetails");

                // The id is appended as given. For id 42 the path becomes locationDetails/42, and
                // a null id yields locationDetails/ because concatenating null adds nothing.
                host += "/" + locatonId;

                OperationResult<Dictionary<string, string>> authTokenResult = await AuthHeaders.GetAuthHeaders(false);
                if (authTokenResult.HasError || authTokenResult.Result == null)
                {
                    operationResult.InternalException = authTokenResult.InternalException;
                    return operationResult;
                }

                var headers = authTokenResult.Result;

                var client = new APIClient(host, AuthenticationType.OAuth, HttpMethod.Get, headers);
                APIResult result = await client.GetAPIResultAsync(token, timer: 2);

                if (result.HasError && !result.IsSuccess)
                {
                    operationResult.InternalException = result.InternalException;
                }
                else if (result.IsSuccess)
                {
                    ResultType details = JsonConvert.DeserializeObject<ResultType>(result.JSONString);
                    operationResult.Result = details.OutletLocationDetails;
                    return operationResult;
                }
                return operationResult;
            }
            catch (Exception ex)
            {
                InternalException internalexception = ExceptionHandler.Exception(ex, string.Empty, string.Empty, string.Empty,
                    string.Empty, InternalExceptionType.Common, ErrorCode.RegistrationGetLocation32, exceptionType: ExceptionType.ERROR);
                Log.Error(internalexception, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalexception;
                return operationResult;
            }
        }
    }
}
