/*
 * Static HTTP helpers that send GET and POST requests and multipart image uploads, returning the
 * body text or the response and reporting failures to CrashService and the logger instead of
 * throwing. GET passes the handler's received cookies to UserInfo.AddItemsToCookieJar, and the
 * upload methods can read UserInfo.CookieJar back as Cookie headers. Both upload methods replace
 * the shared CancelToken with a new source, and CancelRequest cancels whichever source was set
 * last, so only the most recently started upload can be cancelled. Each call builds and disposes
 * its own HttpClient.
 */
using Zalmelix.Interface;
using TelviRen.Interface;
using TelviRen.Objects;
using TelviRen.Objects.Authentication;
using TelviRen.Objects.Custom;
using TelviRen.Services;
using SQLite;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Statics = Zalmelix.Shared.Statics;

namespace Zalmelix.Services
{
    public static class HttpService
    {
        /// <summary>
        /// Holds the token source of the most recently started upload; CancelRequest acts on it.
        /// </summary>
        public static CancellationTokenSource CancelToken { get; set; }
        /// <summary>
        /// Returns the body text on a success status and null otherwise; network errors and
        /// exceptions are caught and logged, so callers only ever see null for failure.
        /// </summary>
        public static async Task<string> GetRequestAsync(string uri, ILogger logger)
        {
            string ret = null;

            try
            {
                // A fresh container per call lets the cookies set by this one response be read
                // from the handler afterwards.
                CookieContainer cookies = new CookieContainer();
                var Handler = new HttpClientHandler() { CookieContainer = cookies, UseCookies = true };

                using (HttpClient Client = new HttpClient(Handler))
                {

                    using (HttpResponseMessage response = await Client.GetAsync(uri))
                    {
                        if (response != null)
                        {
                            if (response.IsSuccessStatusCode)
                            {
                                // The request uri scopes the cookies handed to the jar.
                                var mainUri = new Uri(uri, UriKind.Absolute);
                                ret = await response.Content.ReadAsStringAsync();
                                UserInfo.AddItemsToCookieJar(mainUri, Handler.CookieContainer);
                            }
                            else
                            {
                                // On a non-success status the code and body go to both crash
                                // reporting and the log, and ret stays null.
                                CrashService.Error(new Exception($"code: {response.StatusCode} \r\n message: {await response.Content?.ReadAsStringAsync()}"));
                                logger.Error($"code: {response.StatusCode} \r\n message: {await response.Content?.ReadAsStringAsync()}");
                            }
                        }
                        else
                        {
                            CrashService.Error(new Exception($"null response returned from HttpService.GetRequestAsync"));
                            logger.Log("Null response returned");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The request url is attached to the crash report as extra data.
                CrashService.Error(ex, new ZalmelixDictionary<string, object>().AddAsNew("request url: ", uri).ToStringStringDictionary());
                logger.Error($"error: {ex.Message}");
            }

            return ret;
        }


        /// <summary>
        /// Returns the body text on a success status and null for every other outcome; a null
        /// headers dictionary throws at the loop below and is caught, also giving null.
        /// </summary>
        public static async Task<string> PostRequestAsync(string url, Dictionary<string, string> headers, string postbodystr, ILogger logger, string postObjectType)
        {
            try
            {
                CookieContainer cookies = new CookieContainer();
                var Handler = new HttpClientHandler() { CookieContainer = cookies, UseCookies = true };
                using (HttpClient Client = new HttpClient(Handler))
                {

                    // Headers go on the client's defaults, and since the client lives only for
                    // this call they apply to this single request.
                    foreach (var hdr in headers)
                    {
                        Client.DefaultRequestHeaders.Add(hdr.Key, hdr.Value);
                    }

                    // postObjectType becomes the body's media type, for example
                    // "application/json", with UTF-8 as the charset.
                    var httpContent = new StringContent(postbodystr, Encoding.UTF8, postObjectType);

                    using (HttpResponseMessage response = await Client.PostAsync(url, httpContent))
                    {
                        if (response != null)
                        {
                            if (response.IsSuccessStatusCode)
                            {
                                return await response.Content.ReadAsStringAsync();
                            }
                            else
                            {
                                CrashService.Error(new Exception($"code: {response.StatusCode} \r\n message: {await response.Content.ReadAsStringAsync()}"));
                                logger.Error($"code: {response.StatusCode} \r\n message: {await response.Content.ReadAsStringAsync()}");
                            }
                        }
                        else
                        {
                            CrashService.Error(new Exception($"null response returned from HttpService.PostRequestAsync"));
                            logger.Log("Null response returned");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The post body itself is copied into the crash report data.
                CrashService.Error(ex, new ZalmelixDictionary<string, object>().AddAsNew("request url: ", url).AddAsNew("postbody", postbodystr).ToStringStringDictionary());
                logger.Error($"error: {ex.Message}");
            }
            return null;
        }

        /// <summary>
        /// Posts the image at imageObj.Location as a multipart form and returns the server's
        /// response, whatever its status; when every attempt fails it returns a synthetic
        /// ExpectationFailed response rather than null.
        /// </summary>
        public static async Task<HttpResponseMessage> UploadImageAsync(IAssetHelper asset, UploadImage imageObj, string url, bool addCookies, int loadCount = 0)
        {

            try
            {

                // Every occurrence of the exact text "&autoorient=true" is removed from the url.
                var message = new HttpRequestMessage(HttpMethod.Post, url.Replace("&autoorient=true", ""));

                CancelToken = new CancellationTokenSource();
                MultipartFormDataContent content = new MultipartFormDataContent();
                content.Add(new StringContent(Statics.ApplicationProjectType), "\"extlog_app\"");

                if (addCookies)
                {
                    // Tracks names already sent, so only the first enumerated cookie of each name
                    // becomes a header; two cookies named "sid" yield one header.
                    List<string> curCookies = new List<string>();
                    foreach (CustomContainer cookie in UserInfo.CookieJar.Cookies)
                    {
                        if (!curCookies.Contains(cookie.Name))
                        {
                            curCookies.Add(cookie.Name);
                            message.Headers.Add("Cookie", cookie.Name + "=" + cookie.Value);
                        }
                    }
                }

                // The asset helper supplies the image stream, which is copied whole into a byte
                // array below.
                using (var stream = await asset.GetImageWithCorrectRotationAndNoExitData(imageObj.Location))
                {

                    // The part's file name is the location's name without its extension, wrapped
                    // in quotes.
                    content.Add(new ByteArrayContent(stream.ToArray()), "\"File\"", "\"" + Path.GetFileNameWithoutExtension(imageObj.Location) + "\"");
                    message.Content = content;
                    using (HttpClient client = new HttpClient())
                    {
                        // ResponseHeadersRead completes when the headers arrive, and the send can
                        // be aborted through CancelToken by CancelRequest.
                        return await client.SendAsync(message, HttpCompletionOption.ResponseHeadersRead, CancelToken.Token);
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception whose message contains "end of stream" is retried with loadCount 0
                // then 1, so at most three attempts run; at 2 the error is reported instead. Each
                // retry builds a new message and a new CancelToken.
                if (ex.Message.Contains("end of stream") && loadCount < 2)
                {
                    return await UploadImageAsync(asset, imageObj, url, addCookies, loadCount + 1);
                }
                else
                {
                    // The null-conditional calls keep the report itself from throwing when
                    // imageObj is null.
                    CrashService.Error(ex, new ZalmelixDictionary<string, object>().AddAsNew("assetId", imageObj?.ToJsonString()).AddAsNew("path", imageObj?.Location).ToStringStringDictionary());
                }
            }
            return new HttpResponseMessage { StatusCode = HttpStatusCode.ExpectationFailed };
        }

        /// <summary>
        /// Variant taking an already open stream: the url is sent unchanged, id becomes the file
        /// name, every cookie is added without name checks, there is no retry, and failure returns
        /// null.
        /// </summary>
        public static async Task<HttpResponseMessage> IOSUploadImageAsync(string id, object imageStream, string url, bool addCookies)
        {
            try
            {

                var message = new HttpRequestMessage(HttpMethod.Post, url);

                CancelToken = new CancellationTokenSource();
                MultipartFormDataContent content = new MultipartFormDataContent();
                content.Add(new StringContent(Statics.ApplicationProjectType), "\"extlog_app\"");

                if (addCookies)
                {
                    foreach (CustomContainer cookie in UserInfo.CookieJar.Cookies)
                    {
                        message.Headers.Add("Cookie", cookie.Name + "=" + cookie.Value);
                    }
                }
                // If imageStream is not a Stream the cast gives null, StreamContent throws, and
                // the catch returns null; otherwise the stream is disposed when the send finishes,
                // so the caller must not reuse it.
                using (var stream = (imageStream as Stream))
                {
                    content.Add(new StreamContent(stream), "\"File\"", "\"" + id + "\"");
                    message.Content = content;
                    using (HttpClient client = new HttpClient())
                    {
                        return await client.SendAsync(message, HttpCompletionOption.ResponseHeadersRead, CancelToken.Token);
                    }
                }
            }
            catch (Exception ex)
            {
                CrashService.Error(ex, new ZalmelixDictionary<string, object>().AddAsNew("assetId", id).ToStringStringDictionary());
            }
            return null;
        }

        /// <summary>
        /// assetId is used only in the error report; calling this again after a cancel does nothing
        /// because of the IsCancellationRequested check.
        /// </summary>
        public static void CancelRequest(string assetId)
        {
            try
            {
                if (CancelToken != null && !CancelToken.IsCancellationRequested)
                {
                    CancelToken.Cancel();
                }
            }
            catch (Exception ex)
            {
                CrashService.Error(new Exception("CancelRequest Error"), new ZalmelixDictionary<string, object>().AddAsNew("Error canceling assetId: ", assetId).AddAsNew("error:", ex.Message)?.ToStringStringDictionary());
            }
        }
    }
}
