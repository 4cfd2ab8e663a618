/*
 * Sends a batch of sales to the web reporter's e-invoice sync endpoint and returns the server's
 * reply wrapped in an OperationResult. The sales are serialized to JSON and posted with the
 * organization's service key in the X-Auth-Token header. A successful response is deserialized
 * into ServiceSalesResult. Failures, whether reported by the client or thrown, are logged and
 * stored on InternalException instead of propagating, so callers inspect the result rather than
 * catch.
 */
namespace Evvevo.POS.DataAccess.DBAccess.DataAccess
{
    using Evvevo.POS.Core.Common;
    using Evvevo.POS.Core.Exceptions;
    using Evvevo.POS.Core.Settings;
    using Evvevo.POS.CoreHelper.DataBase.Models;
    using Evvevo.POS.Platform.SyncEngine.Client;
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;
    using System.Net.Http;
    using System.Reflection;
    using System.Threading;
    using System.Threading.Tasks;

    public class SalesServiceRepositry
    {
        /// <summary>
        /// Posts the integration server sales async.
        /// </summary>
        /// <param name="integrationServerSales">The sales to post.</param>
        /// <param name="token">The token.</param>
        /// <returns>
        /// The result of posting the sales
        /// </returns>
        public virtual async Task<OperationResult<ServiceSalesResult>> PostSalesAsync(ServiceSales integrationServerSales, CancellationToken token)
        {
            OperationResult<ServiceSalesResult> result = new OperationResult<ServiceSalesResult>();

            try
            {
                var output = JsonConvert.SerializeObject(integrationServerSales);
                var host = AppSettings.WebReporter.WebReporterURlWithoutExtension + "/tfa/fiji/e-invoice/sync-bill";
                Dictionary<string, string> headers = new Dictionary<string, string>
                {
                    { "X-Auth-Token", AppSettings.WebReporter.ConfigurationFactory.Organization.ServiceAuthKey }
                };
                var client = new APIClient(host, AuthenticationType.None, HttpMethod.Post, headers, output);
                var json = await client.GetAPIResultAsync(token);
                // Both flags are checked because a response can report success yet still carry an
                // error; only when neither fails is the body parsed.
                if (json.IsSuccess && !json.HasError)
                {
                    var res = json.JSONString;
                    var serviceSalesResult = JsonConvert.DeserializeObject<ServiceSalesResult>(res);
                    result.Result = serviceSalesResult;
                }
                else
                {
                    Log.Error(json.InternalException);
                    result.InternalException = json.InternalException;
                }
                // On the failure branch Result stays unset, so callers tell the outcomes apart by
                // InternalException.
                return result;
            }
            catch (Exception ex)
            {
                // Any exception from serialization, the request or deserialization ends here,
                // including one raised by cancellation, and is returned rather than rethrown.
                var internalException = ExceptionHandler.Exception(ex);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }
        }
    }
}
