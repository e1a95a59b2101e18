// Stand-in for the EvoKitchen server: serves every endpoint the EvoKitchen clients call, with state kept per token.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace EvoKitchen.Server;

public class PointState
{
    public int Pings { get; set; }
    public DateTime? PausedUntil { get; set; }
    public DateTime? BoostedUntil { get; set; }
    public string Categories { get; set; }
    public string Items { get; set; }
    public Dictionary<string, JObject> Orders { get; } = new();
    public List<JArray> Batches { get; } = new();
}

public sealed class EvoKitchenServer : IDisposable
{
    private const string Api = "/api/v1/plugins/";
    private readonly HttpListener _listener = new();

    public EvoKitchenServer(string prefix = null)
    {
        Prefix = prefix ?? $"http://127.0.0.1:{FreePort()}/";
        _listener.Prefixes.Add(Prefix);
    }

    public string Prefix { get; }

    public bool UpdateMenuEnabled { get; set; }

    public ConcurrentDictionary<string, PointState> Points { get; } = new();

    public static int FreePort()
    {
        var socket = new TcpListener(IPAddress.Loopback, 0);
        socket.Start();
        var port = ((IPEndPoint)socket.LocalEndpoint).Port;
        socket.Stop();
        return port;
    }

    public EvoKitchenServer Start()
    {
        _listener.Start();
        new Thread(() =>
        {
            while (_listener.IsListening)
            {
                try
                {
                    Handle(_listener.GetContext());
                }
                catch (Exception ex) when (ex is HttpListenerException or ObjectDisposedException or InvalidOperationException) { }
            }
        }) { IsBackground = true }.Start();
        return this;
    }

    public void Dispose() => _listener.Close();

    private void Handle(HttpListenerContext context)
    {
        var request = context.Request;
        var token = request.Headers["Authorization"];
        var route = $"{request.HttpMethod} {request.Url.AbsolutePath.Replace(Api, "")}";
        var body = new StreamReader(request.InputStream).ReadToEnd();
        (int status, JObject answer, string change) = (200, null, "");
        if (string.IsNullOrEmpty(token))
        {
            (status, change) = (401, "no token");
        }
        else
        {
            var point = Points.GetOrAdd(token, _ => new PointState());
            lock (point)
            try
            {
                var now = DateTime.UtcNow;
                switch (route)
                {
                    case "POST ping":
                        change = $"ping {++point.Pings}";
                        break;
                    case "GET settings":
                        answer = new JObject { ["id"] = token, ["update_menu_enabled"] = UpdateMenuEnabled };
                        break;
                    case "PUT menu/categories":
                        (point.Categories, change) = (body, "categories stored");
                        break;
                    case "PUT menu/items":
                        (point.Items, change) = (body, "items stored");
                        break;
                    case "POST restaurant/pause":
                        point.PausedUntil = now.AddMinutes(Minutes(body));
                        change = $"paused for {Minutes(body)} min";
                        break;
                    case "POST restaurant/resume":
                        (point.PausedUntil, change) = (null, "resumed");
                        break;
                    case "POST restaurant/boost":
                        point.BoostedUntil = now.AddMinutes(Minutes(body));
                        change = $"boosted for {Minutes(body)} min";
                        break;
                    case "POST restaurant/unboost":
                        (point.BoostedUntil, change) = (null, "unboosted");
                        break;
                    case "GET restaurant/status":
                        answer = new JObject { ["id"] = token, ["paused_for"] = MinutesLeft(point.PausedUntil, now), ["boosted_for"] = MinutesLeft(point.BoostedUntil, now) };
                        break;
                    case "PUT orders/delivery/upsert_batch":
                        var orders = (JArray)JObject.Parse(body)["orders"];
                        foreach (var order in orders.Cast<JObject>())
                        {
                            point.Orders[(string)Field(order, "Id")] = order;
                        }
                        point.Batches.Add(orders);
                        var items = orders.Select(o => string.Join(", ", Field((JObject)o, "Items")?.OfType<JObject>().Select(i => $"{Field(i, "Name")} x{Field(i, "Amount")}") ?? new string[0]));
                        (status, change) = (204, $"{orders.Count} orders upserted: {string.Join("; ", items)}");
                        break;
                    default:
                        status = 404;
                        break;
                }
            }
            catch (Exception ex)
            {
                (status, change) = (400, ex.Message);
            }
        }

        Console.WriteLine($"{request.HttpMethod} {request.Url.AbsolutePath} {token} {status} {change}");
        context.Response.StatusCode = status;
        if (answer != null)
        {
            var bytes = Encoding.UTF8.GetBytes(answer.ToString(Formatting.None));
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        }
        context.Response.Close();
    }

    // The clients' serializer writes property names in camel case.
    private static JToken Field(JObject json, string name) => json.GetValue(name, StringComparison.OrdinalIgnoreCase);

    private static int Minutes(string body) => (int)Field(JObject.Parse(body), "Minutes");

    private static int MinutesLeft(DateTime? until, DateTime now) => until > now ? (int)Math.Ceiling((until.Value - now).TotalMinutes) : 0;
}
