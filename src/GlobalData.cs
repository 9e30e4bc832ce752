public class GlobalData 
{
    /// <summary>
    /// Defaults: lobby "book" and game "ixbevan", both with mould "mould1".
    /// </summary>
    public static plug_runtime_conf gPlug_Runtime_Conf = new plug_runtime_conf();

    public static NativeInfo gNativeInfo;
    public static DirectActivityInfo gDirectActivityInfo;
}

//链接游戏信息
public class plug_runtime_conf
{
    public string select_lobby_id = "book";
    public string select_lobby_mould_id = "mould1";

    public string select_game_id = "ixbevan";
    public string select_game_mould_id = "mould1";
}
