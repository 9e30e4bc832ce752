/// <summary>
/// File names of the common and plugin resource configuration tables.
/// </summary>
public class GameDefine
{
    public const string cCommonResourceBundle = "commonconf.txt";
    public const string cPlugResourceBundle = "plugconf.txt";
}
