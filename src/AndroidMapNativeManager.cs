/*
 * Gets the current Unity activity in OnInit and calls its Java OpenGPS and StopGPS methods,
 * returning their bool results. OnInit must run first, because both calls use mAndroidJO.
 */
using UnityEngine;

public class AndroidMapNativeManager : MapNativeManager
{
    AndroidJavaClass mAndroidJC;
    AndroidJavaObject mAndroidJO;

    public override void OnInit()
    {
        mAndroidJC = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        mAndroidJO = mAndroidJC.GetStatic<AndroidJavaObject>("currentActivity");
    }

    public override bool OpenGPS()
    {
        return mAndroidJO.Call<bool>("OpenGPS");
    }

    public override bool StopGPS()
    {
        return mAndroidJO.Call<bool>("StopGPS");
    }
}
