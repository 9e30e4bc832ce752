/*
 * iOS bridge in which each override calls an IOS_ function linked into the app binary through
 * __Internal, passing this GameObject's name for receiver setup.
 */
using System.Runtime.InteropServices;

using UnityEngine;

public class IOSNativeManager : NativeManager
{
    #region 底层交互
    [DllImport("__Internal")]
    private static extern void IOS_SetUnityReceiver(string objName);

    protected override void SetUnityReceiver()
    {
        IOS_SetUnityReceiver(gameObject.name);
    }
    [DllImport("__Internal")]
    private static extern void IOS_QuitPlug();
    //退出插件
    public override void QuitPlug()
    {
        // The logic state returns to Init before the native exit is requested.
        SingletonBehaviour<LogicManager>.Instance.GoToState("Init");
        IOS_QuitPlug();
    }
    #endregion

    #region H5
    [DllImport("__Internal")]
    private static extern void IOS_CallH5(string url);
    //访问H5
    public override void CallH5(string url)
    {
        IOS_CallH5(url);
    }
    #endregion
}
