// Stand-in for the Garrarex analytics server, written from the game's ApiClient: registers devices,
// opens sessions and records their scene, stores view events, in memory, printing one line a call.
// Address: the first argument or GARRAREX_HOST (host:port), default localhost:8780. It serves HTTPS
// with a self-signed certificate for that host, kept in this user's .NET certificate store and
// trusted there for this user's .NET programs, as `dotnet dev-certs https --trust` does.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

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
        var app = Start(address);
        Console.WriteLine("Garrarex stand-in listening on https://" + address + "/");
        app.WaitForShutdown();
    }

    public static WebApplication Start(string address)
    {
        var builder = WebApplication.CreateBuilder();
        builder.Logging.ClearProviders();
        var certificate = Certificate(new Uri("https://" + address).Host);
        builder.WebHost.UseUrls("https://" + address).ConfigureKestrel(k => k.ConfigureHttpsDefaults(h => h.ServerCertificate = certificate));
        var app = builder.Build();
        app.Run(async context =>
        {
            var (status, answer) = Handle(context.Request, await new StreamReader(context.Request.Body).ReadToEndAsync());
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            await context.Response.WriteAsync(answer);
        });
        app.StartAsync().Wait();
        return app;
    }

    /// <summary>This stand-in's certificate for the host, made once and trusted for this user.</summary>
    static X509Certificate2 Certificate(string host)
    {
        string subject = "CN=" + host + ", O=Garrarex stand-in";
        using var my = new X509Store(StoreName.My, StoreLocation.CurrentUser);
        my.Open(OpenFlags.ReadWrite);
        var kept = my.Certificates.FirstOrDefault(c => c.Subject == subject && c.HasPrivateKey && c.NotAfter > DateTime.Now.AddDays(1));
        if (kept != null) return kept;
        using var key = RSA.Create(2048);
        var request = new CertificateRequest(subject, key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        var names = new SubjectAlternativeNameBuilder();
        if (IPAddress.TryParse(host.Trim('[', ']'), out var ip)) names.AddIpAddress(ip);
        else names.AddDnsName(host);
        request.CertificateExtensions.Add(names.Build());
        // The key identifiers let OpenSSL take the certificate as its own trusted root.
        var id = new X509SubjectKeyIdentifierExtension(request.PublicKey, false);
        request.CertificateExtensions.Add(id);
        request.CertificateExtensions.Add(X509AuthorityKeyIdentifierExtension.CreateFromSubjectKeyIdentifier(id));
        using var made = request.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddYears(1));
        var certificate = X509CertificateLoader.LoadPkcs12(made.Export(X509ContentType.Pkcs12), null, X509KeyStorageFlags.PersistKeySet);
        my.Add(certificate);
        using var root = new X509Store(StoreName.Root, StoreLocation.CurrentUser);
        root.Open(OpenFlags.ReadWrite);
        root.Add(X509CertificateLoader.LoadCertificate(certificate.RawData));
        return certificate;
    }

    static (int, string) Handle(HttpRequest request, string text)
    {
        string path = request.Path.Value;
        if (request.Method != "POST" || !(path == "/api/devices" || path == "/api/sessions" || path == "/api/view_events"))
            return (404, "{}");
        string auth = request.Headers["Authorization"].ToString();
        string token = auth.StartsWith("Bearer ") ? auth.Substring(7) : "";
        if (path != "/api/devices" && !Devices.ContainsKey(token)) return (401, "{}");
        JsonElement body;
        try { body = JsonDocument.Parse(text).RootElement; }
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
                Console.WriteLine($"view event: {item.Item1} for {item.Item3:0.###} ms");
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
