// Stand-in for the peripherals device host (the Peripherals/DeviceHost.exe that
// PeripheralsHelper starts) with a weighing scale, a pole display and a cash drawer behind it.
// ws://localhost:54749/ws takes the JSON messages of PeripheralsWebSocketProcessor
// ({deviceType, actionCode, content, deviceName}) and answers {status: PASS|FAIL, message};
// /api/configurations keeps the port settings posted by PeripheralsProcessor.
// The scale reports the weight it was given (--weight, PUT /standin/scale or the Weight property);
// pole display lines and cash drawer openings are recorded (GET /standin/pole-display, /standin/cash-drawer).
// Start: dotnet run --project stubs/DeviceHost -- --urls http://localhost:54749 --weight 1.250
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace DeviceHost
{
    public sealed class DeviceHostStandIn : IAsyncDisposable
    {
        private readonly ConcurrentQueue<string> poleDisplayLines = new ConcurrentQueue<string>();
        private readonly ConcurrentQueue<CashDrawerOpening> cashDrawerOpenings = new ConcurrentQueue<CashDrawerOpening>();
        private JsonNode configuration = new JsonObject { ["configs"] = new JsonObject() };
        private WebApplication app;

        /// <summary>
        /// The weight on the scale, as the scale reports it (e.g. "1.250"); null when nothing is on it.
        /// </summary>
        public string Weight { get; set; }

        public string WeightUnit { get; set; } = "kg";

        /// <summary>
        /// The serial ports the host lists (none unless given).
        /// </summary>
        public List<string> Ports { get; set; } = new List<string>();

        public IReadOnlyList<string> PoleDisplayLines => poleDisplayLines.ToList();

        public IReadOnlyList<CashDrawerOpening> CashDrawerOpenings => cashDrawerOpenings.ToList();

        public string Url => app.Urls.First();

        public static async Task Main(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            if (string.IsNullOrEmpty(builder.Configuration["urls"]))
            {
                builder.WebHost.UseUrls("http://localhost:54749");
            }
            var standIn = new DeviceHostStandIn { Weight = builder.Configuration["weight"] };
            await standIn.Build(builder).RunAsync();
        }

        public static async Task<DeviceHostStandIn> StartAsync(string url)
        {
            var builder = WebApplication.CreateBuilder();
            builder.WebHost.UseUrls(url);
            var standIn = new DeviceHostStandIn();
            await standIn.Build(builder).StartAsync();
            return standIn;
        }

        public async ValueTask DisposeAsync()
        {
            await app.StopAsync();
            await app.DisposeAsync();
        }

        private WebApplication Build(WebApplicationBuilder builder)
        {
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            app = builder.Build();
            app.UseWebSockets();
            app.Map("/ws", async context =>
            {
                if (!context.WebSockets.IsWebSocketRequest)
                {
                    context.Response.StatusCode = StatusCodes.Status400BadRequest;
                    return;
                }
                using var socket = await context.WebSockets.AcceptWebSocketAsync();
                await ServeAsync(socket, context.RequestAborted);
            });
            app.MapGet("/api/configurations", (HttpRequest request) => request.Query["action"] == "listports"
                ? Results.Json(new JsonObject { ["ports"] = new JsonArray(Ports.Select(p => (JsonNode)p).ToArray()), ["status"] = "PASS" })
                : Results.Text(configuration.ToJsonString(), "application/json"));
            app.MapPost("/api/configurations", async (HttpRequest request) =>
            {
                using var reader = new StreamReader(request.Body);
                configuration = JsonNode.Parse(await reader.ReadToEndAsync());
                return Results.Json(new JsonObject { ["status"] = "PASS" });
            });
            app.MapPut("/standin/scale", async (HttpRequest request) =>
            {
                using var reader = new StreamReader(request.Body);
                var weight = (await reader.ReadToEndAsync()).Trim();
                Weight = weight.Length == 0 ? null : weight;
                return Results.NoContent();
            });
            app.MapGet("/standin/pole-display", () => Results.Json(PoleDisplayLines));
            app.MapGet("/standin/cash-drawer", () => Results.Json(CashDrawerOpenings));
            return app;
        }

        private async Task ServeAsync(WebSocket socket, CancellationToken token)
        {
            var buffer = new byte[8192];
            while (socket.State == WebSocketState.Open)
            {
                using var message = new MemoryStream();
                WebSocketReceiveResult received;
                do
                {
                    received = await socket.ReceiveAsync(buffer, token);
                    message.Write(buffer, 0, received.Count);
                }
                while (!received.EndOfMessage);
                if (received.MessageType == WebSocketMessageType.Close)
                {
                    await socket.CloseAsync(WebSocketCloseStatus.NormalClosure, string.Empty, token);
                    return;
                }
                var reply = Answer(Encoding.UTF8.GetString(message.ToArray()));
                await socket.SendAsync(Encoding.UTF8.GetBytes(reply.ToJsonString()), WebSocketMessageType.Text, true, token);
            }
        }

        /// <summary>
        /// READ from the scale answers the weight; WRITE to the pole display shows the line; WRITE to
        /// the cash drawer opens it (the content is the drawer's kick sequence).
        /// </summary>
        private JsonObject Answer(string text)
        {
            JsonNode request;
            try
            {
                request = JsonNode.Parse(text);
            }
            catch (System.Text.Json.JsonException)
            {
                return Reply("FAIL", "The request is not JSON.");
            }
            var deviceType = request?["deviceType"]?.ToString();
            var actionCode = request?["actionCode"]?.ToString();
            if (deviceType == "WeighingScale" && actionCode == "READ")
            {
                var weight = Weight;
                return weight == null
                    ? Reply("FAIL", "No weight on the scale.")
                    : new JsonObject { ["status"] = "PASS", ["message"] = new JsonObject { ["value"] = weight, ["status"] = "PASS", ["unit"] = WeightUnit, ["message"] = string.Empty } };
            }
            if (deviceType == "PoleDisplay" && actionCode == "WRITE")
            {
                poleDisplayLines.Enqueue(request["content"]?.ToString() ?? string.Empty);
                return Reply("PASS", "Displayed");
            }
            if (deviceType == "CashDrawer" && actionCode == "WRITE")
            {
                cashDrawerOpenings.Enqueue(new CashDrawerOpening(request["deviceName"]?.ToString(), request["content"]?.ToString()));
                return Reply("PASS", "Cash drawer opened");
            }
            return Reply("FAIL", "Unsupported request: " + deviceType + " " + actionCode);
        }

        private static JsonObject Reply(string status, string message)
        {
            return new JsonObject { ["status"] = status, ["message"] = message };
        }
    }

    /// <summary>
    /// One opening of the cash drawer: the printer it hangs on and the sequence sent.
    /// </summary>
    public sealed record CashDrawerOpening(string DeviceName, string Sequence);
}
