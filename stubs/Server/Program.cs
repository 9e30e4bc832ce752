// Stand-in for the game server, the server list and the CDN, run on its own:
// dotnet run --project stubs/Server [-- --port N --src PATH]
namespace ServerStandIn;

static class Program
{
    static int Main(string[] args)
    {
        int port = 8080;
        string src = null;
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--port") port = int.Parse(args[i + 1]);
            else if (args[i] == "--src") src = Path.GetFullPath(args[i + 1]);
        }
        src ??= StandInServer.FindSrc(Directory.GetCurrentDirectory());
        if (src == null) { Console.Error.WriteLine("[server] no src/ARPlug.csproj found; use --src PATH"); return 1; }
        StandInServer.Start(port, src);
        Console.WriteLine("[server] listening on http://127.0.0.1:" + port + ", resources from " + src);
        Thread.Sleep(Timeout.Infinite);
        return 0;
    }
}
