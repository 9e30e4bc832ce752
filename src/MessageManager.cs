/*
 * Sends server requests in two ways. Unity WWW coroutines run their callbacks directly when the
 * coroutine resumes. HttpWebRequest async calls instead queue their results, and DoUpdate drains
 * that queue. On the HttpWebRequest path, BeginHttp attaches the client certificate for https and
 * writes the form body for POSTs; the response callback then reads the reply and enqueues an
 * HttpRespond for success or failure. Init copies the certificate file into the temp cache, loads
 * it, and installs a process-wide server certificate check.
 */
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using UnityEngine;

public class MessageManager : SingletonBehaviour<MessageManager>
{
    public static int opTime;

    /// <summary>
    /// Concurrent because the HttpWebRequest callbacks enqueue from a network thread while DoUpdate
    /// dequeues during the update.
    /// </summary>
    System.Collections.Concurrent.ConcurrentQueue<HttpRespond> httpResponds = new System.Collections.Concurrent.ConcurrentQueue<HttpRespond>();
    X509Certificate2 x509c;
    protected override void DoInit()
    {

        // Resets the POST counter that HttpRequestData increments.
        opTime = 0;

        // The file must be copied to temporaryCachePath first, because X509Certificate2 loads it
        // from that path.
        FileTable.MoveStreamFileToCache("client.p12");
        x509c = new X509Certificate2(Application.temporaryCachePath + "/client.p12", "CLIENT_CERT_PASSWORD");
        // ServicePointManager's callback is static, so this check applies to every HttpWebRequest
        // in the process, not only these.
        ServicePointManager.ServerCertificateValidationCallback = RemoteCertificateValidationCallback;
    }

    protected override void DoUpdate(float delta)
    {
        HttpRespond respond;
        // Drains all results queued so far, so the ok and fail callbacks run inside this update
        // rather than on the network thread.
        while (httpResponds.TryDequeue(out respond)) {
            respond.OnExecute();
        }
    }

    /// <summary>
    /// 原发送请求服务器端（有带参版本）
    /// </summary>
    /// <param name="msg_url">URL 带参格式示例： 带活动参数的接口?activity;undum</param>
    public void SendMsg(string msg_url, System.Action<WWW> ok, System.Action<WWW> fail, params object[] data)
    {
        // The server address is prefixed here; the plain string overload expects a full URL.
        StartCoroutine(Send(GameConfig.cServerAddress + msg_url, ok, fail, data));
    }

    public void SendMsg(string url,System.Action<WWW> ok = null, System.Action<WWW> fail = null)
    {
        StartCoroutine( Send(url, ok, fail));
    }

    public void SendMsg(Data_Bundle bundle, System.Action<Data_Bundle, WWW> ok = null, System.Action<Data_Bundle, WWW> fail = null, System.Action<Data_Bundle, WWW> start_down = null)
    {
        StartCoroutine(Send(bundle, ok, fail, start_down));
    }

    public void HttpSend(string url, System.Action<HttpRespondData> ok, System.Action<HttpRespondData> fail ,EncryType encryType, params object[] data) {
        // The request is built before the network check so that a failure can still reach its fail
        // callback.
        HttpRequestData webrequest = new HttpRequestData(GameConfig.cServerAddress + url,ok, fail, encryType,data);

        if (!GameHelper.IsNetWorkEnable()) {
            // The error is queued, so the fail callback runs on a later DoUpdate rather than
            // immediately.
            OnError(webrequest, "网络未开启");
            return;
        }

        
        try {
            BeginHttp(webrequest);
        }
        catch (System.Exception e) {
            OnError(webrequest, e.Message);
            // After the error is queued, the exception is rethrown to the caller with the same
            // message and the original inner exception.
            throw new System.Exception(e.Message,e.InnerException);
        }
    }

    #region Help Function
    System.Collections.IEnumerator Send(string url, System.Action<WWW> ok, System.Action<WWW> fail, params object[] data)
    {
        WWWRequestData msg_data = new WWWRequestData(url,data);
        // WWWRequestData creates the WWW in its constructor; this coroutine only waits for it.
        yield return msg_data.www;

        if (msg_data.www.error != null)
        {
            OnError(msg_data.www, ok, fail, data);
        }
        else
        {
            OnSuccess(msg_data.www, ok);
        }
    }

    System.Collections.IEnumerator Send(string url,System.Action<WWW> ok = null,System.Action<WWW> fail = null)
    {
        WWW www = new WWW(url);
        yield return www;

        if (www.error != null)
        {
            OnError(www, ok, fail);
        }
        else
        {
            OnSuccess(www, ok);
        }
    }

    System.Collections.IEnumerator Send(Data_Bundle bundle,System.Action<Data_Bundle, WWW> ok, System.Action<Data_Bundle, WWW> fail, System.Action<Data_Bundle, WWW> start_down)
    {
        string url = ResourcesHelper.GetResourcePath_Net(bundle);
        WWW www = new WWW(url);

        // start_down runs before the yield, while the download is still in progress.
        if (start_down != null) start_down(bundle, www);

        yield return www;
        if (www.error != null)
        {
            OnError(www, bundle, ok, fail, start_down);
        }
        else {
            OnSuccess(bundle, www, ok);
        }
    }

    void OnError( WWW www, System.Action<WWW> ok, System.Action<WWW> fail, params object[] data) {
        Debug.LogError(www.url + " "+ www.error);
        if (fail != null) fail(www);
    }

    void OnError(HttpRequestData request, string message) {
        httpResponds.Enqueue(new HttpRespond(request, message, false));
    }

    void OnError(WWW www, System.Action<WWW> ok = null, System.Action<WWW> fail = null)
    {
        Debug.LogError(www.url + " "+ www.error);
        if (fail != null) fail(www);
    }
    void OnError(WWW www, Data_Bundle bundle, System.Action<Data_Bundle, WWW> ok, System.Action<Data_Bundle, WWW> fail, System.Action<Data_Bundle, WWW> start_down)
    {
        Debug.LogError(www.error);
        if (fail != null) fail(bundle, www);
    }

    void OnSuccess(HttpRequestData request, string message) {
        httpResponds.Enqueue(new HttpRespond(request, message, true));
    }

    void OnSuccess(WWW www, System.Action<WWW> ok)
    {
        if (ok != null) ok(www);
    }
    void OnSuccess(Data_Bundle bundle, WWW www, System.Action<Data_Bundle, WWW> ok)
    {
        if (ok != null) ok(bundle, www);
    }

    void BeginHttp(HttpRequestData webrequest) {
        // The client certificate is attached only for https URLs.
        if (webrequest.request.RequestUri.Scheme == "https") {
            webrequest.request.ClientCertificates.Add(x509c);
        }
        if (webrequest.IsPost())
        {
            webrequest.request.Method = "POST";
            webrequest.request.ContentType = "application/x-www-form-urlencoded";
            // ContentLength counts UTF-8 bytes, not characters, matching the bytes RequestCallBack
            // writes.
            webrequest.request.ContentLength = Encoding.UTF8.GetBytes(webrequest.url_data).Length;
            //异步获取请求流
            webrequest.request.BeginGetRequestStream(new System.AsyncCallback(RequestCallBack), webrequest);
        }
        else
        {
            // GET skips the request-stream step and goes straight to the response.
            webrequest.request.Method = "GET";
            //添加异步  返回数据流
            webrequest.request.BeginGetResponse(new System.AsyncCallback(ResponseCallBack), webrequest);
        }
    }

    private void RequestCallBack(System.IAsyncResult asyncResult)
    {
        //拆箱获取数据
        HttpRequestData webrequest = (HttpRequestData)asyncResult.AsyncState;
        try
        {
            //1.获取请求流
            Stream newStream = webrequest.request.EndGetRequestStream(asyncResult);
            //2.把数据写入到该流数据     
            byte[] datas = System.Text.Encoding.UTF8.GetBytes(webrequest.url_data);
            // Writes exactly the byte count declared as ContentLength in BeginHttp.
            newStream.Write(datas, 0, datas.Length);
            newStream.Close();
            //3.异步获取响应
            webrequest.request.BeginGetResponse(new System.AsyncCallback(ResponseCallBack), webrequest);
        }
        catch (System.Exception e)
        {
            OnError(webrequest, e.Message);
            throw new System.Exception(e.Message, e.InnerException);
        }
    }

    private void ResponseCallBack(System.IAsyncResult asyncResult)
    {
        HttpRequestData webrequest = null;
        HttpWebResponse webResponse = null;
        try
        {
            //1.获取request的IAsyncResult的数据
            webrequest = (HttpRequestData)asyncResult.AsyncState;
            //2.异步请求回调响应对象，获取响应对象
            webResponse = (HttpWebResponse)webrequest.request.EndGetResponse(asyncResult);
        }
        catch (System.Exception e)
        {
            OnError(webrequest ,e.Message);
            throw new System.Exception(e.Message, e.InnerException);
        }

        // Any status other than 200 is reported as an error, with the enum name as the message;
        // for example, 204 gives "NoContent".
        if (webResponse.StatusCode != HttpStatusCode.OK)
        {
            OnError(webrequest, webResponse.StatusCode.ToString());
            webResponse.Close();
            return;
        }
            
        //3.获取响应数据 response对象里边获取数据.
        using (StreamReader streamReader = new StreamReader(webResponse.GetResponseStream()))
        {
            // The whole body is read as one string and queued; the ok callback receives it later
            // in DoUpdate.
            string msg = streamReader.ReadToEnd();
            OnSuccess(webrequest, msg);
            webResponse.Close();
        }
    }

    bool RemoteCertificateValidationCallback(System.Object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
    {
        // Accepts a server certificate only when the platform reports no SSL policy errors.
        return sslPolicyErrors == SslPolicyErrors.None;
    }
    #endregion
}
