/// <summary>
/// User-facing notice texts for network errors, version mismatch, exit confirmation, a full disk, a
/// missing activity and a failed record upload.
/// </summary>
public class Const_Notice
{
    public const string cNetError = "网络异常,请检查网络,重试!";
    public const string cVersionError = "客户端服务器版本不一致!";
    public const string cExitPlug = "您确定退出?";
    public const string cDownError = "磁盘空间已满,请先清理磁盘!";
    public const string cEnterGameError = "活动不存在!";
    public const string cNotNet = "网络未开启,请先检查网络!";
    public const string cNetError2 = "网络异常,发送记录失败\n请检查网络,重试!";
}
