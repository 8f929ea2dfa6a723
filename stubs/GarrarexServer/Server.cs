// Stand-in for the Garrarex analytics server, written from the game's ApiClient: registers devices,
// opens sessions and records their scene, stores view events, in memory, printing one line a call.
// Address: the first argument or GARRAREX_HOST (host:port), default localhost:8780.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

public static class GarrarexServer
{
    /// <summary>Access token to device identifier.</summary>
    public static readonly ConcurrentDictionary<string, string> Devices = new ConcurrentDictionary<string, string>();
    /// <summary>Session token to the scene last recorded ("" until an update).</summary>
    public static readonly ConcurrentDictionary<string, string> Sessions = new ConcurrentDictionary<string, string>();
    public static readonly ConcurrentQueue<(string code, double start, double duration)> Events = new ConcurrentQueue<(string, double, double)>();

    public static void Main(string[] args)
    {
        string address = args.FirstOrDefault() ?? Environment.GetEnvironmentVariable("GARRAREX_HOST") ?? "localhost:8780";
        Start(address);
        Console.WriteLine("Garrarex stand-in listening on http://" + address + "/");
        Thread.Sleep(Timeout.Infinite);
    }

    public static HttpListener Start(string address)
    {
        var listener = new HttpListener();
        listener.Prefixes.Add("http://" + address + "/");
        listener.Start();
        Task.Run(async () =>
        {
            while (listener.IsListening)
            {
                var context = await listener.GetContextAsync();
                var (status, answer) = Handle(context.Request);
                byte[] bytes = Encoding.UTF8.GetBytes(answer);
                context.Response.StatusCode = status;
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        });
        return listener;
    }

    static (int, string) Handle(HttpListenerRequest request)
    {
        string path = Regex.Replace(request.Url.AbsolutePath, "/+", "/");
        if (request.HttpMethod != "POST" || !(path == "/api/devices" || path == "/api/sessions" || path == "/api/view_events"))
            return (404, "{}");
        string auth = request.Headers["Authorization"] ?? "";
        string token = auth.StartsWith("Bearer ") ? auth.Substring(7) : "";
        if (path != "/api/devices" && !Devices.ContainsKey(token)) return (401, "{}");
        JsonElement body;
        try { body = JsonDocument.Parse(new StreamReader(request.InputStream).ReadToEnd()).RootElement; }
        catch (JsonException) { return (400, "{}"); }
        try
        {
            if (path == "/api/devices")
            {
                var device = body.GetProperty("device");
                string id = device.GetProperty("device_identifier").GetString(), access = NewToken();
                Devices[access] = id;
                Console.WriteLine($"device registered: {id} ({device.GetProperty("name").GetString()}, app {request.Headers["APP_ID"]})");
                return (200, JsonSerializer.Serialize(new { access_token = access }));
            }
            if (path == "/api/sessions" && request.Headers["X-HTTP-Method-Override"] == "PUT")
            {
                var session = body.GetProperty("session");
                string id = session.GetProperty("session_token").GetString(), scene = session.GetProperty("scene").GetString();
                if (id == null || !Sessions.ContainsKey(id)) return (404, "{}");
                Sessions[id] = scene;
                Console.WriteLine($"session {id} scene: {scene}");
                return (200, "{}");
            }
            if (path == "/api/sessions")
            {
                string id = NewToken();
                Sessions[id] = "";
                Console.WriteLine($"session opened: {id} (device {Devices[token]})");
                return (200, JsonSerializer.Serialize(new { session_token = id }));
            }
            foreach (var e in body.GetProperty("view_events").EnumerateArray())
            {
                var item = (e.GetProperty("code").GetString(), e.GetProperty("start_at").GetDouble(), e.GetProperty("duration_millisecond").GetDouble());
                Events.Enqueue(item);
                Console.WriteLine($"view event: {item.Item1} for {item.Item3:0.###}");
            }
            return (200, "{}");
        }
        catch (Exception e) when (e is InvalidOperationException || e is System.Collections.Generic.KeyNotFoundException)
        {
            return (400, "{}");
        }
    }

    static string NewToken() => Guid.NewGuid().ToString("N");
}
