using Newtonsoft.Json.Linq;
using System;
using System.Text.RegularExpressions;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using OAuthLib.Evdeza.Accounts.Callback;
using OAuthLib.Evdeza.Accounts.Util;
using OAuthLib.Evdeza.Accounts.Entity;

namespace OAuthLib.Evdeza.Accounts.Models
{
    internal class ImageClass
    {
        internal async Task DownloadPhotoAsync(IZPhotoCallback photoCallback, UserData userData,
            string accessToken)
        {
            var headers = new Dictionary<string, string> { { "Authorization", "Evdeza-oauthToken " + accessToken } };
            ZOAuthKit kit = ZOAuthKit.GetInstance();
            // The URL is built outside the try, so an exception here reaches the caller rather
            // than the failure callback.
            URLInfo urlInfo = UrlUtil.GetZOAuthImageUrl(userData, kit.LocationMeta, headers);
            try
            {
                byte[] byteArray = await NetworkUtil.DownloadPhotoAsync(urlInfo);
                userData.PhotoArray = byteArray;
                userData.SetUserImageAsync();
                kit.UpdateUser(userData.GetUserDataTable());
                photoCallback.PhotoDownloadSuccess(userData);
            }
            catch (Exception exp)
            {
                // If the download or the save fails, the photo bytes are cleared and the failure
                // callback gets the mapped error code and the message.
                userData.PhotoArray = null;
                LoggerUtil.LogException(exp, userData.Zuid);
                LoggerUtil.GetInstance().LogExceptionToFile(exp, userData.Zuid, null, null);
                photoCallback.PhotoDownloadFailed(ZErrorUtil.GetErrorCode(exp.Message), exp.Message);
            }
        }

        internal string TransformURL(JArray locationMeta, string location, string urlToTransform,
            string zuid)
        {
            if (locationMeta == null)
            {
                return urlToTransform;
            }
            DCLData targetDcl = GetTargetDCLData(locationMeta, location, zuid);
            if (targetDcl == null)
            {
                return urlToTransform;
            }
            bool isLocationPrefixed = targetDcl.IsPrefixed;
            string tUrl = urlToTransform;
            string urlRedirectPrefix = "";
            bool isDomainTransformed = false;
            bool isClean = false;
            string requestProtocol = "https://";
            if (tUrl.StartsWith("http:"))
            {
                requestProtocol = "http://";
            }
            if (Regex.IsMatch(tUrl, @"^http[s]?.*"))
            {
                Regex regexStartsWith = new Regex("^http[s]?://");
                tUrl = regexStartsWith.Replace(tUrl, "", 1);
            }
            if (tUrl.StartsWith("www."))
            {
                isClean = true;
                Regex regexStartsWith = new Regex(Regex.Escape("www."));
                tUrl = regexStartsWith.Replace(tUrl, "", 1);
            }
            // Everything up to and including the first '-' anywhere in the rest of the URL is set
            // aside as a prefix. For example, "us-accounts.example.com" keeps "us-" and continues
            // with "accounts.example.com".
            if (tUrl.Contains("-"))
            {
                for (int i = 0; i < locationMeta.Count; i += 1)
                {
                    try
                    {
                        JObject locationEntry = (JObject)locationMeta[i];
                        if (location.Equals(locationEntry["location"]))
                            break;
                    }
                    catch (Exception) { }
                }
                urlRedirectPrefix = tUrl.Substring(0, tUrl.IndexOf('-') + 1);
                tUrl = tUrl.Substring(tUrl.IndexOf('-') + 1, tUrl.Length - tUrl.IndexOf('-') - 1);
            }
            string domain = tUrl;
            string path = null;
            string queryParam = null;
            // The domain ends at the first '/', or at a '?' that comes before it. Everything from
            // that character onward is kept as it is and appended at the end.
            if (tUrl.Contains("/"))
            {
                domain = tUrl.Substring(0, tUrl.IndexOf('/'));
                queryParam = tUrl.Substring(tUrl.IndexOf('/'), tUrl.Length - tUrl.IndexOf('/'));
            }
            if (domain.Contains("?"))
            {
                domain = tUrl.Substring(0, tUrl.IndexOf('?'));
                queryParam = tUrl.Substring(tUrl.IndexOf('?'), tUrl.Length - tUrl.IndexOf('?'));
            }
            for (int i = 0; i < locationMeta.Count; i += 1)
            {
                try
                {
                    DCLData dest = new DCLData((JObject)locationMeta[i]);
                    string orgBaseDomain = dest.BaseDomain;
                    if (domain.EndsWith(orgBaseDomain))
                    {
                        domain = domain.Replace(orgBaseDomain, targetDcl.BaseDomain);
                        // A domain that was exactly a base domain is not marked transformed.
                        // Instead it gets "location." in front when the target is prefixed.
                        if (!domain.Equals(targetDcl.BaseDomain))
                        {
                            isDomainTransformed = true;
                        }
                        else
                        {
                            domain = isLocationPrefixed ? targetDcl.Location + "." + domain : domain;
                        }
                        break;
                    }
                    else if (Regex.IsMatch(domain, dest.DomainRegex))
                    {
                        // The first match of the equivalent-base-domain pattern is removed, and
                        // the removed text becomes tld. That tld is swapped for a custom domain
                        // when the target lists one for it.
                        Regex regexEndsWith = new Regex(dest.EquivalentBasedomains);
                        string replacedDomain = regexEndsWith.Replace(domain, "", 1);
                        string tld = domain.Replace(replacedDomain, "");
                        JArray dcCustomDomains = targetDcl.DCCustomDomains;
                        string customDomain = ResolveCustomDomain(tld, dcCustomDomains, zuid);
                        if (customDomain == null)
                        {
                            domain = replacedDomain + tld;
                        }
                        else
                        {
                            domain = replacedDomain + customDomain;
                            isDomainTransformed = true;
                        }
                        break;
                    }
                }
                catch (Exception ex)
                {
                    LoggerUtil.LogException(ex, zuid);
                    LoggerUtil.GetInstance().LogExceptionToFile(ex, zuid, null, null);
                }
            }
            // The hyphen prefix becomes "location-" when the target is prefixed and the domain was
            // transformed. It stays as split off when the domain was not transformed, and it is
            // dropped when the domain was transformed on an unprefixed target.
            tUrl = requestProtocol + (isClean ? "www." : "") +
                (isLocationPrefixed && isDomainTransformed ? targetDcl.Location + "-" : !isDomainTransformed? urlRedirectPrefix : "") + 
                domain + path + queryParam;
            return tUrl;
        }

        /// <summary>
        /// Returns the first entry whose Location equals location, or null. Only a
        /// UriFormatException from building an entry is logged and skipped; other exceptions
        /// propagate.
        /// </summary>
        private DCLData GetTargetDCLData(JArray locationMeta, string location, string zuid)
        {
            DCLData destData = null;
            for (int i = 0; i < locationMeta.Count; i += 1)
            {
                try
                {
                    DCLData dest = new DCLData((JObject)locationMeta[i]);
                    if (location.Equals(dest.Location))
                    {
                        destData = dest;
                        break;
                    }
                }
                catch (UriFormatException e)
                {
                    LoggerUtil.LogException(e, zuid);
                    LoggerUtil.GetInstance().LogExceptionToFile(e, zuid, null, null);
                }
            }
            return destData;
        }

        /// <summary>
        /// Compares tld with each original_basedomain, ignoring case. The loop does not stop at a
        /// match, so the last match wins. If an entry lacks a key or is not an object, the
        /// exception is logged and whatever was found before it is returned; a null list gives
        /// null.
        /// </summary>
        private string ResolveCustomDomain(string tld, JArray dest, string zuid)
        {
            string customDomain = null;
            try
            {
                if (dest == null)
                {
                    return null;
                }
                for (int i = 0; i < dest.Count(); i++)
                {
                    JObject obj = (JObject)dest[i];
                    if (obj["original_basedomain"].ToString().ToLower().Equals(tld.ToLower()))
                    {
                        customDomain = obj["transformed_basedomain"].ToString();
                    }
                }
            }
            catch (Exception e)
            {
                LoggerUtil.LogException(e, zuid);
                LoggerUtil.GetInstance().LogExceptionToFile(e, zuid, null, null);
            }
            return customDomain;
        }
    }
}
