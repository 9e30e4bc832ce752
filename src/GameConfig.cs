/*
 * Holds the plugin's server endpoints and its runtime configuration, which starts with the
 * built-in defaults and is replaced by LoadConf from the plugin's config text resource.
 */
using System;
using UnityEngine;

public class GameConfig
{
    public static json_plug_conf gPlug_Conf = new json_plug_conf();
    public static string cServerAddress = "http://203.0.113.10:5438";
    public const string cDownAddress = "http://plugin-download.example/";
    public const string cServerListAddress = "http://203.0.113.11:6218";

    public static void LoadConf()
    {
        // Replaces the whole object, so any reference taken to the old gPlug_Conf before this call
        // keeps the defaults.
        gPlug_Conf = ReadKeyValue.Read<json_plug_conf>(SingletonBehaviour<ResourceManager>.Instance.
            GetResource<TextAsset>(ResourceSource.plug, "config/", "config", true).text);
    }
}

[Serializable]
public class json_plug_conf
{
    public int plug_version = 100003;
    public int bundle_version = 1001;
    public int package_version = 10001;
    public int downthread_count = 5;
    public bool use_logiclog = false;
    public bool is_native_package = true;
    public bool need_request_serverlist = true;
    public bool show_package_version = false;
}
