/// <summary>
/// Pairs a message id with a URL string.
/// </summary>
public class Data_Msg
{
    public int msg_id;
    public string msg_url;
}
