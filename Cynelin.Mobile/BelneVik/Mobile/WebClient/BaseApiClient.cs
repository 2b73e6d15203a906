/*
 * Base for the app's HTTP API clients: it builds URLs under a server root chosen per instance,
 * sends GET or POST requests over one HttpClient shared by every instance, and parses response
 * bodies into Json.NET tokens. Each request method checks the network manager first and throws
 * NetworkFailureException when offline. It then sends the request, lets CheckResultStatus log and
 * throw on a non-success status, and only then parses the body. Because the shared client holds
 * the Token as a default header, the token set by the latest GetReusableHttpClient(token) call
 * travels with every later request on it, from any subclass. Synchronous variants block on the
 * same asynchronous calls.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using BelneVik.Mobile.Business.Interfaces.PlatformSpecific;
using BelneVik.Mobile.Infrastructure.Exceptions;
using BelneVik.Mobile.WebClient.QueryObjects;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace BelneVik.Mobile.WebClient
{
    public abstract class BaseApiClient
    {
        /// <summary>
        /// Static, so one instance and its default headers are shared by every client object in the
        /// process; it is created lazily on first request and is only assigned while still null.
        /// </summary>
        private static HttpClient _reusableHttpClient;
        /// <summary>
        /// Each new client object resolves its services from the global container when it is
        /// constructed.
        /// </summary>
        private readonly Cynelin.Mobile.Business.Interfaces.ILogger _logger = Infrastructure.GlobalContext.Container.Resolve<Cynelin.Mobile.Business.Interfaces.ILogger>();
        protected readonly Cynelin.Mobile.Business.Interfaces.PlatformSpecific.IToastService _toastService = Infrastructure.GlobalContext.Container.Resolve<Cynelin.Mobile.Business.Interfaces.PlatformSpecific.IToastService>();
        protected readonly INetworkManager _networkManager = Infrastructure.GlobalContext.Container.Resolve<INetworkManager>();
        protected readonly Cynelin.Mobile.Business.Interfaces.PlatformSpecific.IDeviceFeatureProvider _deviceFeatureProvider = Infrastructure.GlobalContext.Container.Resolve<Cynelin.Mobile.Business.Interfaces.PlatformSpecific.IDeviceFeatureProvider>();

        /// <summary>
        /// Every request URL is this root + "/" + apiCommand, so a command such as
        /// "api/UserInfo/GetUserSettings" is passed without a leading slash.
        /// </summary>
        protected readonly string _serverApiPath;

        protected BaseApiClient()
        {
            // Field initializers run before this body, so _deviceFeatureProvider is already
            // resolved here; the test-environment flag is read once and fixes which server root
            // this instance uses.
            _serverApiPath = Cynelin.Mobile.Infrastructure.Settings.GetServerApiUrl(_deviceFeatureProvider.GetIsTestEnvironment());
        }

        public bool IsInternetConnectionActive()
        {
            return _networkManager.IsConnected();
        }

        /// <summary>
        /// Returns the shared client after making its Token default header match the given token; a
        /// null or empty token leaves any existing header as it was.
        /// </summary>
        public HttpClient GetReusableHttpClient(string token)
        {
            if (_reusableHttpClient == null)
            {
                _reusableHttpClient = new HttpClient();
            }

            CheckAndAddAuthorizationHeaders(_reusableHttpClient, token);

            return _reusableHttpClient;
        }

        /// <summary>
        /// Returns the shared client without touching its headers, so a Token set by an earlier
        /// call is still sent.
        /// </summary>
        public HttpClient GetReusableHttpClient()
        {
            if (_reusableHttpClient == null)
            {
                _reusableHttpClient = new HttpClient();
            }

            return _reusableHttpClient;
        }

        /// <summary>
        /// With addHeaders the two media-type pairs go into the dictionary itself, so they travel
        /// as query or form fields rather than as HTTP headers; UserInfoClient passes false to
        /// start with an empty dictionary.
        /// </summary>
        protected Dictionary<string, string> CreateInstanceOfParams(bool addHeaders = true)
        {
            var dict = new Dictionary<string, string>();
            if (addHeaders)
            {
                dict.Add("Content-type", "application/json");
                dict.Add("Accept", "application/json");
            }

            return dict;
        }
        
        /// <summary>
        /// This name differs from PostRequestObjectsAsync by one letter, and this generic overload
        /// is the one a Dictionary argument binds to, so such a dictionary goes out as a JSON
        /// object (an empty one as {}) rather than form-encoded.
        /// </summary>
        protected async Task<JToken> PostRequestObjectAsync<T>(HttpClient httpclient, T request, string apiCommand)
        {
            // Default Json.NET settings: an int 50 becomes the body 50, and a string becomes a
            // quoted JSON string.
            var serRequest = JsonConvert.SerializeObject(request);
            return await PostRequestObjectsAsync(httpclient, serRequest, apiCommand);
        }

        protected JToken PostRequestObject<T>(HttpClient httpclient, T request, string apiCommand)
        {
            var serRequest = JsonConvert.SerializeObject(request);
            return PostRequestObjects(httpclient, serRequest, apiCommand);
        }
        
        /// <summary>
        /// This goes through the form-encoded overload, which, like the others, throws on an error
        /// status before parsing.
        /// </summary>
        protected async Task<JArray> PostRequestResultArrayAsync(HttpClient httpclient,
            IDictionary<string, string> postData,
            string apiCommand)
        {
            var result = await PostRequestObjectsAsync(httpclient, postData, apiCommand);

            return result.ToObject<JArray>();
        }

        protected async Task<JArray> GetRequestResultArrayAsync(HttpClient client,
            IDictionary<string, string> postData, string properyName,
            string apiCommand)
        {
            // Forwards to the three-argument overload below, which builds the query string and
            // parses the body as an array.
            return await GetRequestResultArrayAsync(client, postData, apiCommand);
        }

        protected JArray GetRequestResultArray(HttpClient client, IDictionary<string, string> postData,
            string properyName, string apiCommand)
        {
            // Because this blocks through Task.Result, every exception, including
            // NetworkFailureException, arrives wrapped in an AggregateException.
            return GetRequestResultArrayAsync(client, postData, properyName, apiCommand).Result;
        }

        protected JArray GetRequestResultArray(HttpClient httpclient, IDictionary<string, string> postData,
            string apiCommand)
        {
            return GetRequestResultArray(httpclient, postData, null, apiCommand);
        }

        protected async Task<JToken> PostRequestObjectsAsync(HttpClient client, IDictionary<string, string> postData,
            string apiCommand)
        {
            if (!_networkManager.IsConnected())
            {
                throw new NetworkFailureException();
            }

            var url = $"{_serverApiPath}/{apiCommand}";
            // The dictionary is sent form-encoded, not as JSON. A non-success status throws here,
            // so error bodies are never parsed as results.
            var content = new FormUrlEncodedContent(postData);
            var response = await client.PostAsync(url, content);
            CheckResultStatus(response);
            using (var stream = await response.Content.ReadAsStreamAsync())
            {
                // Parsed as any JSON token, so an object, an array or a bare value such as true is
                // accepted.
                return GetJSONObjectFromResponse(stream);
            }
        }

        /// <summary>
        ///     This method sends string postData to the API.
        ///     postData can be simple string or it can be complex object serialized to string
        ///     using Newtonsoft serializer, for example
        /// </summary>
        protected async Task<JToken> PostRequestObjectsAsync(HttpClient client, string postData, string apiCommand)
        {
            if (!_networkManager.IsConnected())
            {
                throw new NetworkFailureException();
            }

            var url = GetUrl(apiCommand);
            // The string is sent unchanged as UTF-8 with an application/json content type; it is
            // not serialized again, so callers pass ready JSON.
            var content = new StringContent(postData, Encoding.UTF8, "application/json");
            var response = await client.PostAsync(url, content);
            CheckResultStatus(response);
            using (var stream = await response.Content.ReadAsStreamAsync())
            {
                return GetJSONObjectFromResponse(stream);
            }
        }

        protected JToken PostRequestObjects(HttpClient client, string postData, string apiCommand)
        {
            if (!_networkManager.IsConnected())
            {
                throw new NetworkFailureException();
            }

            var url = GetUrl(apiCommand);
            var content = new StringContent(postData, Encoding.UTF8, "application/json");
            // Blocking on .Result wraps HttpClient failures in AggregateException, while the
            // offline check and CheckResultStatus throw their exceptions directly.
            var respnse = client.PostAsync(url, content).Result;
            CheckResultStatus(respnse);
            using (var stream = respnse.Content.ReadAsStreamAsync().Result)
            {
                return GetJSONObjectFromResponse(stream);
            }
        }
        
        protected async Task<JToken> GetRequestResultObjectAsync(HttpClient client,
            IDictionary<string, string> postData, string apiCommand)
        {
            if (!_networkManager.IsConnected())
            {
                throw new NetworkFailureException();
            }

            // The "?" is appended even for an empty dictionary, giving "command?"; {deviceType: X}
            // gives "command?deviceType=X".
            var url = GetUrl(apiCommand) + "?" + GetQueryString(postData);
            var result = await client.GetAsync(url);
            CheckResultStatus(result);

            using (var stream = await result.Content.ReadAsStreamAsync())
            {
                return GetJSONObjectFromResponse(stream);
            }
        }

        protected async Task<JArray> GetRequestResultArrayAsync(HttpClient client,
            IDictionary<string, string> queryData, string apiCommand)
        {
            if (!_networkManager.IsConnected())
            {
                throw new NetworkFailureException();
            }

            var url = GetUrl(apiCommand) + "?" + GetQueryString(queryData);
            var result = await client.GetAsync(url);
            CheckResultStatus(result);

            using (var stream = await result.Content.ReadAsStreamAsync())
            {
                // JArray.Load throws when the body is an object or a bare value rather than an
                // array.
                return GetJSONArrayFromResponse(stream);
            }
        }
        
        protected async Task<JArray> GetRequestResultArrayAsync(HttpClient client, IList<IQueryItem> queryData,
            string apiCommand)
        {
            if (!_networkManager.IsConnected())
            {
                throw new NetworkFailureException();
            }

            // Items are joined through their ToString output, not ToQueryString, so each item's
            // ToString must yield its escaped key=value text.
            var url = $"{_serverApiPath}/{apiCommand}" + "?" + GetQueryString(queryData);
            var result = await client.GetAsync(url);
            CheckResultStatus(result);

            using (var stream = await result.Content.ReadAsStreamAsync())
            {
                return GetJSONArrayFromResponse(stream);
            }
        }

        protected JToken GetRequestResultObject(HttpClient client, Dictionary<string, string> postData,
            string apiCommand)
        {
            if (!_networkManager.IsConnected())
            {
                throw new NetworkFailureException();
            }

            var url = $"{_serverApiPath}/{apiCommand}" + "?" + GetQueryString(postData);
            var result = client.GetAsync(url).Result;
            CheckResultStatus(result);

            using (var stream = result.Content.ReadAsStreamAsync().Result)
            {
                return GetJSONObjectFromResponse(stream);
            }
        }

        /// <summary>
        ///     Extracts string from dictionary and  prepares in the format key1=value1&key2=value2 it also escapes  the key and
        ///     values.
        ///     EscapeDataString  method will encode illegal characters into URL compatiable format.
        /// </summary>
        /// <returns>Returns the properly URL escaped query string</returns>
        /// <param name='postData'>
        ///     The query dictionary to be converted.
        /// </param>
        protected string GetQueryString(IDictionary<string, string> postData)
        {
            // Each pair is escaped separately: {"a b": "x&y"} gives "a%20b=x%26y", and an empty
            // dictionary gives an empty string. A null value makes EscapeDataString throw
            // ArgumentNullException.
            return string.Join("&", postData
                .Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value)));
        }

        /// <summary>
        ///     Joins the query items into the format key1=value1&key2=value2.
        /// </summary>
        /// <returns>Returns the properly URL escaped query string</returns>
        /// <param name='queryData'>
        ///     The query items to be converted.
        /// </param>
        protected string GetQueryString(IList<IQueryItem> queryData)
        {
            // string.Join calls ToString on each item; items whose ToString yields "ids=1&ids=2"
            // and "page=3" combine into "ids=1&ids=2&page=3".
            return string.Join<IQueryItem>("&", queryData);
        }

        /// <summary>
        ///     Mentods extracts the JSonObject from a stream of bytes returned from the HTTPResponse via the HTTPClient
        /// </summary>
        /// <returns>
        ///     The JSON object from the stream.
        /// </returns>
        /// <param name='stream'>
        ///     Stream.
        /// </param>
        protected JToken GetJSONObjectFromResponse(Stream stream)
        {
            using (var reader = new StreamReader(stream))
            using (var jsonReader = new JsonTextReader(reader))
            {
                // Disposing the readers also closes the response stream that the caller's using
                // block holds.
                return JToken.Load(jsonReader);
            }
        }

        protected JToken GetJSONObjectFromResponse(string response)
        {
            try
            {
                return JToken.Parse(response);
            }
            catch
            {
                // Any parse failure becomes a plain Exception whose message includes the full raw
                // response text.
                throw new Exception("Unable To Parse Response: \r\n" + response);
            }
        }

        /// <summary>
        ///     Mentods extracts the JSonArray from a stream of bytes returned from the HTTPResponse via the HTTPClient
        /// </summary>
        /// <returns>
        ///     The JSON array from the stream.
        /// </returns>
        /// <param name='stream'>
        ///     Stream.
        /// </param>
        protected JArray GetJSONArrayFromResponse(Stream stream)
        {
            using (var reader = new StreamReader(stream))
            using (var jsonReader = new JsonTextReader(reader))
            {
                return JArray.Load(jsonReader);
            }
        }

        protected JArray GetJSONArrayFromResponse(string response)
        {
            try
            {
                return JArray.Parse(response);
            }
            catch
            {
                throw new Exception("Unable To Parse Response: \r\n" + response);
            }
        }

        protected void CheckAndAddAuthorizationHeaders(HttpClient httpClient, string token)
        {
            // With no token the header is left untouched, so a Token set by an earlier caller
            // stays on the shared client.
            if (string.IsNullOrEmpty(token))
            {
                //this is not always error. For example request to reset password using email does not require any token
                return;
            }

            // Add on an existing header would append a second value, so the header is only added
            // when absent and replaced when it differs.
            if (!httpClient.DefaultRequestHeaders.Contains("Token"))
            {
                httpClient.DefaultRequestHeaders.Add("Token", token);
            }
            else
            {
                // Only the first value is compared; on a mismatch the header is removed and added
                // again, so one value remains.
                var dictionValue = httpClient.DefaultRequestHeaders.Single(h => h.Key == "Token").Value.First();
                if (dictionValue != token)
                {
                    httpClient.DefaultRequestHeaders.Remove("Token");
                    httpClient.DefaultRequestHeaders.Add("Token", token);
                }
            }
        }

        protected bool CheckResultStatus(HttpResponseMessage result)
        {
            // A non-success status is logged with the whole response and thrown as an Exception
            // carrying only the reason phrase; the method never returns false.
            if (!result.IsSuccessStatusCode)
            {
                _logger.LogFailedRequestResponse(result);
                throw new Exception(result.ReasonPhrase);
            }

            return result.IsSuccessStatusCode;
        }

        protected static MultipartFormDataContent PrepareMultipartFormDataContent(string fileName, Stream imageStream)
        {
            // The whole stream is read into memory, reading until the buffer is full.
            var bytes = new byte[imageStream.Length];
            // Rewinding first means a stream already read to its end is still copied in full; this
            // needs a seekable stream with a known Length.
            imageStream.Position = 0;
            imageStream.ReadExactly(bytes, 0, bytes.Length);
            return PrepareMultipartFormDataContent(fileName, bytes);
        }

        protected static MultipartFormDataContent PrepareMultipartFormDataContent(string fileName, byte[] bytes)
        {
            var bac = new ByteArrayContent(bytes);
            // The part is raw octet-stream with a form-data disposition that carries only the file
            // name, with no field name.
            bac.Headers.ContentType = MediaTypeHeaderValue.Parse("application/octet-stream");
            bac.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data")
            {
                FileName = fileName
            };
            return new MultipartFormDataContent("---------------------------------")
            {
                bac
            };
        }

        protected string GetUrl(string apiCommand) => $"{_serverApiPath}/{apiCommand}";
    }
}
