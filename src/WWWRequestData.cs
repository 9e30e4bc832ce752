/*
 * Builds and starts a Unity WWW request. A URL with '?' is split into a path and
 * semicolon-separated field names, which are filled in order from the data array and sent as a
 * POST form. Any other URL is fetched by GET.
 */
using System;
using System.Linq;
using UnityEngine;


public class WWWRequestData
{
    string url = string.Empty;
    WWWForm post_data;
    public WWW www;

    public WWWRequestData(string msg, params object[] data) {
        if (msg.Contains("?"))
        {
            CreatePostData(msg,data);
        }
        else {
            CreateGetData(msg);
        }
    }

    public bool IsPost() {
        return (post_data != null);
    }

    void CreatePostData(string msg, params object[] data) {
        string[] msgSec = msg.Split(new string[] { "?" }, StringSplitOptions.RemoveEmptyEntries);
        url = msgSec[0];

        post_data = new WWWForm();
        string temp = msgSec[1];
        string[] keys = temp.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
        int index = 0;
        for (; index < keys.Length && index < data.Length; index++)
        {
            // Null values are left out of the form entirely, while missing trailing values are
            // sent as empty fields below.
            if (data[index] != null)
                post_data.AddField(keys[index], data[index].ToString());
        }
        for (; index < keys.Length; index++)
        {
            post_data.AddField(keys[index], string.Empty);
        }

        www = new WWW(url, post_data);
    }

    void CreateGetData(string msg) {
        // Trailing whitespace is trimmed for GET URLs only.
        url = msg.TrimEnd();
        www = new WWW(url);
    }
}
