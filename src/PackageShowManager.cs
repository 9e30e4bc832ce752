/*
 * Measures frames per second over one-second windows and draws a box along the bottom of the
 * screen. The box shows the FPS, the plug version, and either the package version or the server
 * address, depending on config.
 */
using UnityEngine;

public class PackageShowManager : SingletonBehaviour<PackageShowManager> {
    int FPS_count;
    float Time_count;
    int FPS = 60;

    protected override void DoUpdate(float delta)
    {
        FPS_count++;
        Time_count += delta;

        // For example, 58 frames within one accumulated second give an FPS of 58, and both
        // counters restart; until the first window completes, the display shows 60.
        if (Time_count >= 1f) {
            FPS = FPS_count;
            FPS_count = 0;
            Time_count = 0f;
        }
    }

    void OnGUI()
    {
        string label = "@FPS :" + FPS.ToString() + ",Plug_V:" + GameConfig.gPlug_Conf.plug_version;
        if (GameConfig.gPlug_Conf.need_request_serverlist)
        {
            label += ", Package_V:" + GameConfig.gPlug_Conf.package_version;
        }
        else {
            label += ", Server_Address: " + GameConfig.cServerAddress;
        }
        GUIStyle mLayout = new GUIStyle(GUI.skin.box);
        mLayout.alignment = TextAnchor.MiddleCenter;
        mLayout.fontSize = 22;
        GUI.Box(new Rect(-2, Screen.height - 60, Screen.width + 4, 60), label, mLayout);

    }
}
