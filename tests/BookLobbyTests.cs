using ServerStandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BookLobbyTests
{
    /// <summary>
    /// The scene that becomes active once an activity's game has loaded. Tests poll for it to know
    /// the plug left the lobby or direct entry and entered the game.
    /// </summary>
    const string Game = "ixbevan_mould1_start";

    /// <summary>
    /// Invokes onClick directly on the first Button whose object has this name, so no hit test is
    /// involved. LINQ First throws if no such button exists, which fails the test at the press.
    /// </summary>
    static void Press(string name) { UnityEngine.Object.FindObjectsOfType<Button>().First(b => b.name == name).onClick.Invoke(); }
    static GameObject Icon(int i) { return InstanceBehaviour<BookLogic>.Instance.mHuoDongs[i]; }
    /// <summary>
    /// Checks Count first, so it can be polled before BookLogic has created the icons without an
    /// index exception.
    /// </summary>
    static bool Shown(int i) { return InstanceBehaviour<BookLogic>.Instance.mHuoDongs.Count > i && Icon(i).activeSelf; }
    // Frames at the example's pace: the book's 1.5 s opening ends after the activity times have come.
    static bool Paced(Func<bool> done, float seconds = 10) { return EngineHost.RunUntil(done, seconds, 1f / 30f, 30); }
    static string[] Sent() { lock (StandInServer.ReceivedOperations) return StandInServer.ReceivedOperations.Select(o => o["opCode"]).ToArray(); }
    /// <summary>
    /// Returns the saved opcodes in their stored order. Call it only while the OperateCode key
    /// exists.
    /// </summary>
    static int[] Saved() { return JsonUtility.FromJson<jsondata_opcode>(PlayerPrefs.GetString("OperateCode")).opcode_infos.Select(i => i.opcode).ToArray(); }
    /// <summary>
    /// Broadcasts OnApplicationFocus to every object, the way the platform does on pause and
    /// resume. The plug writes its record on false.
    /// </summary>
    static void Focus(bool on) { EngineHost.SendToAll("OnApplicationFocus", on); }

    static void Tap(GameObject target)
    {
        // Projects the target's world position to screen space, so the click lands on the icon
        // wherever the camera is pointing.
        Input.QueueClick(Camera.main.WorldToScreenPoint(target.transform.position));
        // This text appears only once an icon has been entered, so waiting for it proves the tap
        // hit.
        Assert.True(Harness.Until(() => Harness.Shows("欢乐寻宝")));
    }

    static GameObject BootDirect(string activity)
    {
        GameObject managers = Harness.Boot();
        // The activity JSON is delivered right after GlobalManager is added. The plug therefore
        // starts with direct-activity info: activityId picks the activity and returnType picks
        // what happens after the game.
        managers.SendMessage("CallBack_EnterSpecialEdition", activity);
        return managers;
    }

    [Fact]
    public void Lobby_ShowsGoldMaskedPhoneSlidingIn_IconsAtPositions_ShownByBookStates_HiddenWhenTimeRunsOut()
    {
        Harness.Reset();
        Harness.Boot();
        Assert.True(Harness.Until(() => GlobalMsgData.plug_data != null));
        // a time past the login's activities, with no icon, runs out first
        StandInServer.Data.activities.Add(new ServerData.Activity { activityId = 1003, timeDisplay = 1 });
        Assert.True(Harness.Until(() => EngineHost.ActiveScene == "book_mould1_start" && !SingletonUI<LoadProgressPanel>.Instance._Open));
        // Set before the lobby panel appears. The masking keeps the first three and last four
        // digits: 13812345678 becomes 138****5678.
        GlobalData.gNativeInfo.phoneNum = "13812345678";
        Assert.True(Paced(() => Harness.Shows("1280")));
        Assert.True(Harness.Shows("138****5678"));
        Transform panel = InstanceUI<lobbyinfopanel>.Instance.mRoot_Rect;
        // The panel starts off screen to the left and must end exactly at x = 50 within two
        // seconds of paced frames.
        Assert.True(panel.position.x < -300);
        Assert.True(Paced(() => panel.position.x == 50, 2));

        Assert.True(Paced(() => Shown(0) && Shown(1), 3));
        Assert.Equal(new Vector3(-2, 0, 10), Icon(0).transform.position);
        Assert.Equal(new Vector3(2, 0, 10), Icon(1).transform.position);
        Animator book = InstanceBehaviour<BookLogic>.Instance.mAnimator;
        // Play changes the state at once, so the icons follow the book's animator state on the
        // same call rather than on a later frame.
        book.Play("select");
        Assert.False(Icon(0).activeSelf || Icon(1).activeSelf);
        book.Play("idle");
        Assert.True(Icon(0).activeSelf && Icon(1).activeSelf);

        // 1002 has 5 s left, 1001 an hour
        Assert.True(Paced(() => !Icon(1).activeSelf, 6));
        // The one-hour activity keeps its icon, so expiry is per icon and not a reset of the whole
        // list.
        Assert.True(Icon(0).activeSelf);
        // back to idle, the expired icon stays hidden
        book.Play("select");
        book.Play("idle");
        Assert.True(Icon(0).activeSelf);
        Assert.False(Icon(1).activeSelf);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void TapIcon_TurnsAndZooms_BackZoomsOut_StartEntersGame_GameOverReturns_JudgeFlag0Refuses()
    {
        Harness.Reset();
        Harness.BootToLobby();
        Assert.True(Paced(() => Shown(0)));
        Camera camera = Camera.main;
        Tap(Icon(0));
        // Entering an icon halves the field of view from 60 to 30 and turns the camera until the
        // icon projects to x ≈ 640, the centre of the 1280-wide screen.
        Assert.Equal(30, camera.fieldOfView);
        Assert.InRange(camera.WorldToScreenPoint(Icon(0).transform.position).x, 639, 641);

        Press("back");
        Assert.True(Harness.Until(() => camera.fieldOfView == 60));
        Assert.False(Harness.Shows("欢乐寻宝"));
        // Back restores the lobby view, where the point (0, 0, 10) midway between the two icons is
        // centred again.
        Assert.InRange(camera.WorldToScreenPoint(new Vector3(0, 0, 10)).x, 639, 641);

        StandInServer.Data.gameOpen = false;
        Tap(Icon(0));
        Press("start");
        Assert.True(Harness.Until(() => Harness.Shows("活动不存在!")));
        // A refused start leaves the FSM in EnterLobby, and the zoomed activity view stays open
        // for the next try.
        Assert.Equal("EnterLobby", Harness.State);
        Press("ok");

        StandInServer.Data.gameOpen = true;
        // No new tap is needed because the view is still zoomed in on icon 0 after the dialog
        // closes.
        Press("start");
        Assert.True(Harness.Until(() => EngineHost.ActiveScene == Game));
        Assert.True(Harness.Logged("下载ixbevan游戏资源完成"));
        Assert.True(Harness.Logged("[FSM] LoadResource_Bundles_Game"));

        // The GameOver event on LogicManager returns this lobby-started activity to the lobby
        // scene and state, and the lobby UI is shown again.
        SingletonBehaviour<LogicManager>.Instance.SentEvent("GameOver");
        Assert.True(Harness.Until(() => EngineHost.ActiveScene == "book_mould1_start" && Harness.State == "EnterLobby"));
        Assert.True(Paced(() => Harness.Shows("1280")));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void ExitButton_AsksFirst_CancelCloses_OkSendsRecordAndQuits()
    {
        Harness.Reset();
        Harness.BootToLobby();
        Assert.True(Paced(() => Harness.Shows("1280")));
        Press("lobbyexitpanel");
        Assert.True(Harness.Shows("您确定退出?"));
        Press("cancel");
        Assert.False(Harness.Shows("您确定退出?"));

        Press("lobbyexitpanel");
        Press("ok");
        Assert.True(Harness.Until(() => EngineHost.QuitRequested));
        // Exiting sends exactly one operation, which contains opcode 10002, and the record is
        // removed from PlayerPrefs once it has been sent.
        Assert.Contains("\"opcode\":10002", Sent().Single());
        Assert.False(PlayerPrefs.HasKey("OperateCode"));
    }

    [Fact]
    public void FocusOff_SavesRecord_FocusOn_DropsClosingEntries_LeftRecordIsSentBeforeNextLogin()
    {
        Harness.Reset();
        BootDirect("{\"activityId\":1001,\"returnType\":0}");
        Assert.True(Harness.Until(() => EngineHost.ActiveScene == Game));
        Focus(false);
        int[] inGame = Saved();
        // The record saved on focus loss during the game.
        Assert.Equal(new[] { 10001, 20006, 20007, 20099, 10002 }, inGame);
        Focus(true);
        Focus(false);
        // A focus-on then focus-off cycle yields the same record, so the closing entries added at
        // focus loss are dropped on focus gain instead of piling up.
        Assert.Equal(inGame, Saved());
        Focus(true);

        // returnType 0: back to the lobby
        SingletonBehaviour<LogicManager>.Instance.SentEvent("GameOver");
        Assert.True(Harness.Until(() => EngineHost.ActiveScene == "book_mould1_start"));
        Focus(false);
        Focus(true);
        Focus(false);
        // After returning to the lobby, the saved record holds 20008 where the in-game one held
        // 20099.
        Assert.Equal(new[] { 10001, 20006, 20007, 20008, 10002 }, Saved());
        string left = PlayerPrefs.GetString("OperateCode");

        // The cache directory survives and holds the saved PlayerPrefs. The server is fresh, so
        // Sent() holds only what this boot uploads.
        Harness.Reset(keepCache: true);
        Harness.BootToLobby();
        // The leftover record is uploaded verbatim as the only operation. The "opcodes:" log line
        // must precede entering the EnterPlug state.
        Assert.Equal(left, Sent().Single());
        Assert.False(PlayerPrefs.HasKey("OperateCode"));
        lock (EngineHost.Log)
            Assert.True(EngineHost.Log.FindIndex(l => l.Contains("opcodes:")) < EngineHost.Log.IndexOf("[FSM] EnterPlug"));
    }

    [Fact]
    public void DirectActivity_GoesStraightIntoGame_ReturnType1Exits_UnknownIdRefused()
    {
        Harness.Reset();
        BootDirect("{\"activityId\":1001,\"returnType\":1}");
        Assert.True(Harness.Until(() => EngineHost.ActiveScene == Game));
        // returnType 1 bypasses the lobby entirely, and GameOver ends the app after sending one
        // operation with opcode 20008.
        Assert.False(Harness.Logged("[FSM] EnterLobby"));
        SingletonBehaviour<LogicManager>.Instance.SentEvent("GameOver");
        Assert.True(Harness.Until(() => EngineHost.QuitRequested));
        Assert.Contains("\"opcode\":20008", Sent().Single());

        Harness.Reset(keepCache: true);
        // An activityId the server does not know shows the refusal dialog. Confirming it quits
        // before any game resource check starts.
        BootDirect("{\"activityId\":4242,\"returnType\":0}");
        Assert.True(Harness.Until(() => Harness.Shows("活动不存在!")));
        Press("ok");
        Assert.True(Harness.Until(() => EngineHost.QuitRequested));
        Assert.False(Harness.Logged("[FSM] CheckGameResource"));
    }
}
