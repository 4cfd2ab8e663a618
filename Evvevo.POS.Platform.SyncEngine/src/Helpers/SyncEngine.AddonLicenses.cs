/*
 * Checks two add-on licences against the web reporter's addonLicenseDetails endpoint and records
 * the outcome in the shared AppSettings.WebReporter flags. Each licence method builds a one-entry
 * JSON body with a target code, posts it with the current auth headers, reads the expiry date and
 * add-on name from the first returned id entry, and compares that date with today. Both methods
 * only write settings and never throw: any failure is logged and the flags keep whatever the
 * method set before the failure. The file also adds a lazy Batch extension over a single shared
 * enumerator and a class holding one Register.
 */
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Platform.SyncEngine.Client;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Core.Common;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Linq;
using System.Globalization;

namespace Evvevo.POS.Platform.SyncEngine.Helpers
{
    public partial class SyncEngine
    {   
       
        /// <summary>
        /// Sets ShowDONumberInSalesCart, IsDOLicenseExpired and DOLicenseExpiredContent from the
        /// server's answer for the DO add-on.
        /// </summary>
        public async Task GetDOAddonLicenseDetails(CancellationToken token)
        {
            // Cleared first, so an exception before the response arrives leaves the DO number
            // hidden.
            AppSettings.WebReporter.ShowDONumberInSalesCart = false;

            try
            {
                var data = new Dictionary<string, object>();
                var addons = new List<object>();

                // The target code is sent as a JSON string here, while the EFT method sends its
                // code as a JSON number.
                addons.Add(new { target_code = "757" });

                // The body serialises as {"addonLicenseDetails":[{"target_code":"757"}]}.
                data.Add("addonLicenseDetails", addons);

                string strdata = JsonConvert.SerializeObject(data);

                // The API link is joined directly to the path with no separator added, so the
                // configured link must already end where the path begins.
                string URLString = string.Format(CultureInfo.InvariantCulture, "{0}{1}?isResponseRequired=true", AppSettings.WebReporter.WebReporterAPILink, "addonLicenseDetails");

                // The awaited call returns a wrapper whose Result holds the headers; it is not a
                // blocking Task.Result.
                var authorization = await AuthHeaders.GetAuthHeaders().ConfigureAwait(false);

                var headers = authorization.Result;

                APIClient client = new APIClient(URLString, AuthenticationType.None, HttpMethod.Post, headers, strdata);

                APIResult apiResult = await client.GetAPIResultAsync(token, 2).ConfigureAwait(false);

                // Reflects transport success only, so a response with IsSuccess and HasError both
                // true still shows the DO number while skipping the expiry check below.
                AppSettings.WebReporter.ShowDONumberInSalesCart = apiResult.IsSuccess;

                if (apiResult.IsSuccess && !apiResult.HasError)
                {
                    string jsonString = apiResult.JSONString;

                    if (!jsonString.IsNullOrEmpty())
                    {
                        ResultRoot resultRoot = JsonConvert.DeserializeObject<ResultRoot>(jsonString);

                        DateTime currentDate = DateTime.Today;
                        DateTime? expiryDate = null;
                        var result = resultRoot.Result;

                        if (result != null)
                        {
                            var ids = result.Ids;

                            if (ids != null)
                            {
                                // Only the first id entry is read; any further entries in the
                                // response are ignored.
                                var firstOrDefault = ids.FirstOrDefault();
                                if (firstOrDefault != null)
                                {
                                    var data2 = firstOrDefault.Data;
                                    if (data2 != null)
                                    {
                                        var expiryDateText = data2.ExpiryDate;
                                        if (expiryDateText != null)
                                        {
                                            expiryDate = DateHelper.ToDate(expiryDateText);
                                        }
                                    }
                                }
                            }
                        }

                        // A missing or null expiry date counts as today, which is not earlier than
                        // today, so the licence is treated as valid and IsDOLicenseExpired becomes
                        // false.
                        DateTime expiryDate2 = expiryDate ?? DateTime.Today;

                        // Compares calendar dates only: an expiry of yesterday at any time marks
                        // the licence expired, while an expiry of today does not.
                        if (expiryDate2.Date < currentDate.Date)
                        {
                            AppSettings.WebReporter.IsDOLicenseExpired = true;
                            // The add-on name becomes the expiry message; it falls back to an
                            // empty string when any level of the response is null.
                            string dOLicenseExpiredContent = null;
                            var result2 = resultRoot.Result;
                            if (result2 != null)
                            {
                                var ids2 = result2.Ids;
                                if (ids2 != null)
                                {
                                    var firstOrDefault2 = ids2.FirstOrDefault();
                                    if (firstOrDefault2 != null)
                                    {
                                        var data3 = firstOrDefault2.Data;
                                        if (data3 != null)
                                        {
                                            dOLicenseExpiredContent = data3.AddonName;
                                        }
                                    }
                                }
                            }
                            if (dOLicenseExpiredContent == null)
                            {
                                dOLicenseExpiredContent = string.Empty;
                            }
                            AppSettings.WebReporter.DOLicenseExpiredContent = dOLicenseExpiredContent;
                        }
                        else
                        {
                            AppSettings.WebReporter.IsDOLicenseExpired = false;
                        }
                    }
                    else
                    {
                        // A successful call with an empty body undoes the true set above, so the
                        // DO number is shown only when a body was returned.
                        AppSettings.WebReporter.ShowDONumberInSalesCart = false;
                    }
                }
            }
            catch (Exception ex)
            {
                // Cancellation through token also lands here and is logged like any other error
                // instead of being passed to the caller.
                InternalException internalException = ExceptionHandler.Exception(ex);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
            }
        }
        /// <summary>
        /// Same request and expiry logic as the DO method, but it writes only IsEFTLicenseExpired
        /// and EFTLicenseExpiredContent and never touches ShowDONumberInSalesCart.
        /// </summary>
        public async Task GetEFTAddonLicenseDetails(CancellationToken token)
        {
            // Starts as not expired, so a failed call, an error result or an empty body all leave
            // the EFT licence treated as valid.
            AppSettings.WebReporter.IsEFTLicenseExpired = false;

            try
            {
                var data = new Dictionary<string, object>();
                var addons = new List<object>();

                // Serialises as a JSON number, giving
                // {"addonLicenseDetails":[{"target_code":933}]}.
                addons.Add(new { target_code = 933 });

                data.Add("addonLicenseDetails", addons);

                string strdata = JsonConvert.SerializeObject(data);

                string URLString = string.Format(CultureInfo.InvariantCulture, "{0}{1}?isResponseRequired=true", AppSettings.WebReporter.WebReporterAPILink, "addonLicenseDetails");

                var authorization = await AuthHeaders.GetAuthHeaders().ConfigureAwait(false);

                var headers = authorization.Result;

                APIClient client = new APIClient(URLString, AuthenticationType.None, HttpMethod.Post, headers, strdata);

                APIResult apiResult = await client.GetAPIResultAsync(token, 2).ConfigureAwait(false);

                if (apiResult.IsSuccess && !apiResult.HasError)
                {
                    string jsonString = apiResult.JSONString;

                    if (!jsonString.IsNullOrEmpty())
                    {
                        ResultRoot resultRoot = JsonConvert.DeserializeObject<ResultRoot>(jsonString);

                        DateTime currentDate = DateTime.Today;
                        DateTime? expiryDate = null;
                        var result = resultRoot.Result;

                        if (result != null)
                        {
                            var ids = result.Ids;
                            if (ids != null)
                            {
                                var firstOrDefault = ids.FirstOrDefault();
                                if (firstOrDefault != null)
                                {
                                    var data2 = firstOrDefault.Data;
                                    if (data2 != null)
                                    {
                                        var expiryDateText = data2.ExpiryDate;
                                        if (expiryDateText != null)
                                        {
                                            expiryDate = DateHelper.ToDate(expiryDateText);
                                        }
                                    }
                                }
                            }
                        }
                        // Falls back to today when no expiry date is parsed, so the result is not
                        // expired.
                        var expiryDate2 = expiryDate ?? DateTime.Today;

                        if (expiryDate2.Date < currentDate.Date)
                        {
                            AppSettings.WebReporter.IsEFTLicenseExpired = true;
                            string eFTLicenseExpiredContent = null;
                            var result2 = resultRoot.Result;
                            if (result2 != null)
                            {
                                var ids2 = result2.Ids;
                                if (ids2 != null)
                                {
                                    var firstOrDefault2 = ids2.FirstOrDefault();
                                    if (firstOrDefault2 != null)
                                    {
                                        var data3 = firstOrDefault2.Data;
                                        if (data3 != null)
                                        {
                                            eFTLicenseExpiredContent = data3.AddonName;
                                        }
                                    }
                                }
                            }
                            if (eFTLicenseExpiredContent == null)
                            {
                                eFTLicenseExpiredContent = string.Empty;
                            }
                            // EFTLicenseExpiredContent is written only on this expired path and
                            // keeps its earlier value otherwise.
                            AppSettings.WebReporter.EFTLicenseExpiredContent = eFTLicenseExpiredContent;
                        }
                        else
                        {
                            AppSettings.WebReporter.IsEFTLicenseExpired = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
            }
        }
    }
    /// <summary>
    /// Sequence helpers used to split work into fixed-size chunks.
    /// </summary>
    public static class EnumerableExtensions
    {
        /// <summary>
        /// Splits source into consecutive chunks of at most batchSize elements, produced lazily;
        /// each chunk must be fully enumerated, in order, before the next is requested, because all
        /// chunks advance the same enumerator.
        /// </summary>
        public static IEnumerable<IEnumerable<T>> Batch<T>(this IEnumerable<T> source,
                                                           int batchSize)
        {
            // Each outer MoveNext positions the enumerator on a chunk's first element, and the
            // inner iterator then consumes the rest of that chunk; for 1..7 with batchSize 3 this
            // yields [1,2,3], [4,5,6], [7].
            using (var enumerator = source.GetEnumerator())
                while (enumerator.MoveNext())
                    yield return YieldBatchElements(enumerator, batchSize - 1);
        }

        /// <summary>
        /// batchSize here counts the elements after the current one, so Batch passes one less than
        /// the chunk size.
        /// </summary>
        private static IEnumerable<T> YieldBatchElements<T>(IEnumerator<T> source, int batchSize)
        {
            yield return source.Current;
            // With a remainder of 2 the loop yields two more elements; it stops early when the
            // source runs out, and a batchSize of zero or less makes every chunk a single element.
            for (int i = 0; i < batchSize && source.MoveNext(); i++)
                yield return source.Current;
        }
    }
    /// <summary>
    /// Holds a single Register under a Register property.
    /// </summary>
    public class Wrapper
    {
        public Register Register { get; set; }
    }
}
