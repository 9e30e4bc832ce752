/*
 * Overrides GPS start and stop with native functions linked into the iOS binary via __Internal,
 * passing their bool results through. OnInit keeps the base no-op.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class IosMapNativeManager : MapNativeManager
{
    [DllImport("__Internal")]
    private static extern bool IOS_OpenGPS();

    [DllImport("__Internal")]
    private static extern bool IOS_StopGPS();

    public override bool OpenGPS()
    {
        return IOS_OpenGPS();
    }

    public override bool StopGPS()
    {
        return IOS_StopGPS();
    }
}
