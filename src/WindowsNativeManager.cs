/*
 * Runs without a native layer: DoInit skips the base receiver setup and feeds a fixed JSON string
 * straight into CallBack_NativeInfo, and QuitPlug quits the application.
 */
using UnityEngine;
public class WindowsNativeManager : NativeManager
{
    //初始化
    protected override void DoInit()
    {
        GetNativeInfo();
    }

    //获取底层信息
    public override void GetNativeInfo()
    {
        Debug.Log("GetNativeInfo");
        CallBack_NativeInfo(@"{""phoneNum"":""0"",""orgID"":""4"",""isScCmcc"":""0"",""customerLongitude"":""0"",""customerLatitude"":""0"",""bundleid"":""com.test.map"",""vip"":""0"",""token"":""YOUR_TOKEN"", ""timeStamp"":""20170807152830"", ""sign"":""" + string.Empty + @"""}");
    }

   
    //退出插件
    public override void QuitPlug()
    {
        Application.Quit();
    }
}
