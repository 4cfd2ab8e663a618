/*
 * Loads every product category combination matching the given sph, cyl and addi values from the
 * reporting API, following its paging. GetProductCatCombination fetches the first page, reads
 * TotalPages from it, then requests pages 2 through TotalPages in order and appends their entries.
 * GetProductCatCombinations builds and sends each single request and returns null whenever the
 * call does not succeed. Exceptions are logged and returned in the OperationResult rather than
 * thrown.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.Platform.SyncEngine.Client;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using Newtonsoft.Json;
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
    public class ProductCategoryProcessor
    {

        public virtual async Task<OperationResult<List<ProductCatCombination>>> GetProductCatCombination(string sph, string cyl, string addi, CancellationToken token)
        {
            OperationResult<List<ProductCatCombination>> result = new OperationResult<List<ProductCatCombination>>();
            try
            {
                ResultType resultType = await GetProductCatCombinations(sph, cyl, addi, token);
                // If the first page fails, Result is null and no more pages are requested. If the
                // first page carries no list, later pages are still fetched but nothing can be
                // added.
                result.Result = resultType?.ProductCatCombination?.ToList();
                if (resultType != null && resultType.TotalPages > 1)
                {
                    // Example: with TotalPages of 3, the method fetches page=2 and page=3 after
                    // the first call, each holding up to 1000 entries. A page that returns null is
                    // left out of the list.
                    for (int i = 2; i <= resultType.TotalPages; i++)
                    {
                        var pageQuery = "page=" + i;
                        ResultType resultTypeNew = await GetProductCatCombinations(sph, cyl, addi, token, true, pageQuery);
                        if (resultTypeNew != null && result.Result != null)
                        {
                            result.Result.AddRange(resultTypeNew.ProductCatCombination);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, "", "", "", InternalExceptionType.ServerAccessProcess, ErrorCode.ProductCatCombination, ExceptionType.ERROR);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
            }
            return result;
        }

        private async Task<ResultType> GetProductCatCombinations(string sph, string cyl, string addi, CancellationToken token, bool isPageQuery = false, string pageQuery = null)
        {
            // Null inputs become empty strings, and every value is percent-escaped so characters
            // such as '+' or spaces reach the server as given.
            sph = Uri.EscapeDataString(sph ?? string.Empty);
            cyl = Uri.EscapeDataString(cyl ?? string.Empty);
            addi = Uri.EscapeDataString(addi ?? string.Empty);
            string host = string.Format(CultureInfo.InvariantCulture, "{0}{1}?sph={2}&cyl={3}&addi={4}&{5}", AppSettings.WebReporter.WebReporterAPILink, "productCatCombination", sph, cyl, addi, "limit=" + 1000);
            // Paged requests add the page term after the fixed limit, for example
            // ...&limit=1000&page=2.
            if (isPageQuery)
            {
                host = string.Format(CultureInfo.InvariantCulture, "{0}{1}?sph={2}&cyl={3}&addi={4}&{5}&{6}", AppSettings.WebReporter.WebReporterAPILink, "productCatCombination", sph, cyl, addi, "limit=" + 1000, pageQuery);
            }
            // Authentication uses the configured key in the X-Auth-Token header instead of headers
            // from AuthHeaders.
            Dictionary<string, string> headers = new Dictionary<string, string>()
            {
                { "X-Auth-Token", AppSettings.WebReporter.AthuenticationKey }
            };
            APIClient client = new APIClient(host, AuthenticationType.Token, HttpMethod.Get, headers, null);
            APIResult json = await client.GetAPIResultAsync(token);
            // Any unsuccessful or erroring reply is reported as null, which the caller treats as a
            // missing page.
            if (json.IsSuccess && !json.HasError)
            {
                return JsonConvert.DeserializeObject<ResultType>(json.JSONString);
            }
            return null;
        }
    }

}
