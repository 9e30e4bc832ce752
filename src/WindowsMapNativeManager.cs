/*
 * OpenGPS immediately reports a fixed coordinate pair through the base Location handler.
 */
using UnityEngine;

public class WindowsMapNativeManager :MapNativeManager{

    public override bool OpenGPS()
    {
        Location("{\"longitude\":\"104.067943\",\"latitude\":\"30.545861\"}");
        return true;
    }

}
