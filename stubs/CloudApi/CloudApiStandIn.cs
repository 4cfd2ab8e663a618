// Stand-in for the cloud API (web reporter) that the sync engine, sales upload, login and
// registration call through APIClient: AppSettings.WebReporter.WebReporterLink,
// WebReporterAPILink (<link>/api/retail/v1/), RestaurantWebReporterAPILink and the SamUrl setting.
// GET <any prefix>/<resource>[/<id>] serves what was posted to that resource; POST keeps the
// records, PUT updates the fields it carries; licence calls always refuse: login answers that the
// plan has expired, every SamUrl licence script (*.php) answers not purchased, addonLicenseDetails
// answers every add-on expired. Feedback (SamUrl's whatsnow_service.php) is no licence script:
// it is kept and answered as accepted. Of the server's own work it does the cash session's part:
// a session posted is open (its bills numbered on from the last one posted) until a PUT with its
// end time closes it, and a session is served with its cash in and out and expected cash (opening
// cash + cash sales - cash refunds + cash in - cash out, from the sales, refunds and session cash
// transactions posted), once closed with the counted cash against it, and with its sales,
// discounts, refunds, orders and payment summary as the session screen reads them, from the
// sales, refunds and orders posted.
// Start: dotnet run --project stubs/CloudApi -- --urls http://127.0.0.1:5080
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace CloudApi
{
    public sealed class CloudApiStandIn : IAsyncDisposable
    {
        private static readonly JsonNodeOptions NodeOptions = new JsonNodeOptions { PropertyNameCaseInsensitive = true };
        private const string FeedbackScript = "whatsnow_service.php";
        private const string Sessions = "sessions";
        private readonly WebApplication app;

        private CloudApiStandIn(WebApplication app, ResourceStore store)
        {
            this.app = app;
            Store = store;
        }

        /// <summary>
        /// What was posted, by resource name.
        /// </summary>
        public ResourceStore Store { get; }

        /// <summary>
        /// The address it listens on, e.g. http://127.0.0.1:5080 (the actual port when started on port 0).
        /// </summary>
        public string Url => app.Urls.First();

        public static async Task Main(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            if (string.IsNullOrEmpty(builder.Configuration["urls"]))
            {
                builder.WebHost.UseUrls("http://127.0.0.1:5080");
            }
            var app = Build(builder, new ResourceStore());
            await app.RunAsync();
        }

        /// <summary>
        /// Starts it in-process on the given address (port 0 picks a free one).
        /// </summary>
        public static async Task<CloudApiStandIn> StartAsync(string url)
        {
            var builder = WebApplication.CreateBuilder();
            builder.WebHost.UseUrls(url);
            var store = new ResourceStore();
            var app = Build(builder, store);
            await app.StartAsync();
            return new CloudApiStandIn(app, store);
        }

        public async ValueTask DisposeAsync()
        {
            await app.StopAsync();
            await app.DisposeAsync();
        }

        private static WebApplication Build(WebApplicationBuilder builder, ResourceStore store)
        {
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            var app = builder.Build();
            app.Run(context => HandleAsync(context, store));
            return app;
        }

        private static async Task HandleAsync(HttpContext context, ResourceStore store)
        {
            var segments = context.Request.Path.Value.Split('/', StringSplitOptions.RemoveEmptyEntries);
            if (segments.Length == 0)
            {
                await Answer(context, StatusCodes.Status404NotFound, Error("NOT_FOUND", "No resource named."));
                return;
            }
            var resource = segments[^1];
            string id = null;
            if (segments.Length > 1 && IsId(resource))
            {
                id = resource;
                resource = segments[^2];
            }

            if (resource.Equals("login", StringComparison.OrdinalIgnoreCase) && segments.Length > 1 && segments[^2].Equals("mauth", StringComparison.OrdinalIgnoreCase))
            {
                var expired = Error("PLAN_EXPIRED", "The plan of this account has expired.");
                expired["status"] = "failure";
                expired["expiredIn"] = 0;
                expired["expiryDate"] = Yesterday();
                expired["expiryMessage"] = "The plan of this account has expired.";
                await Answer(context, StatusCodes.Status403Forbidden, expired);
                return;
            }
            if (resource.Equals(FeedbackScript, StringComparison.OrdinalIgnoreCase) && HttpMethods.IsPost(context.Request.Method))
            {
                await Answer(context, StatusCodes.Status200OK, Success(store.Put(resource, Records(await ReadBody(context), resource))));
                return;
            }
            if (resource.EndsWith(".php", StringComparison.OrdinalIgnoreCase))
            {
                var refused = Error("LICENSE_NOT_PURCHASED", "No licence has been purchased for this customer.");
                refused["status"] = "failure";
                await Answer(context, StatusCodes.Status403Forbidden, refused);
                return;
            }
            if (resource.Equals("addonLicenseDetails", StringComparison.OrdinalIgnoreCase) && HttpMethods.IsPost(context.Request.Method))
            {
                await Answer(context, StatusCodes.Status200OK, AddonLicencesExpired(await ReadBody(context)));
                return;
            }

            var method = context.Request.Method;
            if (HttpMethods.IsGet(method))
            {
                var one = id == null ? null : One(resource, id, store);
                await Answer(context, id != null && one == null ? StatusCodes.Status404NotFound : StatusCodes.Status200OK, id == null ? List(context.Request.Query, resource, store) : one ?? Error("NOT_FOUND", "No record available"));
            }
            else if (HttpMethods.IsPost(method) || HttpMethods.IsPut(method))
            {
                var records = Records(await ReadBody(context), resource);
                if (id != null && records.Count == 1)
                {
                    records[0]["id"] = long.TryParse(id, out long numericId) ? JsonValue.Create(numericId) : JsonValue.Create(id);
                }
                if (resource.Equals(Sessions, StringComparison.OrdinalIgnoreCase))
                {
                    // Opened by its post, closed by the PUT that gives its end time. The server
                    // numbers the bills of a session it opens: its invoice sequence (the next bill's
                    // number, which the till takes on reading the session back) follows the last
                    // bill posted, 1 for the first.
                    foreach (var record in records)
                    {
                        if (HttpMethods.IsPost(method))
                        {
                            record["status"] = "Open";
                            if (Number(record["invoiceSequence"]) <= 0)
                            {
                                record["invoiceSequence"] = (long)store.Get("sales").Select(i => Number(i["invoiceNo"])).DefaultIfEmpty(0).Max() + 1;
                            }
                        }
                        else if (record["endTime"] != null)
                        {
                            record["status"] = "Closed";
                        }
                    }
                }
                var ids = HttpMethods.IsPut(method) ? store.Update(resource, records) : store.Put(resource, records);
                await Answer(context, StatusCodes.Status200OK, Success(ids));
            }
            else
            {
                await Answer(context, StatusCodes.Status405MethodNotAllowed, Error("METHOD_NOT_ALLOWED", method + " is not served here."));
            }
        }

        /// <summary>
        /// One page of a resource: q=field==value,field>>number narrows it, limit and page pick the page.
        /// </summary>
        private static JsonObject List(IQueryCollection query, string resource, ResourceStore store)
        {
            IEnumerable<JsonObject> items = store.Get(resource);
            foreach (var clause in query["q"].ToString().Split(',', StringSplitOptions.RemoveEmptyEntries))
            {
                var parts = clause.Split("==", 2);
                var above = clause.Split(">>", 2);
                if (parts.Length == 2)
                {
                    items = items.Where(i => i.TryGetPropertyValue(parts[0].Trim(), out var value) && string.Equals(value?.ToString(), parts[1].Trim(), StringComparison.OrdinalIgnoreCase));
                }
                else if (above.Length == 2 && double.TryParse(above[1], NumberStyles.Float, CultureInfo.InvariantCulture, out double bound))
                {
                    items = items.Where(i => i.TryGetPropertyValue(above[0].Trim(), out var value) && double.TryParse(value?.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out double number) && number > bound);
                }
            }
            var all = items.ToList();
            int limit = int.TryParse(query["limit"], out int l) && l > 0 ? l : Math.Max(all.Count, 1);
            int page = int.TryParse(query["page"], out int p) && p > 0 ? p : 1;
            int totalPages = Math.Max(1, (all.Count + limit - 1) / limit);
            var pageItems = all.Skip((page - 1) * limit).Take(limit).ToList();
            if (resource.Equals(Sessions, StringComparison.OrdinalIgnoreCase))
            {
                pageItems.ForEach(i => SessionTotals(i, store));
            }
            var result = new JsonObject
            {
                [resource] = new JsonArray(pageItems.Select(i => (JsonNode)i).ToArray()),
                ["count"] = pageItems.Count,
                ["total_records"] = all.Count,
                ["current_page"] = page,
                ["per_page"] = limit,
                ["total_pages"] = totalPages,
                ["has_more_pages"] = page < totalPages,
            };
            if (all.Count == 0)
            {
                result["message"] = "No record available";
            }
            return result;
        }

        /// <summary>
        /// One record, both as a one-item list under the resource name and as an object under its
        /// singular ("sessions/5" gives "sessions": [..] and "session": {..}).
        /// </summary>
        private static JsonObject One(string resource, string id, ResourceStore store)
        {
            var record = store.Find(resource, id);
            if (record == null)
            {
                return null;
            }
            if (resource.Equals(Sessions, StringComparison.OrdinalIgnoreCase))
            {
                SessionTotals(record, store);
            }
            var singular = resource.EndsWith("s", StringComparison.Ordinal) ? resource.Substring(0, resource.Length - 1) : resource + "Item";
            return new JsonObject { [resource] = new JsonArray(record.DeepClone()), [singular] = record };
        }

        /// <summary>
        /// The session's figures as the server reports them, from what was posted for it (sales,
        /// refunds and orders cancelled left out): cash in and out from the session cash
        /// transactions, expected cash = opening cash + the cash paid on its sales - the cash paid
        /// out on its refunds + cash in - cash out; a closed session also gets the counted cash
        /// (closeCashInHand) as actualCash and shortage = actual - expected (negative when short).
        /// Its sales (count, total, and those with a bill or item discount: count, amount), refunds
        /// and orders (count, total), and a payment summary row per transaction type (sale, return)
        /// and payment type; each row has its own autoId, the key the till keeps it under.
        /// </summary>
        private static void SessionTotals(JsonObject session, ResourceStore store)
        {
            var id = session["id"]?.ToString();
            var moves = store.Get("sessionCashTransactions").Where(t => t["sessionId"]?.ToString() == id).ToList();
            double cashIn = moves.Where(t => string.Equals(t["type"]?.ToString(), "cashIn", StringComparison.OrdinalIgnoreCase)).Sum(t => Number(t["amount"]));
            double cashOut = moves.Where(t => string.Equals(t["type"]?.ToString(), "cashOut", StringComparison.OrdinalIgnoreCase)).Sum(t => Number(t["amount"]));
            var sales = Posted("sales", id, store);
            var refunds = Posted("refunds", id, store);
            var orders = Posted("orders", id, store);
            double expected = Number(session["openingCash"]) + Cash(sales) - Cash(refunds) + cashIn - cashOut;
            session["cashIn"] = cashIn;
            session["cashOut"] = cashOut;
            session["expectedCash"] = expected;
            if (session["status"]?.ToString() == "Closed")
            {
                double actual = Number(session["closeCashInHand"]);
                session["actualCash"] = actual;
                session["shortage"] = Math.Round(actual - expected, 2);
            }
            var discounts = sales.Select(s => Number(s["totalBillDiscountAmount"]) + Number(s["totalItemDiscountAmount"])).Where(d => d != 0).ToList();
            session["salesCount"] = sales.Count;
            session["totalSalesValue"] = sales.Sum(s => Number(s["totalAmount"]));
            session["discountCount"] = discounts.Count;
            session["discountAmount"] = discounts.Sum();
            session["refundCount"] = refunds.Count;
            session["refundAmount"] = refunds.Sum(r => Number(r["totalAmount"]));
            session["ordersCount"] = orders.Count;
            session["totalOrdersValue"] = orders.Sum(o => Number(o["totalAmount"]));
            var payments = sales.SelectMany(Payments).Select(p => (Transaction: "sale", Payment: p)).Concat(refunds.SelectMany(Payments).Select(p => (Transaction: "return", Payment: p)));
            session["paymentSummaries"] = new JsonArray(payments.GroupBy(i => (i.Transaction, Type: i.Payment["type"]?.ToString()))
                .Select((g, n) => (JsonNode)new JsonObject { ["autoId"] = (long)Number(session["id"]) * 1000 + n + 1, ["transactionType"] = g.Key.Transaction, ["type"] = g.Key.Type, ["name"] = g.Key.Type, ["amount"] = g.Sum(i => Number(i.Payment["amount"])) })
                .ToArray());
        }

        /// <summary>
        /// What was posted to the resource for the session, cancelled ones left out.
        /// </summary>
        private static List<JsonObject> Posted(string resource, string sessionId, ResourceStore store)
        {
            return store.Get(resource).Where(i => i["sessionId"]?.ToString() == sessionId && !(i["status"]?.ToString() ?? string.Empty).StartsWith("Cancel", StringComparison.OrdinalIgnoreCase)).ToList();
        }

        /// <summary>
        /// The cash paid on what was posted (its payments of type CASH).
        /// </summary>
        private static double Cash(IEnumerable<JsonObject> posted)
        {
            return posted.SelectMany(Payments).Where(p => string.Equals(p["type"]?.ToString(), "CASH", StringComparison.OrdinalIgnoreCase)).Sum(p => Number(p["amount"]));
        }

        private static IEnumerable<JsonObject> Payments(JsonObject posted)
        {
            return (posted["payments"] as JsonArray ?? new JsonArray()).OfType<JsonObject>();
        }

        private static double Number(JsonNode value)
        {
            return double.TryParse(value?.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out double number) ? number : 0;
        }

        /// <summary>
        /// Every add-on asked for (by target_code) is answered as expired yesterday: the stand-in
        /// sells no add-on licences.
        /// </summary>
        private static JsonObject AddonLicencesExpired(JsonNode body)
        {
            var ids = new JsonArray();
            foreach (var addon in (body?["addonLicenseDetails"] as JsonArray) ?? new JsonArray())
            {
                var code = addon?["target_code"]?.ToString();
                ids.Add(new JsonObject
                {
                    ["id"] = code,
                    ["data"] = new JsonObject { ["expiryDate"] = Yesterday(), ["addonName"] = "Add-on " + code + " (not purchased)" },
                });
            }
            return new JsonObject { ["result"] = new JsonObject { ["status"] = "success", ["ids"] = ids } };
        }

        /// <summary>
        /// The records in a posted body: an array, an object holding one array ({"items": [..]},
        /// {"sales": [..]}) or one object ({"session": {..}}), or a single object.
        /// </summary>
        private static List<JsonObject> Records(JsonNode body, string resource)
        {
            if (body is JsonArray array)
            {
                return array.OfType<JsonObject>().Select(i => (JsonObject)i.DeepClone()).ToList();
            }
            if (body is JsonObject obj)
            {
                JsonNode inner = obj[resource] as JsonArray ?? obj["items"] as JsonArray ?? (obj.Count == 1 ? obj.First().Value as JsonArray ?? (JsonNode)(obj.First().Value as JsonObject) : null);
                return inner != null ? Records(inner, resource) : new List<JsonObject> { (JsonObject)obj.DeepClone() };
            }
            return new List<JsonObject>();
        }

        private static JsonObject Success(List<string> ids)
        {
            return new JsonObject
            {
                ["result"] = new JsonObject
                {
                    ["status"] = "success",
                    ["id"] = ids.Count > 0 && long.TryParse(ids[0], out long first) ? JsonValue.Create(first) : JsonValue.Create(ids.FirstOrDefault()),
                    ["ids"] = new JsonArray(ids.Select(i => (JsonNode)new JsonObject { ["id"] = i }).ToArray()),
                },
            };
        }

        private static JsonObject Error(string code, string message)
        {
            return new JsonObject { ["error"] = new JsonObject { ["code"] = code, ["message"] = message } };
        }

        private static string Yesterday()
        {
            return DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        }

        private static bool IsId(string segment)
        {
            return segment.All(char.IsDigit) || Guid.TryParse(segment, out _);
        }

        private static async Task<JsonNode> ReadBody(HttpContext context)
        {
            using var reader = new StreamReader(context.Request.Body);
            var text = await reader.ReadToEndAsync();
            return string.IsNullOrWhiteSpace(text) ? null : JsonNode.Parse(text, NodeOptions);
        }

        private static async Task Answer(HttpContext context, int statusCode, JsonObject body)
        {
            context.Response.StatusCode = statusCode;
            context.Response.ContentType = "application/json";
            await context.Response.WriteAsync(body.ToJsonString());
        }
    }
}
