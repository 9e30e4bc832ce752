/*
 * Builds one HttpWebRequest and its callbacks for MessageManager.HttpSend. A URL containing '?' is
 * read as 'path?key1;key2;...' and turned into a POST body 'id=<userID>&data=<cipher>', with the
 * plain text kept in error_notice_url for logging. A URL without '?' becomes a plain GET. IsPost
 * reports which form was built, and OnSuccess or OnError pass the response text to the matching
 * callback.
 */
using System;
using System.Net;

public class HttpRequestData
{
    public string url;
    public string url_data;
    public string error_notice_url;
    public EncryType encry_type;

    public Action<HttpRespondData> ok;
    public Action<HttpRespondData> fail ;


    public HttpWebRequest request;
    public HttpRespondData respond;

    public HttpRequestData(string httpurl, Action<HttpRespondData> ok, Action<HttpRespondData> fail, EncryType encryType, params object[] data) {
        this.ok = ok;
        this.fail = fail;
        encry_type = encryType;

        respond = new HttpRespondData();
        if (httpurl.Contains("?"))
        {
            CreatePostRequest(httpurl, data);
        }
        else {
            CreateGetRequest(httpurl);
        }

        // This runs after url has been set by one of the two builders.
        request = (HttpWebRequest)WebRequest.Create(url);
    }

    void CreatePostRequest(string httpurl, params object[] data) {
        string[] msgSec = httpurl.Split(new string[] { "?" }, StringSplitOptions.RemoveEmptyEntries);
        url = msgSec[0];
        string equalStr = "=";
        string splitStr = "&";
        string temp_data = string.Empty;
        string temp = msgSec[1];
        string[] keys = temp.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
        int index = 0;
        for (; index < keys.Length && index < data.Length; index++)
        {
            // With None only the values are joined; otherwise key=value pairs are joined. For
            // example, keys 'a;b' with data (1,2) give 'a=1&b=2&', or '1&2&' with None.
            temp_data += (encry_type == EncryType.None ? data[index] : (keys[index] + equalStr + data[index])) + splitStr;
        }
        // Keys without supplied data still get a slot: an empty 'key=&', or just '&' with None.
        for (; index < keys.Length; index++)
        {
            temp_data += (encry_type != EncryType.None ? (keys[index] + equalStr + string.Empty) : string.Empty) + splitStr;
        }

        // Each POST takes the next value of the shared counter, so 'a=1&b=2&' becomes, for
        // example, 'a=1&b=2&opTime=5'.
        string opTime = (MessageManager.opTime++).ToString();
        temp_data += encry_type != EncryType.None ? "opTime=" + opTime : opTime;


        // Requires GlobalData.gNativeInfo to be set; the id is sent in clear text beside the
        // encrypted data.
        string keyid = "id=" + GlobalData.gNativeInfo.userID + splitStr;
        string keydata = "data=" + Encrypt(temp_data, encry_type);


        error_notice_url = url + "?" + keyid + "data=" + temp_data;
        url_data = keyid + keydata;
        respond.url = error_notice_url;
    }


    void CreateGetRequest(string httpurl) {
        url = httpurl;
        error_notice_url = httpurl;
        respond.url = error_notice_url;
    }

    string Encrypt(string data,EncryType encrytype) {
        return EncryManager.Instance.Encrypt(data,encrytype);
    }

    public bool IsPost() {
        return !string.IsNullOrEmpty(url_data);
    }

    public void OnError(string msg)
    {
        UnityEngine.Debug.LogError(respond.url+":"+msg);
        if (fail == null) return;
        respond.respond = msg;
        fail(respond);
    }
    public void OnSuccess(string msg)
    {
        if (ok == null) return;
        respond.respond = msg;
        ok(respond);
    }
}

public class HttpRespondData {
    public string url;
    public string respond;

    public HttpRespondData() {
    }

    public HttpRespondData(string url,string respond) {
        this.url = url;
        this.respond = respond;
    }
}
