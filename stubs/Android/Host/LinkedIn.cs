// Stand-in for LinkedIn's token and profile API: WebRequest hands every https://api.linkedin.com/ and
// https://www.linkedin.com/ request to a small HTTP endpoint of the device on 127.0.0.1. It exchanges a code that its
// sign-in page issued (once, for the client id and redirect address the page was opened with) for an access token, and
// answers the two profile requests for that token's account, in LinkedIn's JSON shape. A custom HttpWebResponse cannot
// be built on .NET 10, so this is the way.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace AndroidHost
{
    internal static class LinkedIn
    {
        private static readonly Dictionary<string, (string Email, string First, string Last)> _tokens = new Dictionary<string, (string, string, string)>();
        private static readonly Dictionary<string, ((string Email, string First, string Last) Account, string ClientId, string RedirectUri)> _codes =
            new Dictionary<string, ((string, string, string), string, string)>();
        private static HttpListener _listener;
        private static string _address;

        public static void Register()
        {
            WebRequest.RegisterPrefix("https://api.linkedin.com/", new Creator());
            WebRequest.RegisterPrefix("https://www.linkedin.com/", new Creator());
        }

        private sealed class Creator : IWebRequestCreate
        {
            public WebRequest Create(Uri uri) => WebRequest.CreateHttp(Start() + uri.PathAndQuery.TrimStart('/'));
        }

        /// <summary>The sign-in page's authorization code for the account, good once for that client id and redirect address.</summary>
        public static string IssueCode((string Email, string First, string Last) account, string clientId, string redirectUri)
        {
            Start();
            var code = NewSecret();
            lock (_tokens) _codes[code] = (account, clientId, redirectUri);
            return code;
        }

        private static string NewSecret() => Convert.ToBase64String(RandomNumberGenerator.GetBytes(24)).Replace('+', '-').Replace('/', '_');

        private static string Start()
        {
            lock (_tokens)
            {
                if (_listener != null) return _address;
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                var port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                _address = $"http://127.0.0.1:{port}/";
                _listener = new HttpListener();
                _listener.Prefixes.Add(_address);
                _listener.Start();
                Task.Run(Serve);
                return _address;
            }
        }

        private static async Task Serve()
        {
            while (true)
            {
                var context = await _listener.GetContextAsync();
                try { Answer(context); }
                catch (Exception e) { Console.Error.WriteLine("linkedin: " + e); }
                finally { context.Response.Close(); }
            }
        }

        private static void Answer(HttpListenerContext context)
        {
            if (context.Request.Url.AbsolutePath == "/oauth/v2/accessToken" && context.Request.HttpMethod == "POST")
            {
                Exchange(context);
                return;
            }
            var auth = context.Request.Headers["Authorization"] ?? "";
            (string Email, string First, string Last) account;
            bool known;
            lock (_tokens) known = _tokens.TryGetValue(auth.StartsWith("Bearer ") ? auth.Substring(7) : "", out account);
            object body;
            if (!known)
            {
                context.Response.StatusCode = 401;
                body = new { serviceErrorCode = 65600, message = "Invalid access token", status = 401 };
            }
            else if (context.Request.Url.AbsolutePath == "/v2/me")
            {
                var id = Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(account.Email.ToLowerInvariant()))).Substring(0, 10).Replace('+', 'x').Replace('/', 'y');
                body = new Dictionary<string, object>
                {
                    ["id"] = id,
                    ["localizedFirstName"] = account.First,
                    ["localizedLastName"] = account.Last,
                    ["firstName"] = new { localized = new { en_US = account.First }, preferredLocale = new { country = "US", language = "en" } },
                    ["lastName"] = new { localized = new { en_US = account.Last }, preferredLocale = new { country = "US", language = "en" } },
                };
            }
            else if (context.Request.Url.AbsolutePath == "/v2/emailAddress")
                body = new { elements = new[] { new Dictionary<string, object> { ["handle"] = "urn:li:emailAddress:1", ["handle~"] = new { emailAddress = account.Email } } } };
            else
            {
                context.Response.StatusCode = 404;
                body = new { message = "Resource not found", status = 404 };
            }
            Write(context, body);
        }

        /// <summary>The OAuth 2 code exchange: a code it issued, used once, with the same client id and redirect address.</summary>
        private static void Exchange(HttpListenerContext context)
        {
            string text;
            using (var reader = new System.IO.StreamReader(context.Request.InputStream)) text = reader.ReadToEnd();
            var form = System.Web.HttpUtility.ParseQueryString(text);
            string token = null;
            lock (_tokens)
            {
                // Only the code, client id and redirect address are compared: client_secret is
                // never read here, whereas LinkedIn's token endpoint requires it for this grant.
                // An unused code also stays valid as long as the process runs, whereas LinkedIn's
                // authorization codes expire after a short time.
                if (form["grant_type"] == "authorization_code" && form["code"] != null && _codes.Remove(form["code"], out var issued)
                    && issued.ClientId == form["client_id"] && issued.RedirectUri == form["redirect_uri"])
                    _tokens[token = NewSecret()] = issued.Account;
            }
            if (token == null) context.Response.StatusCode = 400;
            // The success body holds only access_token, whereas LinkedIn's response also carries
            // expires_in. Tokens issued here never expire, because nothing ever removes them from
            // _tokens.
            Write(context, token == null ? new { error = "invalid_request", error_description = "Unable to retrieve access token" } : new { access_token = token });
        }

        private static void Write(HttpListenerContext context, object body)
        {
            var bytes = JsonSerializer.SerializeToUtf8Bytes(body);
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        }
    }
}
