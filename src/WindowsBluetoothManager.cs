/*
 * Desktop implementation of the Bluetooth manager: it reports Bluetooth as on, logs most calls at
 * error level, and sets the shared state directly to Open or Device without touching any hardware.
 */
using UnityEngine;

public class WindowsBluetoothManager : BluetoothManager
{
    public override bool GetBluetoothState()
    {
        return true;
    }

    public override void OpenBluetooth()
    {
        blueState = BluetoothState.Open;
    }

    public override void QuitBluetooth()
    {
        Debug.LogError("QuitBluetooth");
    }

    public override void GetNearestBeacon(string flag)
    {
        Debug.LogError("GetNearestBeacon");
        blueState = BluetoothState.Device;
    }

    public override void GetDeviceAddress(string address)
    {
        deviceAddress = address;
        blueState = BluetoothState.Device;
        Debug.LogError("deviceAddress" + deviceAddress);
    }
}
