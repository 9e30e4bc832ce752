/// <summary>
/// Plain icon row pairing an id with a name, with no logic.
/// </summary>
public class Data_Icon
{
    public string icon_id;
    public string icon_name;

}
