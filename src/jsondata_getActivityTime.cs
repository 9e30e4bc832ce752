/*
 * JsonUtility shapes for the activity time reply; BookLogic copies each result's timeDisplay into
 * its per-second countdown list.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[Serializable]
public class jsondata_getActivityTime
{
    public string msg;
    public List<jsondata_getActivityTime_data> result;
    public string flag;
}

[Serializable]
public class jsondata_getActivityTime_data
{
    public string ActivityId;
    public long timeDisplay;
}
