// Stands in for the app's backend: the REST service behind src/Interfaces/API (routes under /api/v3.0) and the
// region service (under /api/v1.0), as an ASP.NET Core minimal API on 127.0.0.1 with its state in memory (ApiStore).
// Answers are ZalvoNiaResponse envelopes { Succeed, Errors, Result }; a bearer token that is not valid gets 401.
using System;
using System.IO;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace ZalvoNia.Api
{
    public partial class ApiServer
    {
        #region Fields

        private static readonly JsonSerializerOptions _jsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        private WebApplication _app;

        /// <summary>The bound base URL, e.g. "http://127.0.0.1:45123" (no trailing slash).</summary>
        public string Url { get; private set; }
        public ApiStore Store { get; private set; }

        #endregion

        #region Start and stop

        /// <summary>Loads seed.json from the assembly's folder and starts listening; port 0 takes a free port.</summary>
        public static async Task<ApiServer> StartAsync(string url = "http://127.0.0.1:0")
        {
            var folder = Path.GetDirectoryName(typeof(ApiServer).Assembly.Location);
            var server = new ApiServer { Store = ApiStore.Load(Path.Combine(string.IsNullOrEmpty(folder) ? AppContext.BaseDirectory : folder, "seed.json")) };

            var builder = WebApplication.CreateSlimBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
            builder.Logging.ClearProviders();
            // No console lifetime: in another program's process, Ctrl+C belongs to that program.
            builder.Services.AddSingleton<IHostLifetime, PlainLifetime>();
            server._app = builder.Build();
            server._app.Urls.Clear();
            server._app.Urls.Add(url);
            server.MapAccountRoutes(server._app.MapGroup("/api/v3.0"), server._app.MapGroup("/api/v1.0"));
            server.MapDataRoutes(server._app.MapGroup("/api/v3.0"));
            await server._app.StartAsync();

            var addresses = server._app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses;
            server.Url = addresses.First().TrimEnd('/');
            return server;
        }

        public async Task StopAsync()
        {
            await _app.StopAsync();
            await _app.DisposeAsync();
        }

        private class PlainLifetime : IHostLifetime
        {
            public Task WaitForStartAsync(CancellationToken cancellationToken) => Task.CompletedTask;
            public Task StopAsync(CancellationToken cancellationToken) => Task.CompletedTask;
        }

        #endregion

        #region Request handling

        /// <summary>Public: the token is ignored. Open: a guest (no token) is served. User: signed in only.</summary>
        private enum Access { Public, Open, User }

        /// <summary>A business error: HTTP 200 with Succeed false and the message in Errors.</summary>
        private class ApiError : Exception
        {
            public ApiError(string message) : base(message) { }
        }

        private class Call
        {
            public HttpContext Context { get; set; }
            public JsonNode Body { get; set; }
            public JsonObject User { get; set; }
            public ApiSession Session { get; set; }

            public string Route(string name) => Context.Request.RouteValues[name]?.ToString();
            public string Query(string name) => Context.Request.Query[name].FirstOrDefault();
            public string Field(string name) => Body is JsonObject o ? ApiStore.Text(o[name]) : null;
        }

        /// <summary>
        /// Maps one route. The handler runs under the store's lock with the caller resolved: an unknown,
        /// expired or dropped bearer token gets 401; so does a guest where the route is for users or the
        /// guest's element refuses it; a signed-in user whose element refuses it gets its message as a business error.
        /// </summary>
        private void Map(IEndpointRouteBuilder group, string method, string pattern, Access access, string element, Func<Call, JsonNode> handler)
        {
            group.MapMethods(pattern, new[] { method }, async (HttpContext context) =>
            {
                var call = new Call { Context = context, Body = await ReadBody(context.Request) };
                JsonNode answer = null;
                lock (Store)
                {
                    if (access == Access.Public || Authorize(call, access, element, out answer))
                    {
                        try
                        {
                            answer = Ok(handler(call));
                        }
                        catch (ApiError error)
                        {
                            answer = Fail(error.Message);
                        }
                    }
                }
                if (answer == null)
                {
                    context.Response.StatusCode = StatusCodes.Status401Unauthorized;
                    return;
                }
                context.Response.ContentType = "application/json; charset=utf-8";
                await context.Response.WriteAsync(answer.ToJsonString(_jsonOptions));
            });
        }

        /// <summary>True when the handler may run; false with a null answer for 401, or with a business error.</summary>
        private bool Authorize(Call call, Access access, string element, out JsonNode answer)
        {
            answer = null;
            string header = call.Context.Request.Headers.Authorization;
            if (!string.IsNullOrEmpty(header))
            {
                var token = header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? header.Substring(7).Trim() : string.Empty;
                call.Session = Store.FindSession(token);
                if (call.Session == null)
                    return false;
                call.User = Store.UserById(call.Session.UserId);
            }
            else if (access == Access.User)
            {
                return false;
            }
            if (element == null)
                return true;
            var (hasAccess, message) = Store.ElementAccess(call.User, element);
            if (!hasAccess && call.User != null)
                answer = Fail(message);
            return hasAccess;
        }

        private static async Task<JsonNode> ReadBody(HttpRequest request)
        {
            if (request.ContentType == null || !request.ContentType.Contains("json", StringComparison.OrdinalIgnoreCase))
                return null;
            try
            {
                return await JsonNode.ParseAsync(request.Body, new JsonNodeOptions { PropertyNameCaseInsensitive = true });
            }
            catch (JsonException)
            {
                return null;
            }
        }

        private static JsonObject Ok(JsonNode result) =>
            new JsonObject { ["Succeed"] = true, ["Errors"] = new JsonArray(), ["Result"] = result };

        private static JsonObject Fail(string error) =>
            new JsonObject { ["Succeed"] = false, ["Errors"] = new JsonArray(error), ["Result"] = null };

        #endregion
    }
}
