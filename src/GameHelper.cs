using UnityEngine;

public class GameHelper
{
    public static RuntimePlatform GetPlatform()
    {
        return Application.platform;
    }

    //CDN上的平台目录
    public static string GetPlatformString()
    {
        RuntimePlatform platform = GetPlatform();
        if (platform == RuntimePlatform.Android)
            return "Android";
        if (platform == RuntimePlatform.IPhonePlayer)
            return "iOS";
        return "Windows";
    }

    public static string GetSysTime(string format)
    {
        return System.DateTime.Now.ToString(format);
    }

    public static bool IsNetWorkEnable()
    {
        return Application.internetReachability != NetworkReachability.NotReachable;
    }
}
