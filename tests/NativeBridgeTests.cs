using NodeCanvas.Tasks.Actions;
using ServerStandIn;
using UnityEngine;
using Xunit;

public class NativeBridgeTests
{
    /// <summary>The host's activity as the Android bridge reaches it: records each call, answers as told.</summary>
    public class Activity
    {
        /// <summary>
        /// Append-only log in call order; the Android test clears it before checking an exact
        /// sequence, and the config test expects it empty when the Windows manager is chosen.
        /// </summary>
        public List<string> Calls = new();
        /// <summary>
        /// Holds the name passed to SetUnityReceiver, so tests can find the object the host would
        /// send callbacks to.
        /// </summary>
        public string Receiver;
        /// <summary>
        /// Returned by OpenGPS, StopGPS and GetBluetoothState; setting it false shows the bridge
        /// hands these answers straight back.
        /// </summary>
        public bool Answer = true;
        public void SetUnityReceiver(string name) { Receiver = name; Calls.Add("SetUnityReceiver " + name); }
        public void QuitPlug() { Calls.Add("QuitPlug"); }
        public void CallH5(string url) { Calls.Add("CallH5 " + url); }
        public bool OpenGPS() { Calls.Add("OpenGPS"); return Answer; }
        public bool StopGPS() { Calls.Add("StopGPS"); return Answer; }
        public bool GetBluetoothState() { Calls.Add("GetBluetoothState"); return Answer; }
        public void OpenBluetooth() { Calls.Add("OpenBluetooth"); }
        public void QuitBluetooth() { Calls.Add("QuitBluetooth"); }
        public void GetNearestBeacon(string flag) { Calls.Add("GetNearestBeacon " + flag); }
    }

    /// <summary>
    /// Reaches the map manager through the logic component on the object named by the lobby, so it
    /// is only found after a test has set that lobby and booted into it.
    /// </summary>
    static MapNativeManager Map() { return GameObject.Find("prirorex").GetComponent<PriroRexArLogic>().mMapNativeManager; }

    /// <summary>
    /// The area check counts as done once this entry is in the engine log; tests poll it with
    /// Harness.Until.
    /// </summary>
    static bool Located() { return Harness.Logged("PriroRexRequestOK"); }

    [Fact]
    public void Windows_NativeInfoMapBluetoothServerAddressAndQuit()
    {
        Harness.Reset();
        StandInServer.Data.lobby = "prirorex";
        GameObject managers = Harness.BootToLobby("prirorex_mould1_start");
        // With the default platform, boot picks the Windows manager, whose native info carries the
        // bundle id checked next.
        Assert.IsType<WindowsNativeManager>(NativeManager.Instance);
        Assert.Equal("com.test.map", GlobalData.gNativeInfo.bundleid);

        // OpenGPS gives the fixed point at once; Location closed "定位中..." and the area check sent that point.
        Assert.True(Harness.Until(Located));
        // This longitude is the fixed point OpenGPS reports on Windows, so the location came from
        // that call and not from a message.
        Assert.Equal(104.067943f, Map().lo.longitude);
        Assert.False(Harness.Shows("定位中..."));
        // Reopening the loading text sets up the next two checks: UpdateLocation must leave it
        // open and Location must close it.
        SingletonUI<LoadingPanel>.Instance.Open("定位中...", 0.5f);
        // UpdateLocation carries a zoom and updates lo without closing the panel; after one frame
        // lo.zoom is 3.
        GameObject.Find("prirorex").SendMessage("UpdateLocation", "{\"longitude\":104.1,\"latitude\":30.6,\"zoom\":3}");
        EngineHost.Frame(1f / 30f);
        Assert.Equal(3, Map().lo.zoom);
        Assert.True(Harness.Shows("定位中..."));
        // Location has no zoom field, and lo.zoom drops back to 0, so the parsed fix overwrites
        // the zoom from the earlier update.
        GameObject.Find("prirorex").SendMessage("Location", "{\"longitude\":104.2,\"latitude\":30.7}");
        EngineHost.Frame(1f / 30f);
        Assert.Equal(0, Map().lo.zoom);
        Assert.False(Harness.Shows("定位中..."));

        // On Windows no activity is involved: the state becomes Open after OpenBluetooth and
        // Device after GetNearestBeacon, and GetDeviceAddress stores the address in a static
        // field.
        BluetoothManager blue = BluetoothManager.Instance;
        Assert.True(blue.GetBluetoothState());
        blue.OpenBluetooth();
        Assert.Equal(BluetoothState.Open, BluetoothManager.blueState);
        blue.GetNearestBeacon("1");
        Assert.Equal(BluetoothState.Device, BluetoothManager.blueState);
        blue.GetDeviceAddress("AA:BB:CC");
        Assert.Equal("AA:BB:CC", BluetoothManager.deviceAddress);

        // The host's server address takes the next request (the exit's operation record); the release quits.
        managers.SendMessage("CallBack_ServerAddress", "http://game2.example:7000");
        // The request line checked below is read from console output; the finally restores the
        // console so later tests are unaffected.
        var server = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(server);
        try
        {
            // ExitPlug asks for confirmation, and OK on the notice confirms it and starts the
            // exit.
            SingletonBehaviour<GlobalManager>.Instance.ExitPlug();
            SingletonUI<NoticePanel>.Instance.OK();
            Assert.True(Harness.Until(() => EngineHost.QuitRequested));
        }
        finally { Console.SetOut(console); }
        // The operation record goes to the host given by CallBack_ServerAddress, not to the
        // default server.
        Assert.Contains("POST game2.example:7000/ZHBSManage/plugout/saveUserOperate", server.ToString());
        Assert.True(Harness.Logged("Application.Quit"));
    }

    [Fact]
    public void Android_EveryCallGoesThroughTheActivity()
    {
        Harness.Reset();
        StandInServer.Data.lobby = "prirorex";
        Application.platform = RuntimePlatform.Android;
        var activity = new Activity();
        EngineHost.AndroidActivity = activity;
        Harness.Boot();
        Assert.IsType<AndoridNativeManager>(NativeManager.Instance);
        Assert.IsType<AndroidBluetoothManager>(BluetoothManager.Instance);
        // SetUnityReceiver is the first call and names the object the activity will send its
        // callbacks to.
        Assert.Equal("SetUnityReceiver GlobalManager", activity.Calls[0]);

        // No native info yet: Init waits; the activity's answer lets it go on.
        EngineHost.RunFor(2);
        // After two seconds without native info, the state machine is still in Init with its
        // loading text open.
        Assert.Equal("Init", Harness.State);
        Assert.True(Harness.Shows("初始化..."));
        // The callback goes to the object found by the receiver name, as the host would deliver
        // it.
        GameObject.Find(activity.Receiver).SendMessage("CallBack_NativeInfo",
            "{\"phoneNum\":\"13912345678\",\"orgID\":\"7\",\"bundleid\":\"com.host.app\",\"userID\":5}");
        Assert.True(Harness.Until(() => Harness.State != "Init"));
        Assert.Equal("com.host.app", GlobalData.gNativeInfo.bundleid);

        // The map asks the activity for GPS; its fix comes back by message and the area check goes on.
        Assert.True(Harness.Until(() => activity.Calls.Contains("OpenGPS") && Harness.Shows("定位中...")));
        // The GPS request alone does not finish the check; it waits for a Location message.
        Assert.False(Located());
        GameObject.Find("prirorex").SendMessage("Location", "{\"longitude\":104.1,\"latitude\":30.5}");
        Assert.True(Harness.Until(Located));
        Assert.False(Harness.Shows("定位中..."));
        // StopGPS returns the activity's answer: true now and false once Answer is flipped.
        // GetBluetoothState follows the same flag.
        Assert.True(Map().StopGPS());
        activity.Answer = false;
        Assert.False(Map().StopGPS());
        Assert.False(BluetoothManager.Instance.GetBluetoothState());

        // Clearing the log lets the next assertion check exactly these four calls and their order.
        activity.Calls.Clear();
        NativeManager.Instance.CallH5("http://h5.example/page");
        BluetoothManager.Instance.OpenBluetooth();
        BluetoothManager.Instance.GetNearestBeacon("beacon-7");
        NativeManager.Instance.QuitPlug();
        Assert.Equal(new[] { "CallH5 http://h5.example/page", "OpenBluetooth", "GetNearestBeacon beacon-7", "QuitPlug" }, activity.Calls);
        // GetDeviceAddress stores the address and leaves the state at Device.
        BluetoothManager.Instance.GetDeviceAddress("11:22");
        Assert.Equal("11:22", BluetoothManager.deviceAddress);
        Assert.Equal(BluetoothState.Device, BluetoothManager.blueState);
        // QuitPlug only reached the activity, so the engine was not asked to quit, and no
        // exceptions were raised.
        Assert.False(EngineHost.QuitRequested);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void NativeManager_FollowsIsNativePackage_ReceiverIsTheObjectsName()
    {
        // is_native_package 0: a package config, so the plug reads it from a copy of the package resources.
        Harness.Reset();
        // PlugConfig swaps the flag from 1 to 0 in the config text before boot.
        Harness.PlugConfig("is_native_package=1", "is_native_package=0");
        Application.platform = RuntimePlatform.Android;
        var activity = new Activity();
        EngineHost.AndroidActivity = activity;
        Harness.Boot();
        Assert.False(GameConfig.gPlug_Conf.is_native_package);
        // Even on Android, a false flag keeps the Windows manager, so the activity is never
        // called.
        Assert.IsType<WindowsNativeManager>(NativeManager.Instance);
        Assert.Equal("com.test.map", GlobalData.gNativeInfo.bundleid);
        Assert.Empty(activity.Calls);

        // is_native_package 1 (the package's own config): the activity gets whatever name the host gave the object.
        Harness.Reset();
        Application.platform = RuntimePlatform.Android;
        EngineHost.AndroidActivity = activity;
        // Adding GlobalManager without Boot is enough to create the Android manager, which
        // registers the object's own name as receiver.
        new GameObject("PlugRoot").AddComponent<GlobalManager>();
        Assert.IsType<AndoridNativeManager>(NativeManager.Instance);
        Assert.Equal("PlugRoot", activity.Receiver);
        // A message carrying only some fields still fills the ones it has.
        GameObject.Find(activity.Receiver).SendMessage("CallBack_NativeInfo", "{\"phoneNum\":\"1\"}");
        Assert.Equal("1", GlobalData.gNativeInfo.phoneNum);
    }
}
