using ServerStandIn;
using UnityEngine;
using Xunit;

public class StartupTests
{
    static int Downloads() { lock (EngineHost.Log) return EngineHost.Log.Count(l => l.StartsWith("下载插件资源:") || l.StartsWith("下载大厅资源:")); }

    [Fact]
    public void FirstStartDownloadsAndReachesTheLobby_SecondStartDownloadsNothing()
    {
        Harness.Reset();
        Harness.BootToLobby();
        Assert.True(Downloads() > 0);
        Assert.Equal(1001, GameConfig.gPlug_Conf.bundle_version);
        Assert.Equal("http://203.0.113.10:5438", GameConfig.cServerAddress);
        Assert.Empty(EngineHost.Exceptions);

        Harness.Reset(keepCache: true);
        Harness.BootToLobby();
        Assert.Equal(0, Downloads());
        Assert.True(Harness.Logged("[FSM] LoadResource_Bundles_Lobby"));
    }
}
