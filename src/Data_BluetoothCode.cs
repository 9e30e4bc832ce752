/// <summary>
/// Plain row describing one Bluetooth code entry, with no logic.
/// </summary>
public class Data_BluetoothCode
{

    public string bluetooth_key;
    public int bluetooth_activity;
    public string bluetooth_address;
    public string bluetooth_desc;
}
