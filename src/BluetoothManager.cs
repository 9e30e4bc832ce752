/*
 * Singleton base for platform Bluetooth access whose virtual methods do nothing by default and
 * report Bluetooth as off; subclasses override them, and the static address and state are shared
 * by every subclass.
 */
using UnityEngine;

public class BluetoothManager : SingletonBehaviour<BluetoothManager>
{
    public static string deviceAddress = string.Empty;
    public static BluetoothState blueState;

    public virtual bool GetBluetoothState()
    {
        return false;
    }

    public virtual void OpenBluetooth()
    {
    }

    public virtual void QuitBluetooth()
    {
    }

    public virtual void GetNearestBeacon(string flag)
    {
    }

    public virtual void GetDeviceAddress(string address)
    {
    }

    public void OnApplicationQuit()
    {
        QuitBluetooth();
    }
}
