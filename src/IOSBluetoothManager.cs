/*
 * iOS implementation of the Bluetooth manager that forwards each request to a native function
 * linked into the app and stores reported device addresses in the shared static state.
 */
using System.Runtime.InteropServices;
using UnityEngine;

public class IOSBluetoothManager : BluetoothManager
{
    /// <summary>
    /// __Internal binds to functions compiled into the iOS player itself, so these calls resolve
    /// only in iOS device builds.
    /// </summary>
    [DllImport("__Internal")]
    static extern bool IOS_GetBluetoothState();

    [DllImport("__Internal")]
    static extern void IOS_OpenBluetooth();

    [DllImport("__Internal")]
    static extern void IOS_QuitBluetooth();

    [DllImport("__Internal")]
    static extern void IOS_GetNearestBeacon(string flag);

    public override bool GetBluetoothState()
    {
        return IOS_GetBluetoothState();
    }

    public override void OpenBluetooth()
    {
        IOS_OpenBluetooth();
    }

    public override void QuitBluetooth()
    {
        IOS_QuitBluetooth();
    }

    public override void GetNearestBeacon(string flag)
    {
        IOS_GetNearestBeacon(flag);
    }

    public override void GetDeviceAddress(string address)
    {
        deviceAddress = address;
        blueState = BluetoothState.Device;
    }
}
