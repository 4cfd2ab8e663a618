/*
 * Sends the requests described by URLInfo objects with HttpClient and turns their replies into
 * JSON or raw bytes. ConnectAsync logs the call and lets ConnectToServerAsync send it. It then
 * reads the body as text and lets CheckIfErrorInResponse parse it and throw on error replies.
 * Finally it logs the response and wraps the parsed object with the response headers.
 * DownloadPhotoAsync posts an empty body and returns the bytes of a successful reply, and
 * DisposeObjects releases the response, client and timeout source.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using System.Threading;
using System.Linq;
using OAuthLib.Evdeza.Accounts.Models;
using System.Collections.Generic;

namespace OAuthLib.Evdeza.Accounts.Util
{
    internal static class NetworkUtil
    {
        private const string JSON_STATUS_CODE = "status_code";

        /// <summary>
        /// Pairs the parsed JSON body with the HTTP response headers; both are set only by the
        /// constructor.
        /// </summary>
        internal class Response
        {
            public JObject JsonResponse { get; private set; }
            public HttpResponseHeaders Header { get; private set; }

            public Response(JObject response, HttpResponseHeaders header)
            {
                JsonResponse = response;
                Header = header;
            }
        }

        internal static async Task<Response> ConnectAsync(URLInfo urlInfo)
        {
            LoggerUtil.GetInstance()?.LogNetworkCallsToFile(urlInfo);
            HttpResponseMessage httpResponse = await ConnectToServerAsync(urlInfo).ConfigureAwait(false);
            // Any error body surfaces here as an exception, so the response logging below runs
            // only for bodies that were accepted.
            JObject responseObject = CheckIfErrorInResponse(await httpResponse.Content.ReadAsStringAsync().ConfigureAwait(false));
            LoggerUtil.LogNetworkResponse(responseObject, httpResponse.Headers, httpResponse.StatusCode, httpResponse.ReasonPhrase, urlInfo.ZSSOUrl, urlInfo.Zuid);
            return new Response(responseObject, httpResponse.Headers);
        }

        private static async Task<HttpResponseMessage> ConnectToServerAsync(URLInfo urlInfo)
        {
            if (urlInfo.UrlString == null)
            {
                throw new Exception("Failed to connect: Url is null");
            }

            // Fails early with the library's network error text when no network is available,
            // before any client is created.
            if (!NetworkInterface.GetIsNetworkAvailable())
            {
                throw new Exception(ZErrorUtil.GetErrorDescription(ZErrorCodes.networkError));
            }

            bool isFromTry = false;
            Uri uri = null;
            HttpClient httpClient = new HttpClient();
            HttpResponseMessage responseMessage = new HttpResponseMessage();
            // Client headers go into DefaultRequestHeaders of a client made for this call alone,
            // so they affect only this request.
            if (urlInfo.ClientHeaders != null)
            {
                foreach (KeyValuePair<string, string> header in urlInfo.ClientHeaders)
                {
                    httpClient.DefaultRequestHeaders.Add(header.Key, header.Value);
                }
            }

            if (urlInfo.Parameters != null)
            {
                uri = new Uri(ZUtil.FormUrl(urlInfo));
            }
            else
            {
                uri = new Uri(urlInfo.UrlString);
            }

            // The request is cancelled after 60000 ms (60 s), which surfaces as a cancellation
            // exception from the awaited call.
            CancellationTokenSource cts = new CancellationTokenSource(60000);
            try
            {
                // POST sends an empty string body. For a method that is neither POST nor GET no
                // request is sent, and the blank message created above is returned.
                if (urlInfo.Method == HttpMethod.Post)
                {
                    responseMessage = await httpClient.PostAsync(uri, new StringContent(""), cts.Token).ConfigureAwait(false);
                }
                else if (urlInfo.Method == HttpMethod.Get)
                {
                    responseMessage = await httpClient.GetAsync(uri, cts.Token).ConfigureAwait(false);
                }

                isFromTry = true;
            }
            finally
            {
                // Objects are disposed only when the request threw. On success they are left
                // alone, because disposing the response would also dispose the content
                // ConnectAsync still has to read.
                if (!isFromTry)
                {
                    DisposeObjects(ref responseMessage, ref httpClient, ref cts);
                }
            }

            return responseMessage;
        }

        internal static async Task<byte[]> DownloadPhotoAsync(URLInfo urlInfo)
        {
            if (urlInfo.UrlString == null)
            {
                throw new Exception("Image Download fail: url is null");
            }

            if (!NetworkInterface.GetIsNetworkAvailable())
            {
                throw new Exception(ZErrorUtil.GetErrorDescription(ZErrorCodes.networkError));
            }

            LoggerUtil.GetInstance()?.LogNetworkCallsToFile(urlInfo);
            byte[] photo = null;
            HttpClient httpClient = new HttpClient();
            HttpResponseMessage responseMessage = new HttpResponseMessage();
            // Photo downloads get a 30000 ms (30 s) timeout.
            CancellationTokenSource cts = new CancellationTokenSource(30000);
            CancellationToken ct = cts.Token;
            if (urlInfo.ClientHeaders != null)
            {
                foreach (KeyValuePair<string, string> header in urlInfo.ClientHeaders)
                {
                    httpClient.DefaultRequestHeaders.Add(header.Key, header.Value);
                }
            }

            // The flag lets finally dispose everything only on failure before the exception is
            // rethrown; on success, disposal happens after the body is read.
            bool isFromCatch = false;
            try
            {
                responseMessage = await httpClient.PostAsync(urlInfo.UrlString, new StringContent(""), ct);
            }
            catch
            {
                isFromCatch = true;
                throw;
            }
            finally
            {
                if (isFromCatch)
                {
                    DisposeObjects(ref responseMessage, ref httpClient, ref cts);
                }
            }

            // A non-success status returns null rather than throwing.
            if (responseMessage.IsSuccessStatusCode)
            {
                // Only the part before '?' is logged, leaving out the query string.
                LoggerUtil.LogEvent("Success Response From " + urlInfo.UrlString.Split('?').FirstOrDefault());
                photo = await responseMessage.Content.ReadAsByteArrayAsync();
            }
            else
            {
                var reason = responseMessage.ReasonPhrase;
            }

            DisposeObjects(ref responseMessage, ref httpClient, ref cts);
            return photo;
        }

        private static void DisposeObjects(ref HttpResponseMessage responseMessage, ref HttpClient httpClient,
            ref CancellationTokenSource cts)
        {
            if (responseMessage != null)
            {
                responseMessage.Dispose();
            }

            if (httpClient != null)
            {
                httpClient.Dispose();
            }

            if (cts != null)
            {
                cts.Dispose();
            }
        }

        private static JObject CheckIfErrorInResponse(string response)
        {
            try
            {
                JObject res = JObject.Parse(response);
                int statusCode = 200;
                // A missing status_code counts as 200. A non-numeric value makes int.Parse throw a
                // FormatException, which is rethrown unchanged.
                if (res.TryGetValue(JSON_STATUS_CODE, out JToken value))
                {
                    statusCode = int.Parse(value.ToString());
                }

                // An error field or any status other than 200 raises an exception. {"error":"x"}
                // gives the message "x", while {"status_code":401} has no error field and gives
                // the whole body as the message.
                if (res.TryGetValue("error", out JToken errValue) || statusCode != 200)
                {
                    throw new Exception(errValue?.ToString() ?? response);
                }
                return res;
            }
            catch (Exception ex)
            {
                // A body that is not a JSON object becomes an exception whose message is the raw
                // body.
                if (ex.GetType() == typeof(Newtonsoft.Json.JsonReaderException))
                {
                    throw new Exception(response);
                }
                else
                {
                    throw;
                }
            }
        }
    }
}
