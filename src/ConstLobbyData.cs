/*
 * Holds lobby activity data statically. LoadConf parses the plug activity table into
 * gActivityConfig, keyed by activity id, and the lobby click handling stores the selected activity
 * and its index here.
 */
using System.Collections.Generic;
using UObject = UnityEngine.Object;

public class Data_Activity
{
    public int activity_id;
    public int position_id;
    public string icon_name;

    public string activity_desc;
}

public class ConstLobbyData
{
    public static Dictionary<int, Data_Activity> gActivityConfig;

    public static jsondata_activity_data gSelectActivity;

    public static int gSelectActivityIndex = 0;

    public static void LoadConf()
    {
        gActivityConfig = ReadTable.Read<Dictionary<int, Data_Activity>>(SingletonBehaviour<ResourceManager>.Instance.GetResource<UnityEngine.TextAsset>(ResourceSource.plug,"config/","activity",false).text, 1);
    }
}
