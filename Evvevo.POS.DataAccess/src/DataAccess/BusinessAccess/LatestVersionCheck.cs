/*
 * Looks up the newest compatible build from a licensing endpoint, downloads it, and reads the base
 * product's name and version from the web reporter. GetWebReporterVersion fills a
 * BaseProductDetails whose ProductName and ProductVersion are the inputs GetLatestVersionInfo
 * expects. GetLatestVersionInfo produces a LatestVersionDetails (version, URL, force flag), which
 * is what DownloadLatestUpdate consumes. For the non-third-party path, GetLatestVersionInfo turns
 * the base product name and version into query values through GetProductCode and
 * FormatProductVersion. Each public method catches exceptions and reports them, like failed
 * responses, through OperationResult.InternalException.
 */
namespace Evvevo.POS.DataAccess.BusinessAccess
{
    using Evvevo.POS.Core.Common;
    using Evvevo.POS.Core.Domain.Interfaces;
    using Evvevo.POS.Core.Exceptions;
    using Evvevo.POS.Core.Settings;
    using Evvevo.POS.CoreHelper.DataBase.Models;
    using Evvevo.POS.CoreHelper.HelperModels;
    using Evvevo.POS.Platform.SyncEngine.Client;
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
    /// <summary>
    /// Class for getting latest version checkup
    /// </summary>
    public class LatestVersionCheck
    {
        /// <summary>
        /// Task for getting latest version that needs to be updated in applciaiton
        /// </summary>
        /// <param name="baseProductDetails">Need to Pass Base product details details</param>
        /// <param name="token">token</param>
        /// <param name="skipForcePatchCheck">True/False</param>
        /// <returns>Returns latest version</returns>
        public virtual async Task<OperationResult<LatestVersionDetails>> GetLatestVersionInfo(IBaseProductDetails baseProductDetails, CancellationToken token, bool skipForcePatchCheck = false)
        {
            Log.Info($" Inside GetLoginInfo ", MethodBase.GetCurrentMethod());
            var operationResult = new OperationResult<LatestVersionDetails>();

            try
            {
                string url;
                string host;

                // When third-party login access is on, the query carries no base product code or
                // version and is sent to the web reporter link instead of the configured SAM URL.
                if (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
                {
                    url = string.Format(
                       CultureInfo.InvariantCulture,
                       "/license_module/get_latest_version_url.php?customer_id={0}&product_code={1}&type=compatible",
                       AppSettings.WebReporter.CustomerId,
                       ConfigFileResolver.ConfigInfo.ProductCode);
                    host = AppSettings.WebReporter.WebReporterLink + url;
                }
                else
                {
                    // An unrecognised product name gives a null code, which string.Format writes
                    // as an empty value, so the query ends up with an empty base_product_code. An
                    // exception thrown while formatting the version ends in the catch block below.
                    var productCode = GetProductCode(baseProductDetails.ProductName);
                    var formatedVersion = FormatProductVersion(baseProductDetails.ProductName, baseProductDetails.ProductVersion);
                    url = string.Format(
                       CultureInfo.InvariantCulture,
                       "/license_module/get_latest_version_url.php?customer_id={0}&product_code={1}&type=compatible&base_product_code={2}&base_version={3}",
                       AppSettings.WebReporter.CustomerId,
                       ConfigFileResolver.ConfigInfo.ProductCode,
                       productCode,
                       formatedVersion);
                    host = ConfigFileResolver.ConfigInfo.SamUrl + url;
                }
                Log.Info("URL" + host, MethodBase.GetCurrentMethod());

                var headers = AppSettings.WebReporter.AppType.GetAgentAuthHeaders();

                var client = new APIClient(host, AuthenticationType.PlainText, HttpMethod.Get, headers);
                var result = await client.GetAPIResultAsync(token);

                // On failure only InternalException is set and Result stays unset; control then
                // reaches the final return at the end of the method.
                if (!result.IsSuccess || result.HasError)
                {
                    operationResult.InternalException = result.InternalException;
                }
                else if (result.IsSuccess)
                {
                    var version = string.Empty;
                    var latestUrl = string.Empty;
                    var forcePatch = false;

                    if (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
                    {
                        // The third-party response is read as loose JSON. A response lacking
                        // either the "version" or "url" key throws here and is reported through
                        // the catch block.
                        JObject json = JObject.Parse(result.JSONString);
                        version = json["version"].ToString();
                        latestUrl = json["url"].ToString();
                    }
                    else if (!string.IsNullOrEmpty(result.JSONString))
                    {
                        var latestVersion = JsonConvert.DeserializeObject<LatestVersionRoot>(result.JSONString);
                        version = latestVersion.Version;
                        latestUrl = latestVersion.Url;
                        // The base product code is worked out again so it can be matched against
                        // the per-product entries in the response.
                        var productCode = GetProductCode(baseProductDetails.ProductName);
                        // The skipForcePatchCheck flag lets a caller ignore forced-upgrade entries
                        // and take the plain latest version and URL.
                        if (!skipForcePatchCheck && latestVersion.ProductDetails != null && latestVersion.ProductDetails.Any())
                        {
                            // The first entry whose code matches wins. If the product name was
                            // unrecognised, the code is null and only an entry with a null
                            // ProductCode can match.
                            var productDetails = latestVersion.ProductDetails.FirstOrDefault(i => i.ProductCode == productCode);

                            // A forced upgrade replaces the newest version with the entry's
                            // minimum version and download path. For example, latest "7.3" with a
                            // forced minimum "7.1" returns version "7.1", the download path for
                            // 7.1, and ForcePatch true.
                            if (productDetails != null && productDetails.ForceUpgrade)
                            {
                                forcePatch = true;
                                version = productDetails.MinimumVersion;
                                latestUrl = productDetails.DownloadPath;
                            }
                        }
                    }
                    operationResult.Result = new LatestVersionDetails
                    {
                        Version = version,
                        Url = latestUrl,
                        ForcePatch = forcePatch
                    };

                    return operationResult;
                }
            }
            catch (Exception ex)
            {
                // Any exception, including JSON parse errors and substring errors from version
                // formatting, is mapped to UnableToAccessServer.
                var internalException = ExceptionHandler.Exception(ex, string.Empty, "", "", "", InternalExceptionType.UnableToAccessServer);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }

            return operationResult;
        }

        /// <summary>
        /// Task for checking the a latest version is available and download the source from CDN
        /// </summary>
        /// <param name="latestVersionDetails">Need to pass url</param>
        /// <param name="token">token</param>
        /// <returns>Returns String</returns>
        public virtual async Task<OperationResult<string>> DownloadLatestUpdate(LatestVersionDetails latestVersionDetails, CancellationToken token)
        {
            Log.Info("Inside Get Latest version", MethodBase.GetCurrentMethod());
            var operationResult = new OperationResult<string>();

            try
            {
                // The URL comes straight from a LatestVersionDetails, normally the one
                // GetLatestVersionInfo returned, which may be a forced-upgrade download path.
                var host = latestVersionDetails.Url;

                // The download request is sent with an empty header collection, so no agent or
                // auth headers go with it.
                var headers = new Dictionary<string, string>();

                var client = new APIClient(host, AuthenticationType.PlainText, HttpMethod.Get, headers);
                // The version has its dots removed before it is passed to the client, so "7.1.2"
                // becomes "712".
                var result = await client.DownloadForLargeFile(latestVersionDetails.Version.Replace(".", string.Empty), token);

                if (!result.IsSuccess || result.HasError)
                {
                    operationResult.InternalException = result.InternalException;
                }
                else
                {
                    // On success the caller gets whatever string the download call places in
                    // JSONString.
                    operationResult.Result = result.JSONString;
                }
            }
            catch (Exception ex)
            {
                var internalException = ExceptionHandler.Exception(ex, string.Empty, "", "", "", InternalExceptionType.UnableToAccessServer);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }

            return operationResult;
        }

        /// <summary>
        /// Task to get WebReporter Version
        /// </summary>
        /// <param name="token">token</param>
        /// <returns>Returns base product details</returns>
        public virtual async Task<OperationResult<BaseProductDetails>> GetWebReporterVersion(CancellationToken token)
        {
            Log.Info("Get WebReporter Version", MethodBase.GetCurrentMethod());

            var operationResult = new OperationResult<BaseProductDetails>();

            // The details object is created up front so that a response that deserializes to null
            // still returns an empty BaseProductDetails rather than no result.
            var baseProductDetails = new BaseProductDetails();

            try
            {
                var host = AppSettings.WebReporter.WebReporterLink + "/webreporter/ProductVersionList";

                // If the auth headers can't be obtained, the method returns at once with their
                // exception and makes no request.
                var authTokenResult = await AuthHeaders.GetAuthHeaders(false);
                if (authTokenResult.HasError || authTokenResult.Result == null)
                {
                    operationResult.InternalException = authTokenResult.InternalException;
                    return operationResult;
                }

                var headers = authTokenResult.Result;

                var client = new APIClient(host, AuthenticationType.PlainText, HttpMethod.Get, headers);

                var result = await client.GetAPIResultAsync(token);

                if (!result.IsSuccess || result.HasError)
                {
                    operationResult.InternalException = result.InternalException;
                }
                else if (result.IsSuccess)
                {
                    var productVersionList = JsonConvert.DeserializeObject<ProductVersionList>(result.JSONString);

                    // A body of literal null deserializes to null; that case takes the else branch
                    // and returns the empty details.
                    if(productVersionList is object)
                    {
                       
                        baseProductDetails.WebReproterVersion = productVersionList.WebReporterVersion.ToString(CultureInfo.InvariantCulture);
                        baseProductDetails.ProductVersion = productVersionList.BaseProductVersion.ToString(CultureInfo.InvariantCulture) ?? string.Empty;
                        baseProductDetails.ProductName = productVersionList?.BaseProductName ?? string.Empty;
                        // BaseProductCode is derived from the name rather than read from the
                        // response, so it is null for any name GetProductCode doesn't list.
                        baseProductDetails.BaseProductCode = GetProductCode(baseProductDetails.ProductName);
                        baseProductDetails.MasterCleanUpTimeStamp = productVersionList.MasterCleanupTimestamp;
                        operationResult.Result = baseProductDetails;
                    }
                    else
                    {
                        operationResult.Result = baseProductDetails;
                    }

                    
                }
            }
            catch (Exception ex)
            {
                var internalException = ExceptionHandler.Exception(ex, string.Empty, "", "", "", InternalExceptionType.UnableToAccessServer);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }

            return operationResult;
        }

        /// <summary>
        /// Maps a base product name to its licensing code by exact, case-sensitive match. For
        /// example, "RPOS7" maps to "500-07.0", and "servquick" maps to "605". A null or unlisted
        /// name falls to default and returns null.
        /// </summary>
        private string GetProductCode(string productName)
        {
            switch (productName)
            {
                case "RPOS7":
                    return "500-07.0";
                case "RPOS6":
                    return "500-06.5";
                case "TruePOS":
                    return "601-06.0";
                case "DMSonCloud":
                    return "601-07.0";
                case "DE6":
                    return "200-06.0";
                case "servquick":
                    return "605";
                default:
                    return null;
            }
        }

        /// <summary>
        /// Rewrites the base product version into the dotted form sent as base_version. The result
        /// depends on the product name, and names not listed pass the version through unchanged.
        /// </summary>
        private string FormatProductVersion(string productName, string version)
        {
            switch (productName)
            {
                case "RPOS7":
                    // RPOS7 versions are appended to a fixed prefix, so "5" becomes "7.0.0.RC5".
                    return string.Format(CultureInfo.InvariantCulture, "7.0.0.RC{0}", version);
                case "RPOS6":
                    var replacedVersion = version.Replace(".", "_");
                    var formattedVersion = replacedVersion.Length > 6 ? string.Format(
                                            CultureInfo.InvariantCulture,
                                            "{0}.{1}.{2}.{3}_{4}",
                                            replacedVersion.Substring(0, 1),
                                            replacedVersion.Substring(1, 1),
                                            replacedVersion.Substring(2, 1),
                                            replacedVersion.Substring(3, 1),
                                            replacedVersion.Substring(5, 2)) : replacedVersion.Length > 5 ? string.Format(
                                            CultureInfo.InvariantCulture,
                                            "{0}.{1}.{2}.{3}_{4}",
                                            replacedVersion.Substring(0, 1),
                                            replacedVersion.Substring(1, 1),
                                            replacedVersion.Substring(2, 1),
                                            replacedVersion.Substring(3, 1),
                                            replacedVersion.Substring(5, 1)) : string.Format(
                                            CultureInfo.InvariantCulture,
                                            "{0}.{1}.{2}.{3}",
                                            replacedVersion.Substring(0, 1),
                                            replacedVersion.Substring(1, 1),
                                            replacedVersion.Substring(2, 1),
                                            replacedVersion.Substring(3, 1));
                    return formattedVersion;
                // TruePOS and DMSonCloud versions are sent exactly as received.
                case "TruePOS":
                case "DMSonCloud":
                    return version;
                case "DE6":
                    return string.Format(CultureInfo.InvariantCulture, "{0}.{1}.{2}.{3}", version.Substring(0, 1), version.Substring(1, 1), version.Substring(2, 1), version.Substring(3, 1));
                default:
                    // Unlisted names, including servquick, keep their version unchanged.
                    return version;
            }
        }
    }
}
