/// <summary>
/// Carries a finished HTTP result from a network callback to the main thread. MessageManager queues
/// it and later calls OnExecute, which routes the message to the request's success or error
/// handler.
/// </summary>
public class HttpRespond
{
    public HttpRequestData request;
    public string message;
    public bool is_success;

    public HttpRespond() {

    }

    public HttpRespond(HttpRequestData request, string message, bool is_success) {
        this.request = request;
        this.message = message;
        this.is_success = is_success;
    }


    public void OnExecute(){
        if (is_success)
        {
            request.OnSuccess(message);
        }
        else {
            request.OnError(message);
        }
    }

}
