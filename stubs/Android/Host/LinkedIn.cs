// Stand-in for LinkedIn's profile API (api.linkedin.com): WebRequest hands every https://api.linkedin.com/ request to a
// small HTTP endpoint of the device on 127.0.0.1, which answers the two profile requests for the LinkedIn account the
// device was given, in LinkedIn's JSON shape. A custom HttpWebResponse cannot be built on .NET 10, so this is the way.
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
        private static HttpListener _listener;
        private static string _address;

        public static void Register() => WebRequest.RegisterPrefix("https://api.linkedin.com/", new Creator());

        private sealed class Creator : IWebRequestCreate
        {
            public WebRequest Create(Uri uri) => WebRequest.CreateHttp(Start() + uri.PathAndQuery.TrimStart('/'));
        }

        public static string IssueToken((string Email, string First, string Last) account)
        {
            Start();
            var token = Convert.ToBase64String(RandomNumberGenerator.GetBytes(24)).Replace('+', '-').Replace('/', '_');
            lock (_tokens) _tokens[token] = account;
            return token;
        }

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
            var bytes = JsonSerializer.SerializeToUtf8Bytes(body);
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        }
    }
}
