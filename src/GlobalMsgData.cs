/// <summary>
/// Holds the parsed plug data; GetSelectActivity finds the activity with the given activityId and
/// returns a new jsondata_activity_data filled by Clone from it, or null when none matches.
/// </summary>
public class GlobalMsgData {

    public static jsondata_plug_data plug_data;

    public static jsondata_activity_data GetSelectActivity(int selectID)
    {
        jsondata_activity_data _exist_act = plug_data.result.Activity.Find(x => x.activityId == selectID);
        if (_exist_act == null)
        {
            return null;
        }
        jsondata_activity_data _activity_type = new jsondata_activity_data();
        _activity_type.Clone(_exist_act);
        return _activity_type;
    }
}
