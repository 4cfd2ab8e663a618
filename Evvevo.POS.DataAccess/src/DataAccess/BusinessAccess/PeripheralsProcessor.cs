/*
 * Talks to the local peripherals program's HTTP configuration API to read and save its
 * configuration and to list its serial ports. Each method builds the URL as host, colon, port and
 * a fixed path, so host must include the scheme; for example, host H and port P give
 * H:P/api/configurations. Calls go through APIClient with no authentication and an empty header
 * set, and JSON is converted with Newtonsoft.Json. Failures are reported in
 * OperationResult.InternalException rather than thrown, and the methods are virtual, so subclasses
 * can replace them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.Platform.SyncEngine.Client;
using Newtonsoft.Json;

namespace Evvevo.POS.DataAccess.BusinessAccess
{
    public class PeripheralsProcessor
    {
        /// <summary>
        /// Returns the deserialized configuration on success. A failed or error response copies its
        /// InternalException. A successful response with an empty body leaves both Result and
        /// InternalException null, so callers must check Result for null.
        /// </summary>
        public virtual async Task<OperationResult<PeripheralsConfiguration>> GetConfigurations(string host, string port, CancellationToken cancellationToken)
        {
            var tResult = new OperationResult<PeripheralsConfiguration>();

            try
            {
                var endpoint = string.Format(CultureInfo.InvariantCulture,  "{0}:{1}{2}", host, port, "/api/configurations");

				var headers = new Dictionary<string, string>();

                var client = new APIClient(endpoint, AuthenticationType.None, HttpMethod.Get, headers, null);
				var result = await client.GetAPIResultAsync(cancellationToken);

                if (!result.IsSuccess || result.HasError)
                {
                    tResult.InternalException = result.InternalException;
                }
                else if (result.IsSuccess && !string.IsNullOrEmpty(result.JSONString))
                {
                    var configuration = JsonConvert.DeserializeObject<PeripheralsConfiguration>(result.JSONString);
                    tResult.Result = configuration;
                }
            }
            catch (Exception exception)
            {
                // Exceptions, including JSON parse failures, are tagged ErrorCode.MissingDB, as in
                // the other methods here.
                var pexception = ExceptionHandler.Exception(exception, string.Empty, "", "", "", InternalExceptionType.Application, ErrorCode.MissingDB, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(pexception, MethodBase.GetCurrentMethod());
                tResult.InternalException = pexception;
            }

            return tResult;
        }

        /// <summary>
        /// Serializes the whole configuration as the POST body. Result becomes true only on a
        /// successful response, and any returned body is ignored. On failure Result stays false and
        /// InternalException is taken from the response.
        /// </summary>
        public virtual async Task<OperationResult<bool>> PostConfigurations(string host, string port, PeripheralsConfiguration peripheralsConfiguration, CancellationToken cancellationToken)
        {
            var tResult = new OperationResult<bool> { Result = false };

            try
            {
                var endpoint = string.Format(CultureInfo.InvariantCulture, "{0}:{1}{2}", host, port, "/api/configurations");
                var requestData = JsonConvert.SerializeObject(peripheralsConfiguration);

                var headers = new Dictionary<string, string>();

                var client = new APIClient(endpoint, AuthenticationType.None, HttpMethod.Post, headers, requestData);
                var result = await client.GetAPIResultAsync(cancellationToken);

                if (!result.IsSuccess || result.HasError)
                {
                    tResult.InternalException = result.InternalException;
                }
                else if (result.IsSuccess )
                {
                    tResult.Result = result.IsSuccess;
                }
            }
            catch (Exception exception)
            {
                var pexception = ExceptionHandler.Exception(exception, string.Empty, "", "", "", InternalExceptionType.Application, ErrorCode.MissingDB, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(pexception, MethodBase.GetCurrentMethod());
                tResult.InternalException = pexception;
            }

            return tResult;
        }

        /// <summary>
        /// Follows the same flow as GetConfigurations, with the listports action in the query
        /// string. The reply is parsed as SerialPortDetails, and a successful empty body gives a
        /// null Result with no error.
        /// </summary>
        public virtual async Task<OperationResult<SerialPortDetails>> GetSerialPorts(string host, string port, CancellationToken cancellationToken)
        {
            var tResult = new OperationResult<SerialPortDetails>();

            try
            {
                var endpoint = string.Format(CultureInfo.InvariantCulture, "{0}:{1}{2}", host, port, "/api/configurations?action=listports");

				var headers = new Dictionary<string, string>();

                var client = new APIClient(endpoint, AuthenticationType.None, HttpMethod.Get, headers, null);
				var result = await client.GetAPIResultAsync(cancellationToken);

                if (!result.IsSuccess || result.HasError)
                {
                    tResult.InternalException = result.InternalException;
                }
                else if (result.IsSuccess && !string.IsNullOrEmpty(result.JSONString))
                {
                    var configuration = JsonConvert.DeserializeObject<SerialPortDetails>(result.JSONString);
                    tResult.Result = configuration;
                }
            }
            catch (Exception exception)
            {
                var pexception = ExceptionHandler.Exception(exception, string.Empty, "", "", "", InternalExceptionType.Application, ErrorCode.MissingDB, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(pexception, MethodBase.GetCurrentMethod());
                tResult.InternalException = pexception;
            }

            return tResult;
        }
    }
}
