/*
 * Fetches the live stock figure for one item code from a remote stock lookup endpoint and returns
 * it in an OperationResult<double>, reporting failures through InternalException instead of
 * throwing them. The request URL is the given domain followed by a fixed path and the item code.
 * The JSON reply is read as an items array, and the stock value comes from its first element.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.Platform.SyncEngine.Client;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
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
    public class LiveStockCheck
    {
        public virtual async Task<OperationResult<double>> GetLiveStockAsync(string domainName, long itemCode, SyncEngine syncEngine, CancellationToken token)
        {
            Log.Info(" Inside Live Stock ", MethodBase.GetCurrentMethod(), "");
            OperationResult<double> result = new OperationResult<double>();

            try
            {
                // domainName is put in front of the path as it is, so it must already hold the
                // scheme, the host and a trailing separator. The item code is written as its
                // decimal digits.
                string host = string.Format(CultureInfo.InvariantCulture, "{0}WebReporter/ecom/stockLookUp/getItems?searchTag={1}", domainName, itemCode);

                Dictionary<string, string> headers = new Dictionary<string, string>();

                APIClient client = new APIClient(host, AuthenticationType.Token, HttpMethod.Get, headers, null);

                APIResult apiResult = await client.GetAPIResultAsync(CancellationToken.None);

                // An error reply copies the client's exception. A reply flagged as neither success
                // nor error falls through and returns the result with its default Result of 0 and
                // no exception.
                if (apiResult.HasError && !apiResult.IsSuccess)
                {
                    result.InternalException = apiResult.InternalException;
                }
                else if (apiResult.IsSuccess)
                {
                    var obj = (JObject)JsonConvert.DeserializeObject(apiResult.JSONString);
                    string res = obj["items"].ToString();
                    var items = JArray.Parse(res);
                    // Only the first item is read. If items is empty this is null, the indexing
                    // below throws, and the catch turns that into an error result.
                    var trendsArray = items.Children().FirstOrDefault();
                    var stockValue = trendsArray["stock"];
                    double value = (double)stockValue;
                    result.Result = value;
                    return result;
                }
                return result;
            }
            catch (Exception ex)
            {
                // Network failures and parsing failures both end here and are logged under the
                // live stock error code.
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, "", "", "", InternalExceptionType.ServerAccessProcess, ErrorCode.CL_LiveStockProcessError, ExceptionType.ERROR);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }
        }
    }
}
