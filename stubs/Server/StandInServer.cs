// Stand-in for the game server, the server list and the CDN: one Kestrel app on 127.0.0.1, routed by path only.
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using Microsoft.AspNetCore.WebUtilities;

namespace ServerStandIn;

public static class StandInServer
{
    public const string PublicKey = "<RSAKeyValue><Modulus>uIuZlM4WWDnVtr+iA4KCg7uX3iUQmV49qQGFo5ZP/9mdzPHV9NV0KcpuiXyomOPRMfV6UXzSrTOIsXW/QLGtAELJxymys54kC8LrHELcw6djbPgHNAVFT/FuJRTbWhCgiw13KBEFc1rv8v80FG5PC66Lt5X2QYAMXAbsC9P3QQk=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";
    const string KeyChars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
    static readonly string[] Prefixes = { "PELVORIXManage", "ZHBSManage" };
    static readonly string[] SessionEndpoints = { "activityConfiguration/getActivityTime", "activityConfiguration/activityCurrencyQuery",
        "game/judgeToGame", "plugout/appInitialization", "wizarduration/hubeihurdle", "util/hubeiyidong" };
    static readonly JsonSerializerOptions JsonOut = new() { IncludeFields = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
    const string JsonType = "application/json; charset=utf-8", TextType = "text/plain; charset=utf-8";

    class Session { public int Id; public string Key; public int Awards; }

    static readonly Dictionary<int, Session> sessions = new();
    static int lastSessionId;
    static WebApplication app;

    public static ServerData Data;
    public static List<Dictionary<string, string>> ReceivedOperations = new();

    public static void Start(int port, string srcRoot, string dataFile = null)
    {
        Stop();
        Data = ServerData.Load(dataFile);
        Cdn.Scan(srcRoot);
        lock (sessions) { sessions.Clear(); lastSessionId = 0; }
        lock (ReceivedOperations) ReceivedOperations.Clear();
        var builder = WebApplication.CreateEmptyBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
        builder.WebHost.UseKestrelCore().ConfigureKestrel(o => o.Listen(IPAddress.Loopback, port));
        builder.Services.AddSingleton<IHostLifetime, NoLifetime>(); // Ctrl+C stays the host's
        app = builder.Build();
        app.Run(Handle);
        app.StartAsync().GetAwaiter().GetResult();
    }

    public static void Stop()
    {
        if (app == null) return;
        app.StopAsync().GetAwaiter().GetResult();
        ((IDisposable)app).Dispose();
        app = null;
    }

    /// <summary>The repository's src/ folder, found by walking up from a folder; null when there is none.</summary>
    public static string FindSrc(string from)
    {
        for (var dir = new DirectoryInfo(from); dir != null; dir = dir.Parent)
            if (File.Exists(Path.Combine(dir.FullName, "src", "ARPlug.csproj"))) return Path.Combine(dir.FullName, "src");
        return null;
    }

    public static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    static async Task Handle(HttpContext ctx)
    {
        HttpRequest req = ctx.Request;
        Console.WriteLine("[server] " + req.Method + " " + req.Host + req.Path.Value);
        string[] segs = req.Path.Value.Split('/', StringSplitOptions.RemoveEmptyEntries);
        string body = HttpMethods.IsPost(req.Method) ? await new StreamReader(req.Body, Encoding.UTF8).ReadToEndAsync() : "";
        if (segs.Length > 0 && Prefixes.Contains(segs[0]))
        {
            var (status, type, text) = Api(string.Join('/', segs.Skip(1)), req.Query, body);
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = type;
            await ctx.Response.WriteAsync(text);
            return;
        }
        var file = Cdn.Get(string.Join('/', segs), Data.plugVersion, Data.bundleVersion);
        if (file == null) { ctx.Response.StatusCode = 404; return; }
        ctx.Response.ContentType = file.Value.Text ? TextType : "application/octet-stream";
        await ctx.Response.Body.WriteAsync(file.Value.Bytes);
    }

    static (int, string, string) Api(string endpoint, IQueryCollection query, string body)
    {
        if (endpoint == "api/getApiVersion")
            return int.TryParse(query["version"], out int version) && Data.packageVersions.Contains(version)
                ? Json(new { result = Data.serverAddress, msg = "success", flag = 1 })
                : Json(new { result = "", msg = "unknown version", flag = 0 });
        if (endpoint == "plugout/saveUserOperate")
        {
            var form = QueryHelpers.ParseQuery(body).ToDictionary(p => p.Key, p => p.Value.ToString());
            lock (ReceivedOperations) ReceivedOperations.Add(form);
            Console.WriteLine("[server] saveUserOperate opCode=" + form.GetValueOrDefault("opCode"));
            return Json(new { flag = 1, msg = "success" });
        }
        if (endpoint == "activityConfiguration/activityToConfigure") return Login();
        if (!SessionEndpoints.Contains(endpoint)) return (404, TextType, "");

        // id=<userID>&data=<base64>, not url-encoded
        int at = body.IndexOf("&data=");
        Session s = null;
        if (at > 3 && body.StartsWith("id=") && int.TryParse(body[3..at], out int id))
            lock (sessions) sessions.TryGetValue(id, out s);
        if (s == null) return (400, TextType, "unknown id");
        var f = new Dictionary<string, string>();
        try
        {
            foreach (string pair in Des(s.Key, body[(at + 6)..], false).Split('&'))
            {
                int eq = pair.IndexOf('=');
                if (eq >= 0) f[pair[..eq]] = pair[(eq + 1)..];
            }
        }
        catch (Exception) { return (400, TextType, "bad data"); }

        object answer = endpoint switch
        {
            "activityConfiguration/getActivityTime" => new { msg = "success", flag = "1",
                result = Data.activities.Select(a => new { ActivityId = a.activityId.ToString(), a.timeDisplay }) },
            "activityConfiguration/activityCurrencyQuery" => new { flag = 1, result = new { numberCurrency = Data.currency }, content = "", msg = "success" },
            "game/judgeToGame" => Data.gameOpen ? new { flag = 1, msg = "success" } : new { flag = 0, msg = "activity not found" },
            "plugout/appInitialization" => new { msg = "success", flag = "1", result = Data.easyArKey },
            "wizarduration/hubeihurdle" => Inside(f) ? new { msg = "success", flag = "1", content = "", result = "" }
                                                     : new { msg = "out of area", flag = "0", content = "", result = "" },
            _ => Award(s),
        };
        return (200, TextType, Des(s.Key, JsonSerializer.Serialize(answer, JsonOut), true));
    }

    static (int, string, string) Login()
    {
        var s = new Session { Key = RandomNumberGenerator.GetString(KeyChars, 8) };
        lock (sessions) { s.Id = ++lastSessionId; sessions[s.Id] = s; }
        using RSA rsa = RSA.Create();
        rsa.FromXmlString(PublicKey);
        byte[] des = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(new { secId = s.Id, secKey = s.Key }));
        var plug = new { content = "", flag = 1, msg = "success", result = new {
            gameSourceName = Data.lobby, mouldName = Data.mould, server_version = Data.serverVersion, customerId = Data.customerId,
            Activity = Data.activities.Select(a => new { a.activityId, a.gameId, a.operatingPositionNo, a.gameName, a.gameSourceName, a.mouldName, a.activityData }) } };
        return Json(new { preData = Convert.ToBase64String(rsa.Encrypt(des, RSAEncryptionPadding.Pkcs1)),
                          lastData = Des(s.Key, JsonSerializer.Serialize(plug, JsonOut), true) });
    }

    static bool Inside(Dictionary<string, string> f)
    {
        var a = Data.area;
        return double.TryParse(f.GetValueOrDefault("longitude"), NumberStyles.Float, CultureInfo.InvariantCulture, out double lon)
            && double.TryParse(f.GetValueOrDefault("latitude"), NumberStyles.Float, CultureInfo.InvariantCulture, out double lat)
            && lon >= a.minLongitude && lon <= a.maxLongitude && lat >= a.minLatitude && lat <= a.maxLatitude;
    }

    static object Award(Session s)
    {
        if (Data.awardFlag != "1") return new { msg = "no prize", flag = Data.awardFlag, result = (object)null };
        ServerData.Prize p;
        lock (sessions) p = Data.prizes[s.Awards++ % Data.prizes.Count];
        return new { msg = "success", flag = "1", result = new { p.prizeName, p.prizeType, p.prizeId, url = "", orgId = 0, p.prizeValue } };
    }

    static (int, string, string) Json(object o) => (200, JsonType, JsonSerializer.Serialize(o, JsonOut));

    // DES-CBC, PKCS7, key = IV = UTF-8 of the session key; base64 text.
    static string Des(string key, string text, bool encrypt)
    {
        byte[] k = Encoding.UTF8.GetBytes(key);
        using DES des = DES.Create();
        des.Key = k;
        return encrypt ? Convert.ToBase64String(des.EncryptCbc(Encoding.UTF8.GetBytes(text), k, PaddingMode.PKCS7))
                       : Encoding.UTF8.GetString(des.DecryptCbc(Convert.FromBase64String(text), k, PaddingMode.PKCS7));
    }

    class NoLifetime : IHostLifetime
    {
        public Task WaitForStartAsync(CancellationToken token) => Task.CompletedTask;
        public Task StopAsync(CancellationToken token) => Task.CompletedTask;
    }
}
