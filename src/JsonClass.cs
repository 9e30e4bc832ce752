/*
 * Serializable data shapes for JSON exchanged with the server: enter-game results, operation code
 * logs, DES key info, and the plugin entry payload with its list of activities. Fields are public
 * so JsonUtility can fill them by name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class jsondata_entergame
{
    public int flag;
    public string msg;
}

[Serializable]
public class jsondata_opcode
{
    public string time;
    /// <summary>
    /// Initialized so entries can be appended to a freshly created log.
    /// </summary>
    public List<jsondata_opcode_info> opcode_infos = new List<jsondata_opcode_info>();
}

[Serializable]
public class jsondata_opcode_info
{
    public int opcode;
    public int optime;
}

[Serializable]
public class jsondata_server_data
{
    public string preData;
    public string lastData;
}

[Serializable]
public class jsondata_des
{
    public int secId;
    public string secKey;
}

[Serializable]
public class jsondata_plug_data
{
    public string content;
    public int flag;
    public string msg;
    public jsondata_enter_plug_data result;
}

[Serializable]
public class jsondata_enter_plug_data
{
    public string gameSourceName;
    public string mouldName;
    public int server_version;
    public string customerId;
    public List<jsondata_activity_data> Activity;
}

[Serializable]
public class jsondata_activity_data
{
    public int activityId;
    public int gameId;
    public int operatingPositionNo;
    public string gameName;
    public string gameSourceName;
    public string mouldName;
    public string activityData;

    /// <summary>
    /// Copies all seven fields from data into this instance; a null data throws
    /// NullReferenceException.
    /// </summary>
    public void Clone(jsondata_activity_data data)
    {
        this.activityId = data.activityId;
        this.gameId = data.gameId;
        this.operatingPositionNo = data.operatingPositionNo;
        this.gameName = data.gameName;
        this.gameSourceName = data.gameSourceName;
        this.mouldName = data.mouldName;
        this.activityData = data.activityData;
    }
}
