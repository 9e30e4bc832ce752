using ServerStandIn;
using UnityEngine;
using Xunit;

public class StartupTests
{
    /// <summary>
    /// Counts plug and lobby bundle download entries in the engine log, reading the log under its
    /// own lock because other writers may add to it.
    /// </summary>
    static int Downloads() { lock (EngineHost.Log) return EngineHost.Log.Count(l => l.StartsWith("下载插件资源:") || l.StartsWith("下载大厅资源:")); }

    [Fact]
    public void FirstStartDownloadsAndReachesTheLobby_SecondStartDownloadsNothing()
    {
        Harness.Reset();
        // The bundle version served here ends up in the plug config after the first boot.
        StandInServer.Data.bundleVersion = 1002;
        Harness.BootToLobby();
        Assert.True(Downloads() > 0);
        Assert.Equal(1002, GameConfig.gPlug_Conf.bundle_version);
        Assert.Equal("http://203.0.113.10:5438", GameConfig.cServerAddress);
        Assert.Empty(EngineHost.Exceptions);

        // keepCache keeps the downloaded bundles, so the same version finds nothing to fetch and
        // the boot goes on to load the lobby bundles.
        Harness.Reset(keepCache: true);
        StandInServer.Data.bundleVersion = 1002;
        Harness.BootToLobby();
        Assert.Equal(0, Downloads());
        Assert.True(Harness.Logged("[FSM] LoadResource_Bundles_Lobby"));
    }
}

public class StartupBranchTests
{
    static NoticePanel Notice { get { return SingletonUI<NoticePanel>.Instance; } }

    [Fact]
    public void ServerListFlag0ShowsTheNetworkNotice_OkRetriesAndGoesOn()
    {
        Harness.Reset();
        // With no package versions, the server list step stops in Request_Server_List behind the
        // network notice.
        StandInServer.Data.packageVersions.Clear();
        Harness.Boot();
        Assert.True(Harness.Until(() => Harness.Shows("网络异常,请检查网络,重试!")));
        Assert.Equal("Request_Server_List", Harness.State);

        // Adding a version before OK lets the retry succeed and the boot reach the start scene.
        StandInServer.Data.packageVersions.Add(10001);
        Notice.OK();
        Assert.True(Harness.Until(() => EngineHost.ActiveScene == "book_mould1_start"));
    }

    [Fact]
    public void ServerVersionOtherThanThePlugVersionShowsTheVersionNotice_OkExits()
    {
        Harness.Reset();
        // A server version unlike the plug's brings up the version notice. Its OK leads to an exit
        // confirmation, and exiting sends exactly one operation record.
        StandInServer.Data.serverVersion = 100002;
        Harness.Boot();
        Assert.True(Harness.Until(() => Harness.Shows("客户端服务器版本不一致!")));
        Notice.OK();
        Assert.True(Harness.Shows("您确定退出?"));
        Notice.OK();
        Assert.True(Harness.Until(() => EngineHost.QuitRequested));
        Assert.Single(StandInServer.ReceivedOperations);
    }

    [Fact]
    public void ABundleThatCannotBeSavedShowsTheDiskFullNotice()
    {
        Harness.Reset();
        Directory.CreateDirectory(Application.temporaryCachePath);
        // A plain file at this cache path makes saving the bundle fail, which the update step
        // reports as a full disk.
        File.WriteAllText(Path.Combine(Application.temporaryCachePath, "100003"), "not a folder");
        Harness.Boot();
        Assert.True(Harness.Until(() => Harness.Shows("磁盘空间已满,请先清理磁盘!")));
        Assert.Equal("UpdatePlugResource", Harness.State);
    }

    [Fact]
    public void FailedBundleDownloadsAreRetried_TheyFinishOnceTheServerAnswersAgain()
    {
        Harness.Reset();
        Harness.BootToLobby();
        // Copies the plug bundle list from the boot so the panel can be run again on its own.
        var bundles = new List<Data_Bundle>(NodeCanvas.Tasks.Actions.MainLogic_CheckPlugResource.gDownPlugResourceList);
        int saved = 0;
        bool over = false;
        // With the server stopped, downloads fail and the panel shows the network notice. It keeps
        // retrying without OK being pressed.
        StandInServer.Stop();
        SingletonUI<DownProgressPanel>.Instance.Open("下载插件资源({0}KB/{1}KB)", bundles, www => saved++, () => over = true);
        Assert.True(Harness.Until(() => Harness.Shows("网络异常,请检查网络,重试!")));
        EngineHost.RunFor(1);

        // Restarts the server on the port the default proxy points at, so the pending retries
        // reach it again.
        StandInServer.Start(((System.Net.WebProxy)System.Net.WebRequest.DefaultWebProxy).Address.Port, Harness.Src);
        Assert.True(Harness.Until(() => over));
        // Each bundle is saved exactly once, so the retries do not double the saves.
        Assert.Equal(bundles.Count, saved);

        // closed while downloading, the panel downloads a new list in full
        SingletonUI<DownProgressPanel>.Instance.Open("下载插件资源({0}KB/{1}KB)", bundles, www => { }, () => { });
        EngineHost.Frame(1f / 30);
        SingletonUI<DownProgressPanel>.Instance.Close();
        saved = 0;
        over = false;
        // The reopened panel must save every bundle of the new list, not resume where the closed
        // one stopped.
        SingletonUI<DownProgressPanel>.Instance.Open("下载插件资源({0}KB/{1}KB)", bundles, www => saved++, () => over = true);
        Assert.True(Harness.Until(() => over));
        Assert.Equal(bundles.Count, saved);
    }

    [Fact]
    public void TwoBundlesWithOneMd5LoadOnce_BothNamesServeTheAsset()
    {
        Harness.Reset();
        Harness.BootToLobby();
        ResourceManager resources = SingletonBehaviour<ResourceManager>.Instance;
        // Both entries point at one real bundle file under the same md5.
        string path = resources.mLobbyBundles["config_award"].bundle_path;
        var bundles = new List<Data_Bundle> {
            new Data_Bundle { bundle_name = "config_a", bundle_md5 = "same", bundle_size = "1", bundle_path = path },
            new Data_Bundle { bundle_name = "config_b", bundle_md5 = "same", bundle_size = "1", bundle_path = path } };
        bool over = false;
        SingletonUI<LoadProgressPanel>.Instance.Open("正在加载游戏资源({0}%)", ResourceSource.game, bundles, () => over = true);
        Assert.True(Harness.Until(() => over));
        // The shared md5 entry is counted twice, and each bundle name resolves its asset under
        // config/.
        Assert.Equal(2, resources.mTotalBundles["same"].count);
        Assert.NotNull(resources.GetResource<TextAsset>(ResourceSource.game, "config/", "a"));
        Assert.NotNull(resources.GetResource<TextAsset>(ResourceSource.game, "config/", "b"));
        Assert.Empty(EngineHost.Exceptions);
    }
}
