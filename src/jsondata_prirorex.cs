/*
 * JsonUtility shapes for a reply that holds a message, a flag and a list of names.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[Serializable]
public class jsondata_prirorex
{
    public string msg;
    public List<jsondata_prirorex_data> result;
    public string flag;
}

[Serializable]
public class jsondata_prirorex_data
{
    public string name;
}
