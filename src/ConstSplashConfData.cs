/*
 * Loads the splash configuration table into a static dictionary keyed by string, where each entry
 * holds a data string and a name; gSplashConfig stays null until LoadConf runs.
 */
using System.Collections.Generic;
using UObject = UnityEngine.Object;

public class ConstSplashConfData
{
    public static Dictionary<string, SplashConfData> gSplashConfig;

    public static void LoadConf()
    {
        gSplashConfig = ReadTable.Read<Dictionary<string, SplashConfData>>(SingletonBehaviour<ResourceManager>.Instance.GetResource<UnityEngine.TextAsset>(ResourceSource.plug, "config/", "splashconf",true).text, 0);
    }

	public class SplashConfData
    {
        public string data;
        public string name;
    }
}
