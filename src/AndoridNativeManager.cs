/*
 * Android bridge that takes the current Unity activity through UnityPlayer.currentActivity and
 * forwards receiver setup, plug exit and H5 requests as Java method calls of the same names on
 * that activity.
 */
using UnityEngine;

public class AndoridNativeManager : NativeManager
{
    AndroidJavaClass mAndroidJC;
    AndroidJavaObject mAndroidJO;

    #region 底层交互

    //初始化
    protected override void DoInit()
    {
        mAndroidJC = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        mAndroidJO = mAndroidJC.GetStatic<AndroidJavaObject>("currentActivity");

        // base.DoInit calls SetUnityReceiver, which uses mAndroidJO, so the activity must be
        // fetched before this call.
        base.DoInit();
    }

    protected override void SetUnityReceiver()
    {
        mAndroidJO.Call("SetUnityReceiver", gameObject.name);
    }

    //退出插件
    public override void QuitPlug()
    {
        mAndroidJO.Call("QuitPlug");
    }
    #endregion

    #region H5

    //访问H5
    public override void CallH5(string url)
    {
        mAndroidJO.Call("CallH5", url);
    }
    #endregion
}
