/// <summary>
/// Award table row; award_type picks how the prize panel opens.
/// </summary>
public class Data_Award
{
	public string award_id;
	public string award_res;
	public string award_type;
	public string award_desc_url;
	public string award_desc;
}
