/*
 * Fetches gift vouchers from the web reporter API and wraps them in an OperationResult, so callers
 * check Result or InternalException instead of catching. A GET request carries the authentication
 * key as a header, and the JSON body is deserialized into ResultType. Any exception is logged and
 * reported as a network error.
 */
using System.Threading;
using System.Threading.Tasks;
using Evvevo.POS.Core.Common;
using System;
using System.Collections.Generic;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using Evvevo.POS.Core.Exceptions;
using System.Reflection;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Core;
using Evvevo.POS.CoreHelper.DataBase;
using SQLiteNetExtensions.Extensions;
using Evvevo.POS.DataAccess;
using System.Net.Http;
using Evvevo.POS.Platform.SyncEngine.Client;
using Evvevo.POS.Core.Settings;
using Newtonsoft.Json;

namespace Evvevo.POS.Platform.Payment.BusinessAccess
{
    public class GiftVoucherProcessor
    {
        public virtual async Task<OperationResult<IEnumerable<GiftVoucher>>> GetGiftVouchersAsync(CancellationToken token = default)
        {
            OperationResult<IEnumerable<GiftVoucher>> returnResult = new OperationResult<IEnumerable<GiftVoucher>>();
            try
            {
                // The query string asks the server for at most 1000 vouchers.
                string host = AppSettings.WebReporter.WebReporterAPILink + "giftVouchers?limit=1000";
                Dictionary<string, string> headers = new Dictionary<string, string>
                {
                    { "X-Auth-Token", AppSettings.WebReporter.AthuenticationKey }
                };
                APIClient client = new APIClient(host, AuthenticationType.None, HttpMethod.Get, headers, null);
                var result = await client.GetAPIResultAsync(CancellationToken.None, 2, false, false, true);
                // Error details are copied only when the call both reports an error and is not
                // successful. If it reports neither, Result and InternalException both stay unset.
                if (result.HasError && !result.IsSuccess)
                {
                    returnResult.InternalException = result.InternalException;
                }
                else if (result.IsSuccess)
                {
                    // An empty body or a "No record available" message counts as an empty list,
                    // not an error.
                    var noRecordsCheck = string.IsNullOrEmpty(result.JSONString) || result.JSONString.Contains("No record available");
                    if (noRecordsCheck)
                    {
                        returnResult.Result = new List<GiftVoucher>();
                        return returnResult;
                    }
                    var results = JsonConvert.DeserializeObject<ResultType>(result.JSONString);

                    // If the JSON deserializes to null, Result stays null rather than an empty
                    // list.
                    if (results != null)
                    {
                        returnResult.Result = results.GiftVoucher;
                    }

                    return returnResult;
                }
            }
            catch (Exception exc)
            {
                // Any failure is treated as a server-access problem with a network error code.
                InternalException internalException = ExceptionHandler.Exception(exc, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.UnableToAccessServer, ErrorCode.NetworkError);
                Log.Error(internalException, MethodInfo.GetCurrentMethod());
                returnResult.InternalException = internalException;
            }
            return returnResult;
        }
    }
}
