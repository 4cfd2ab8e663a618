/*
 * Fetches optical prescription and EMR details from the web reporter REST API for printing.
 * GetPrescriptionByCustomerIdAsync and GetCustomerDetailsByEmrSearchAsync each build a URL from
 * AppSettings.WebReporter.WebReporterAPILink, send a GET with the X-Auth-Token header, and
 * deserialise the reply into ResultType. GetPrescriptionListAsync calls the prescription fetch and
 * returns only its detail lines. No state is shared between calls. Exceptions are logged and
 * returned in InternalException tagged with ErrorCode.OPT_PRESCRIPTION_GET_FAIL rather than
 * thrown.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.Platform.SyncEngine.Client;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace Evvevo.POS.DataAccess.BusinessAccess
{
    public class OptPrescriptionProcessor
    {
        /// <summary>
        /// This method is used to Getting OptPrescription details for printing
        /// </summary>
        /// <param name="customerId">TO get customerId for Api</param>
        /// <param name="token"></param>
        /// <returns>Return Operation Result of OptPrescriptionDtl</returns>
        public virtual async Task<OperationResult<List<OptPrescriptionDtl>>> GetPrescriptionListAsync(string customerId, CancellationToken token)
        {
            OperationResult<List<OptPrescriptionDtl>> getPrescriptionOperationResult = new OperationResult<List<OptPrescriptionDtl>>();

            try
            {
                // Reuses GetPrescriptionByCustomerIdAsync, so the URL, headers and parsing are
                // defined only there.
                OperationResult<OptPrescription> prescriptionResult = await GetPrescriptionByCustomerIdAsync(customerId, token);

                // An error from the inner call is passed on unchanged. Because HasError is checked
                // first, a failed fetch never also returns detail lines.
                if (prescriptionResult.HasError)
                    getPrescriptionOperationResult.InternalException = prescriptionResult.InternalException;

                else if (prescriptionResult.Result?.PrescriptionDtls?.Count > 0)
                {
                    // A missing prescription, null details or an empty list leaves Result null
                    // rather than an empty list, so callers must test for null.
                    getPrescriptionOperationResult.Result = prescriptionResult.Result.PrescriptionDtls;
                }
            }
            catch (Exception ex)
            {

                // Tagged with the same OPT_PRESCRIPTION_GET_FAIL code that the other two methods
                // use, so callers cannot tell from the code which call failed.
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, exceptionErrorCode: ErrorCode.OPT_PRESCRIPTION_GET_FAIL);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                getPrescriptionOperationResult.InternalException = internalException;
                return getPrescriptionOperationResult;
            }

            return getPrescriptionOperationResult;
        }


        /// <summary>
        /// This method is used to Getting OptPrescription for printing
        /// </summary>
        /// <param name="customerId">TO get customerId for Api</param>
        /// <param name="token"></param>
        /// <returns>Return Operation Result of OptPrescription</returns>
        public virtual async Task<OperationResult<OptPrescription>> GetPrescriptionByCustomerIdAsync(string customerId, CancellationToken token)
        {
            OperationResult<OptPrescription> operationResult = new OperationResult<OptPrescription>();

            try
            {
                // customerId is inserted as a path segment without escaping. For example,
                // customerId C100 gives {link}optPrescription/C100.
                string host = string.Format(CultureInfo.InvariantCulture, "{0}{1}/{2}", AppSettings.WebReporter.WebReporterAPILink, "optPrescription", customerId);

                Dictionary<string, string> headers = new Dictionary<string, string>() { { "X-Auth-Token", AppSettings.WebReporter.AthuenticationKey } };

                APIClient client = new APIClient(host, AuthenticationType.CustomToken, HttpMethod.Get, headers);

                APIResult result = await client.GetAPIResultAsync(CancellationToken.None);

                // When HasError and IsSuccess are both true or both false, neither branch runs and
                // the method falls through to the final return with an empty result.
                if (result.HasError && !result.IsSuccess)
                    operationResult.InternalException = result.InternalException;

                else if (result.IsSuccess)
                {
                    // Uses default serializer settings, unlike the job order reads, so JSON nulls
                    // are assigned as null.
                    var results = Newtonsoft.Json.JsonConvert.DeserializeObject<ResultType>(result.JSONString);

                    if (results != null)
                    {
                        // Result is the reply's OptPrescription object, which may itself be null.
                        operationResult.Result = results.OptPrescription;
                    }

                    return operationResult;
                }
            }
            catch (Exception ex)
            {

                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, exceptionErrorCode: ErrorCode.OPT_PRESCRIPTION_GET_FAIL);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }

            return operationResult;
        }


        /// <summary>
        /// This method is used to Gettingthe Emr detail for printing
        /// </summary>
        /// <param name="customerId">TO get customerId for Api</param>
        /// <param name="token"></param>
        /// <returns>Return Operation Result of OptEmrDetail</returns>
        public virtual async Task<OperationResult<OptEmrDetail>> GetCustomerDetailsByEmrSearchAsync(string customerId, CancellationToken token)
        {
            OperationResult<OptEmrDetail> operationResult = new OperationResult<OptEmrDetail>();
            try
            {
                // Searches by mrno equal to customerId, e.g. {link}optEmrDetails?q=mrno==C100. The
                // value is not URL-encoded.
                string host = string.Format(CultureInfo.InvariantCulture, "{0}{1}?q=mrno=={2}", AppSettings.WebReporter.WebReporterAPILink, "optEmrDetails", customerId);

                Dictionary<string, string> headers = new Dictionary<string, string>() { { "X-Auth-Token", AppSettings.WebReporter.AthuenticationKey } };

                APIClient client = new APIClient(host, AuthenticationType.CustomToken, HttpMethod.Get, headers);

                APIResult result = await client.GetAPIResultAsync(CancellationToken.None);

                if (result.HasError && !result.IsSuccess)
                    operationResult.InternalException = result.InternalException;

                else if (result.IsSuccess)
                {
                    var results = Newtonsoft.Json.JsonConvert.DeserializeObject<ResultType>(result.JSONString);
                    if (results != null)
                    {
                        // Only the first match is returned. A null UniqueEmrDetail or an empty
                        // list leaves Result null.
                        operationResult.Result = results.UniqueEmrDetail?.FirstOrDefault();
                    }

                    return operationResult;
                }
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, exceptionErrorCode: ErrorCode.OPT_PRESCRIPTION_GET_FAIL);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }

            // Reached when the flags matched neither branch, returning no Result and no exception.
            return operationResult;
        }
    }
}
