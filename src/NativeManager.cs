/*
 * Base bridge between Unity and the host platform. DoInit registers this object as the native
 * receiver through the virtual SetUnityReceiver, and platform subclasses override the outgoing
 * calls, which do nothing here. Incoming callbacks parse JSON with JsonUtility into GlobalData, or
 * store the server address in GameConfig.
 */
using UnityEngine;

#region Plug

[System.Serializable]
public class NativeInfo
{
    public string phoneNum;                 //手机号
    public string orgID;                    //apk来源渠道
    public string isScCmcc;                 //是否是移动手机
    public string customerLongitude;        //经度
    public string customerLatitude;         //纬度
    public int userID;                      //内部用户ID
    public string bundleid;                 //apk包名
    public string vip;                      //vip
    public string token;                    //token
    public string sign;                     //sign
    public string timeStamp;
}

[System.Serializable]
public class DirectActivityInfo
{
    public int activityId;              //在直接进入插件指定的活动id
    public string activityData;         //活动数据
    public int returnType;              //在外界使用插件链接进入插件回退plug_exit=2   回退按钮plug_return=1
}
#endregion

public class NativeManager : SingletonBehaviour<NativeManager>
{
    #region 初始化

    //初始化
    protected override void DoInit()
    {
        // A subclass that overrides DoInit without calling base.DoInit skips this registration.
        SetUnityReceiver();
    }

    //设置回调
    protected virtual void SetUnityReceiver()
    {

    }
    #endregion

    #region 从底层获取数据

    //获取底层信息
    public virtual void GetNativeInfo()
    {

    }

    //从底层退出插件
    public virtual void QuitPlug()
    {

    }

    //从底层访问H5
    public virtual void CallH5(string url)
    {

    }
    #endregion

    #region 回调

    //获取底层信息回调
    protected void CallBack_NativeInfo(string info)
    {
        // JsonUtility fills matching public fields; fields missing from the JSON keep their
        // default values.
        GlobalData.gNativeInfo = JsonUtility.FromJson<NativeInfo>(info);
    }

    //直接进入插件回调
    protected void CallBack_EnterSpecialEdition(string info)
    {
        // Each call replaces the earlier entry info.
        GlobalData.gDirectActivityInfo = JsonUtility.FromJson<DirectActivityInfo>(info);
    }

    //获取服务器地址回调
    protected void CallBack_ServerAddress(string address)
    {
        GameConfig.cServerAddress = address;
    }
    #endregion
}
