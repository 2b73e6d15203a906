// Stand-in for the app's backend server: builds the minimal-API application on 127.0.0.1, maps every endpoint
// the app's web clients call, and starts the job runner. ServerHost.Start hosts it inside another program
// (the device); Program.Main runs it alone. Api holds the plumbing every endpoint shares: the body read with
// Newtonsoft.Json, the token lookup (body, query "token", then the Token header; unknown → HTTP 401), one
// lock around the state, and the reply serialized with Newtonsoft.Json (enums as numbers).
using System;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace Cynelin.Server
{
    public static class ServerHost
    {
        /// <summary>
        /// Builds, maps and starts the server on the URL (its host is forced to 127.0.0.1; port 0 takes a free
        /// port, then app.Urls holds the real address). Logs nothing, so the hosting program's output stays its own.
        /// </summary>
        public static WebApplication Start(string url)
        {
            var app = Build(url, quiet: true);
            app.StartAsync().GetAwaiter().GetResult();
            return app;
        }

        /// <summary>The in-memory state of a server built here.</summary>
        public static ServerState StateOf(WebApplication app) => app.Services.GetRequiredService<ServerState>();

        public static WebApplication Build(string url, bool quiet)
        {
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions
            {
                ApplicationName = typeof(ServerHost).Assembly.GetName().Name,
                ContentRootPath = AppContext.BaseDirectory
            });
            if (quiet) builder.Logging.ClearProviders();
            builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
            builder.WebHost.UseUrls(Loopback(url));
            var state = new ServerState();
            builder.Services.AddSingleton(state);
            var app = builder.Build();

            var api = new Api(app, state);
            SessionEndpoints.Map(api);
            UserEndpoints.Map(api);
            Credits.Map(api);
            FileEndpoints.Map(api);
            Jobs.Map(api);

            var runner = new JobRunner(state);
            app.Lifetime.ApplicationStarted.Register(runner.Start);
            app.Lifetime.ApplicationStopping.Register(runner.Stop);
            return app;
        }

        /// <summary>The same URL with its host set to 127.0.0.1, so the server never listens beyond loopback.</summary>
        public static string Loopback(string url)
        {
            var uri = new UriBuilder(string.IsNullOrEmpty(url) ? "http://127.0.0.1:5080" : url.Replace("*", "0.0.0.0").Replace("+", "0.0.0.0"));
            uri.Host = "127.0.0.1";
            return uri.Uri.GetLeftPart(UriPartial.Authority);
        }
    }

    public delegate object Handler<T>(HttpContext ctx, Account user, T body);

    public class Api
    {
        public readonly WebApplication App;
        public readonly ServerState S;

        public Api(WebApplication app, ServerState state)
        {
            App = app;
            S = state;
        }

        /// <summary>A POST with a JSON body of type T; bodyToken picks a token out of the body when it carries one.</summary>
        public void Post<T>(string path, bool auth, Handler<T> handler, Func<T, string> bodyToken = null)
        {
            App.MapPost(path, async (HttpContext ctx) =>
            {
                string text = await new StreamReader(ctx.Request.Body).ReadToEndAsync();
                T body;
                try { body = string.IsNullOrWhiteSpace(text) ? default : JsonConvert.DeserializeObject<T>(text); }
                catch (JsonException) { return Results.BadRequest(); }
                string token = body != null && bodyToken != null ? bodyToken(body) : null;
                return Run(ctx, auth, token, user => handler(ctx, user, body));
            });
        }

        public void Get(string path, bool auth, Handler<object> handler)
        {
            App.MapGet(path, (HttpContext ctx) => Run(ctx, auth, null, user => handler(ctx, user, null)));
        }

        private IResult Run(HttpContext ctx, bool auth, string token, Func<Account, object> work)
        {
            lock (S.Gate)
            {
                var user = S.ByToken(TokenOf(ctx, token));
                if (auth && user == null) return Results.StatusCode(StatusCodes.Status401Unauthorized);
                object result = work(user);
                return result as IResult ?? Json(result);
            }
        }

        public static IResult Json(object value) => Results.Content(JsonConvert.SerializeObject(value), "application/json");

        /// <summary>The token a call carries: in its body, else in the query ("token"), else in the Token header.</summary>
        public static string TokenOf(HttpContext ctx, string bodyToken) =>
            First(bodyToken, Query(ctx, "token"), ctx.Request.Headers["Token"].FirstOrDefault());

        public static string Query(HttpContext ctx, string key) => ctx.Request.Query[key].FirstOrDefault();

        public static Guid QueryGuid(HttpContext ctx, string key) => Guid.TryParse(Query(ctx, key), out var id) ? id : Guid.Empty;

        /// <summary>The server's own address as the request reached it, for the URLs it hands out.</summary>
        public static string BaseUrl(HttpContext ctx) => $"{ctx.Request.Scheme}://{ctx.Request.Host}{ctx.Request.PathBase}";

        private static string First(params string[] values) => values.FirstOrDefault(v => !string.IsNullOrEmpty(v));
    }
}
