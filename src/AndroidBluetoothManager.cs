/*
 * Android implementation of the Bluetooth manager: it looks up the current Unity activity once and
 * forwards each Bluetooth request to a Java method of the same name on that activity. Device
 * addresses passed to GetDeviceAddress are stored in the static state shared with the base class.
 */
using UnityEngine;

public class AndroidBluetoothManager : BluetoothManager
{
    private AndroidJavaClass mAndroidJC;
    private AndroidJavaObject mAndroidJO;

    protected override void DoInit()
    {
        mAndroidJC = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        // Every call below goes through mAndroidJO, so they fail until DoInit has run.
        mAndroidJO = mAndroidJC.GetStatic<AndroidJavaObject>("currentActivity");
        base.DoInit();
    }

    public override bool GetBluetoothState()
    {
        return mAndroidJO.Call<bool>("GetBluetoothState");
    }

    public override void OpenBluetooth()
    {
        mAndroidJO.Call("OpenBluetooth");
    }

    public override void QuitBluetooth()
    {
        mAndroidJO.Call("QuitBluetooth");
    }

    public override void GetNearestBeacon(string flag)
    {
        mAndroidJO.Call("GetNearestBeacon", flag);
    }

    public override void GetDeviceAddress(string address)
    {
        deviceAddress = address;
        blueState = BluetoothState.Device;
    }

}
