// Stands in for the Zalmelix web site on this machine: sessions, sign-in, cart and photo upload.
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Net.Http.Headers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace ZalmelixServer
{
    /// <summary>
    /// The site's endpoints served over HttpListener on http://127.0.0.1:PORT/, sessions kept in memory.
    /// </summary>
    public class Site : IDisposable
    {
        private const string CookieName = "ZalmelixSession";
        private readonly HttpListener listener = new HttpListener();
        private readonly Dictionary<string, Session> byDevice = new Dictionary<string, Session>();
        private readonly Dictionary<string, Session> byToken = new Dictionary<string, Session>();
        private readonly object gate = new object();

        /// <summary>
        /// The bytes of the last received upload (null before any).
        /// </summary>
        public byte[] LastUpload { get; private set; }

        /// <summary>
        /// How many cart-info requests have been answered.
        /// </summary>
        public int CartInfoRequests { get; private set; }

        public Site(int port)
        {
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        }

        public void Start()
        {
            listener.Start();
            Task.Run(Loop);
        }

        public void Stop()
        {
            if (listener.IsListening)
            {
                listener.Stop();
            }
            listener.Close();
        }

        public void Dispose()
        {
            Stop();
        }

        private async Task Loop()
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try
                {
                    ctx = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                _ = Task.Run(() => Handle(ctx));
            }
        }

        private async Task Handle(HttpListenerContext ctx)
        {
            HttpListenerRequest req = ctx.Request;
            HttpListenerResponse res = ctx.Response;
            string path = req.Url.AbsolutePath;
            int status = 200;
            object json = null;
            try
            {
                if (path == "/api/app/cart-info")
                {
                    string device = req.QueryString["deviceToken"];
                    if (string.IsNullOrEmpty(device))
                    {
                        status = 400;
                    }
                    else
                    {
                        Session s;
                        lock (gate)
                        {
                            CartInfoRequests++;
                            if (!byDevice.TryGetValue(device, out s))
                            {
                                s = new Session { Token = Guid.NewGuid().ToString("N"), Device = device };
                                byDevice[device] = s;
                                byToken[s.Token] = s;
                            }
                            json = new
                            {
                                success = true,
                                settings = new { sessionToken = s.Token, deviceToken = s.Device },
                                user = new { isGuest = s.User == null, username = s.User, firstname = s.First, lastname = s.Last },
                                cart = new { totalQty = s.Qty }
                            };
                        }
                        res.Headers.Add("Set-Cookie", CookieName + "=" + s.Token + "; Path=/");
                    }
                }
                else if (req.HttpMethod == "POST" && (path == "/applephotos-signin" || path == "/api/cart/add"))
                {
                    Session s = null;
                    Cookie cookie = req.Cookies[CookieName];
                    lock (gate)
                    {
                        if (cookie != null)
                        {
                            byToken.TryGetValue(cookie.Value, out s);
                        }
                    }
                    string body = await new StreamReader(req.InputStream).ReadToEndAsync();
                    Dictionary<string, Microsoft.Extensions.Primitives.StringValues> form = QueryHelpers.ParseQuery(body);
                    if (s == null)
                    {
                        status = 403;
                    }
                    else if (path == "/applephotos-signin")
                    {
                        lock (gate)
                        {
                            s.User = form.GetValueOrDefault("username").ToString();
                            s.First = form.GetValueOrDefault("firstname").ToString();
                            s.Last = form.GetValueOrDefault("lastname").ToString();
                        }
                        json = new { success = true };
                    }
                    else
                    {
                        string qty = form.GetValueOrDefault("qty").ToString();
                        lock (gate)
                        {
                            s.Qty += string.IsNullOrEmpty(qty) ? 1 : int.Parse(qty);
                            json = new { success = true, totalQty = s.Qty };
                        }
                    }
                }
                else if (req.HttpMethod == "POST" && path == "/api/upload")
                {
                    Cookie cookie = req.Cookies[CookieName];
                    bool known;
                    lock (gate)
                    {
                        known = cookie != null && byToken.ContainsKey(cookie.Value);
                    }
                    byte[] file = await ReadFilePart(req);
                    if (!known)
                    {
                        status = 403;
                    }
                    else if (file == null || file.Length == 0)
                    {
                        json = new { success = false };
                    }
                    else
                    {
                        LastUpload = file;
                        string id = Convert.ToHexString(SHA256.HashData(file)).Substring(0, 16).ToLowerInvariant();
                        json = new { success = true, imageid = id, autoOrientRotation = 0 };
                    }
                }
                else if (req.HttpMethod != "GET")
                {
                    status = 404;
                }
            }
            catch (Exception)
            {
                status = 400;
                json = null;
            }
            res.StatusCode = status;
            if (status == 200)
            {
                byte[] data;
                if (json != null)
                {
                    res.ContentType = "application/json";
                    data = JsonSerializer.SerializeToUtf8Bytes(json);
                }
                else
                {
                    res.ContentType = "text/html; charset=utf-8";
                    data = Encoding.UTF8.GetBytes("<html><body><h1>Zalmelix</h1><p>" + WebUtility.HtmlEncode(path) + "</p></body></html>");
                }
                res.ContentLength64 = data.Length;
                await res.OutputStream.WriteAsync(data, 0, data.Length);
            }
            res.Close();
        }

        /// <summary>
        /// Returns the bytes of the multipart part named File, or null when there is none.
        /// </summary>
        private static async Task<byte[]> ReadFilePart(HttpListenerRequest req)
        {
            string boundary = HeaderUtilities.RemoveQuotes(MediaTypeHeaderValue.Parse(req.ContentType).Boundary).Value;
            MultipartReader reader = new MultipartReader(boundary, req.InputStream);
            MultipartSection section;
            while ((section = await reader.ReadNextSectionAsync()) != null)
            {
                if (ContentDispositionHeaderValue.TryParse(section.ContentDisposition, out ContentDispositionHeaderValue cd)
                    && HeaderUtilities.RemoveQuotes(cd.Name).Value == "File")
                {
                    MemoryStream ms = new MemoryStream();
                    await section.Body.CopyToAsync(ms);
                    return ms.ToArray();
                }
            }
            return null;
        }

        /// <summary>
        /// One device's session: guest until signed in (User set), with its cart count.
        /// </summary>
        private class Session
        {
            public string Token;
            public string Device;
            public string User;
            public string First;
            public string Last;
            public int Qty;
        }
    }
}
