/*
 * Static screen helpers: width and height come from Screen, the scale is fixed at 1, and asset
 * paths become Android asset URLs.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class UniWebViewHelper
{

    public static int screenHeight
    {
        get
        {
            return Screen.height;
        }
    }

    public static int screenWidth
    {
        get
        {
            return Screen.width;
        }
    }

    public static int screenScale
    {
        get
        {
            return 1;
        }
    }

    public static string streamingAssetURLForPath(string path)
    {
        return "file:///android_asset/" + path;
    }


} // End of UniWebViewHelper
