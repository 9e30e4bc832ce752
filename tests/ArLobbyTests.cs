using EasyAR;
using ServerStandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class ArLobbyTests
{
    /// <summary>
    /// Clip names heard since the last BootPriroRex; as a set, a sound playing over many frames
    /// counts once, and Superset asserts that it holds at least the expected names.
    /// </summary>
    static readonly HashSet<string> heard = new HashSet<string>();

    // Runs frames, noting every sound that plays meanwhile.
    static bool Until(Func<bool> done, float seconds = 30)
    {
        // Sampling happens inside the condition given to Harness.Until, so sounds are noted on
        // every check, including the one where done first returns true.
        return Harness.Until(() =>
        {
            foreach (var source in Object.FindObjectsOfType<AudioSource>())
                if (source.isPlaying) heard.Add(source.clip.name);
            return done();
        }, seconds);
    }

    static void Tap(string name, string parent)
    {
        // First throws if nothing matches; the parent name separates same-named buttons such as
        // "image" under award_1 and award_2.
        Object.FindObjectsOfType<Button>().First(b => b.name == name && b.transform.parent.name == parent).onClick.Invoke();
    }

    /// <summary>
    /// Projects the object's origin through Camera.main; the queued click only counts for the next
    /// frame, so frames must run afterwards for it to land.
    /// </summary>
    static void Click(GameObject target) { Input.QueueClick(Camera.main.WorldToScreenPoint(target.transform.position)); }

    /// <summary>
    /// Counts only OK request lines whose JSON has the given flag, so Checks("1") matches a line
    /// containing "flag":"1", and failed requests add nothing.
    /// </summary>
    static int Checks(string flag) { lock (EngineHost.Log) return EngineHost.Log.Count(l => l.StartsWith("PriroRexRequestOK") && l.Contains("\"flag\":\"" + flag + "\"")); }

    static GameObject Find(string name) { return EngineHost.FindAny(name); }

    /// <summary>
    /// Active is not enough: the panel must also be at full scale, since lockpanel is later
    /// asserted active and then at zero scale.
    /// </summary>
    static bool HintShown() { var hint = Find("arhintpanel"); return hint && hint.activeSelf && hint.transform.localScale == Vector3.one; }

    static void BootPriroRex()
    {
        Harness.Reset();
        // heard is static, so every test that boots this way starts with it empty.
        heard.Clear();
        StandInServer.Data.lobby = "prirorex";
        Harness.BootToLobby("prirorex_mould1_start");
    }

    // Up to the point where the dropped box waits for a tap: hint, lock panel, target seen, drop.
    static GameObject BoxReady()
    {
        // On failure the message lists every text on screen, to show what appeared instead.
        Assert.True(Until(HintShown), string.Join(" | ", EngineHost.ScreenTexts()));
        Tap("close", "arhintpanel");
        Assert.True(Find("lockpanel").activeSelf);
        Assert.True(Engine.SeeImage("treasure"));
        Assert.True(Until(() => Harness.Shows("点击宝箱领取奖励")));
        return Find("treasurebox");
    }

    [Fact]
    public void TreasureHunt_KeyGpsAreaHintLockBoxAwardPrizeAndQuit()
    {
        BootPriroRex();
        // Reversing the prize list changes which prize the claim returns; the test then expects
        // the award_2 panel with its value.
        StandInServer.Data.prizes.Reverse();
        Assert.True(Until(() => Harness.Shows("初始识别中...")));
        Assert.True(Until(() => Harness.Logged("[EasyAR] started with key STANDIN-EASYAR-KEY")));
        Assert.True(Until(HintShown));
        Assert.True(Harness.Logged("MapManager Location{\"longitude\":\"104.067943\",\"latitude\":\"30.545861\"}"));
        // One flag-1 check: the fixed point 104.067943 lies inside the default area, and it is
        // checked once before the hint shows.
        Assert.Equal(1, Checks("1"));
        Assert.NotNull(Find("arhintpanel").GetComponent<ArHintPanel>().hintImage.sprite);
        var target = Object.FindObjectOfType<ImageTrackerBehaviour>().Targets.Single();
        Assert.Equal("treasure.png", target.Target.Name);

        GameObject box = BoxReady();
        Assert.Equal(Vector3.zero, Find("lockpanel").transform.localScale);
        // The dropped box ends at local y -0.6, compared to 3 decimals.
        Assert.Equal(-0.6f, box.transform.localPosition.y, 3);
        Assert.Equal(new[] { "down", "play" }, box.GetComponent<Animation>().played);
        Assert.Superset(new HashSet<string> { "show", "dropdown" }, heard);

        Click(box);
        Assert.True(Until(() => Harness.Shows("获得5元话费")));
        Assert.Superset(new HashSet<string> { "open", "gold" }, heard);
        // A destroyed Unity object compares false, so this asserts the box is gone after it opens.
        Assert.False(box);
        EngineHost.Frame(1 / 30f);
        Tap("image", "award_2");
        // Tapping the award's image in this flow ends with a quit request.
        Assert.True(EngineHost.QuitRequested);
        EngineHost.Frame(1 / 30f);
        Assert.False(Find("prizepanel"));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void PrizePanel_Type2FormatsTheValue_Type1ShowsTheAward_CloseRunsCompletion()
    {
        BootPriroRex();
        Harness.Until(() => GetPrizeLogic.Instance.mAward != null);
        int done = 0;
        GetPrizeLogic.Instance.OpenAward(ResourceSource.lobby, 2, "5", () => done++);
        // A condition that never holds just runs frames for 0.1 s.
        Harness.Until(() => false, 0.1f);
        Assert.True(Harness.Shows("获得5元话费"));
        Tap("image", "award_2");
        // Closing the award runs its completion callback exactly once.
        Assert.Equal(1, done);
        Harness.Until(() => false, 0.1f);
        Assert.False(Harness.Shows("话费"));

        GetPrizeLogic.Instance.OpenAward(ResourceSource.lobby, 1, "5", () => done++);
        Harness.Until(() => false, 0.1f);
        Assert.True(Harness.Shows("精美礼品"));
        // Type 1 leaves the value text empty even though "5" was passed.
        Assert.Equal("", Find("award_1").GetComponent<PrizeItem>().textValue.text);
        Tap("image", "award_1");
        Assert.Equal(2, done);

        // an id the award table does not hold opens nothing
        GetPrizeLogic.Instance.OpenAward(ResourceSource.lobby, 0, "", () => done++);
        Harness.Until(() => false, 0.1f);
        // Nothing with the award prefix is shown, and the callback count stays at 2.
        Assert.False(Harness.Shows("获得"));
        Assert.Equal(2, done);
    }

    [Fact]
    public void WindowsMap_OpenGpsGivesTheFixedPointAndClosesLoading_UpdateOnlyReplaces()
    {
        BootPriroRex();
        var map = PriroRexArLogic.Instance.mMapNativeManager;
        Assert.IsType<WindowsMapNativeManager>(map);
        var loading = SingletonUI<LoadingPanel>.Instance;
        loading.Open("定位中...", 0.5f);
        // OpenGPS on Windows answers at once: it closes the loading panel and sets the fixed
        // point.
        Assert.True(map.OpenGPS());
        Assert.False(loading._Open);
        Assert.Equal(104.067943f, map.lo.longitude, 5);
        Assert.Equal(30.545861f, map.lo.latitude, 5);

        loading.Open("定位中...", 0.5f);
        // UpdateLocation takes numeric JSON values and replaces lo, but unlike OpenGPS it leaves
        // the loading panel open.
        map.UpdateLocation("{\"longitude\":1.5,\"latitude\":2.5}");
        Assert.True(loading._Open);
        Assert.Equal(1.5f, map.lo.longitude);
        Assert.Equal(2.5f, map.lo.latitude);
        Assert.True(map.StopGPS());
    }

    [Fact]
    public void OutsideTheArea_LocationPanel_CheckedEvery3sUntilInside()
    {
        Harness.Reset();
        StandInServer.Data.lobby = "prirorex";
        // An area of 105 to 106 excludes longitude 104.067943, so each check returns flag 0.
        StandInServer.Data.area.minLongitude = 105;
        StandInServer.Data.area.maxLongitude = 106;
        Harness.BootToLobby("prirorex_mould1_start");
        Assert.True(Until(() => Harness.Shows("您不在活动区域内")));
        Assert.Equal(1, Checks("0"));
        // 2.5 s after the first flag-0 check there is still only one; the next arrives within 3
        // more seconds.
        EngineHost.RunFor(2.5f);
        Assert.Equal(1, Checks("0"));
        Assert.True(Until(() => Checks("0") == 2, 3));
        Assert.False(HintShown());
        // a check that fails is sent again 3 s later
        Application.internetReachability = NetworkReachability.NotReachable;
        EngineHost.RunFor(3.5f);
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        // Checks counts only OK lines, so the requests lost while offline do not raise the count.
        Assert.True(Until(() => Checks("0") == 3, 4));

        // Widening the area to 104 to 106 takes in 104.067943, so the next check gives flag 1 and
        // the hint shows.
        StandInServer.Data.area.minLongitude = 104;
        Assert.True(Until(HintShown, 6));
        Assert.Equal(1, Checks("1"));
    }

    [Fact]
    public void NoGpsFixIn30s_Notice_OkQuits()
    {
        BootPriroRex();
        var logic = PriroRexArLogic.Instance;
        // Replaces the Windows manager with the base MapNativeManager before the location step, so
        // the Windows fixed point is not used.
        logic.mMapNativeManager = logic.gameObject.AddComponent<MapNativeManager>();
        Assert.True(Until(() => Harness.Shows("定位中...")));
        // No notice after 29 s, then one within 1.5 s more: the notice comes near the 30 s mark.
        EngineHost.RunFor(29);
        Assert.False(Harness.Shows("GPS定位失败，请打开定位"));
        Assert.True(Until(() => Harness.Shows("GPS定位失败，请打开定位"), 1.5f));
        // Without a fix, no area check of either flag is sent.
        Assert.Equal(0, Checks("1") + Checks("0"));
        SingletonUI<NoticePanel>.Instance.OK();
        Assert.True(EngineHost.QuitRequested);
    }

    [Fact]
    public void Award_FlagNot1LeavesBoxTappable_NoAnswerFails_ExitAsks()
    {
        BootPriroRex();
        GameObject box = BoxReady();
        StandInServer.Data.awardFlag = "0";
        Click(box);
        // With awardFlag "0" the claim's log line carries a null result, and the box's collider
        // stays enabled.
        Assert.True(Until(() => Harness.Logged("\"flag\":\"0\",\"result\":null")));
        Harness.Until(() => false, 0.1f);
        Assert.True(box.GetComponent<BoxCollider>().enabled);
        Assert.False(Harness.Shows("精美礼品"));

        // With the server stopped the claim gets no answer, which leads to the failure notice.
        StandInServer.Stop();
        Click(box);
        Assert.True(Until(() => Harness.Shows("获取奖励失败")));
        Assert.True(box.GetComponent<BoxCollider>().enabled);

        SingletonUI<NoticePanel>.Instance.OK();
        // the box can be tapped again: the claim is sent once more
        Click(box);
        Assert.True(Until(() => Harness.Shows("获取奖励失败")));
        SingletonUI<NoticePanel>.Instance.OK();
        // The exit button is matched by its own name only, with no parent check.
        Object.FindObjectsOfType<Button>().First(b => b.name == "exitpanel").onClick.Invoke();
        Assert.True(Harness.Shows("您确定退出?"));
    }
}
