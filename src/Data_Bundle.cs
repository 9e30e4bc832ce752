/// <summary>
/// One bundle entry of a resource table; update checks compare entries by bundle_md5.
/// </summary>
public class Data_Bundle
{
    public string bundle_name;
    public string bundle_md5;
    public string bundle_size;
    public string bundle_path;
    public string bundle_really_name;
    public int is_ardata;
}
