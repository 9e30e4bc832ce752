using System.Net;
using System.Net.Http;
using ServerStandIn;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the plug-in as the example host does: server stand-in on 127.0.0.1, proxy, paths, scenes, GlobalManager.</summary>
public static class Harness
{
    public static readonly string Src = StandInServer.FindSrc(AppContext.BaseDirectory);
    static int port;

    /// <summary>A clean engine and project state, a fresh server (default data) and, unless kept, a fresh cache.</summary>
    public static void Reset(bool keepCache = false, bool startServer = true)
    {
        if (port == 0)
        {
            port = StandInServer.FreePort();
            var proxy = new WebProxy("http://127.0.0.1:" + port);
            HttpClient.DefaultProxy = proxy;
            WebRequest.DefaultWebProxy = proxy;
        }
        EngineHost.Reset();
        EngineHost.EchoLog = false;
        if (startServer) StandInServer.Start(port, Src); else StandInServer.Stop();
        string run = Path.Combine(Path.GetTempPath(), "arplug-tests-" + Environment.ProcessId);
        if (!keepCache && Directory.Exists(run)) Directory.Delete(run, true);
        Application.platform = RuntimePlatform.WindowsEditor;
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Application.dataPath = Src;
        Application.temporaryCachePath = Path.Combine(run, "cache");
        Application.persistentDataPath = Path.Combine(run, "data");
        GlobalData.gNativeInfo = null;
        GlobalData.gDirectActivityInfo = null;
        GlobalData.gPlug_Runtime_Conf = new plug_runtime_conf();
        GlobalMsgData.plug_data = null;
        GameConfig.cServerAddress = "http://203.0.113.10:5438";
        ConstLobbyData.gSelectActivityIndex = 0;
        LocalTargetEventHandler.State = ARTargetState.None;
        BookLogic.listTime.Clear();
        Scenes.Register();
    }

    /// <summary>Points the plug at a copy of its package resources whose config has one line replaced (the config is read at boot).</summary>
    public static void PlugConfig(string from, string to)
    {
        string data = Path.Combine(Application.temporaryCachePath, "..", "package");
        foreach (string dir in new[] { "AR_Plug/Resources", "Resources", "StreamingAssets" })
            foreach (string file in Directory.GetFiles(Path.Combine(Src, dir), "*", SearchOption.AllDirectories))
            {
                string copy = Path.Combine(data, Path.GetRelativePath(Src, file));
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }
        string conf = Path.Combine(data, "AR_Plug/Resources/ar_plug/config/config.txt");
        File.WriteAllText(conf, File.ReadAllText(conf).Replace(from, to));
        Application.dataPath = data;
    }

    /// <summary>Adds GlobalManager to a new object, as the host does.</summary>
    public static GameObject Boot()
    {
        var managers = new GameObject("GlobalManager");
        managers.AddComponent<GlobalManager>();
        return managers;
    }

    public static bool Until(Func<bool> done, float seconds = 30) { return EngineHost.RunUntil(done, seconds); }

    public static bool Shows(string text) { return EngineHost.ScreenTexts().Any(t => t.Contains(text)); }

    public static string State { get { return SingletonBehaviour<LogicManager>.Instance.mMainLogic.CurrentStateName; } }

    /// <summary>Boots and runs until the lobby scene is loaded and the loading texts are gone.</summary>
    public static GameObject BootToLobby(string scene = "book_mould1_start")
    {
        GameObject managers = Boot();
        Xunit.Assert.True(Until(() => EngineHost.ActiveScene == scene && State == "EnterLobby" && !SingletonUI<LoadProgressPanel>.Instance._Open), "lobby not reached; screen: " + string.Join(" | ", EngineHost.ScreenTexts()));
        return managers;
    }

    public static bool Logged(string text) { lock (EngineHost.Log) return EngineHost.Log.Any(l => l.Contains(text)); }
}
