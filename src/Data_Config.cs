/// <summary>
/// Plain key and value pair, both strings, with no logic.
/// </summary>
public class Data_Config
{
    public string key;
    public string value;

}
