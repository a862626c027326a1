/*
 * Reads the special activity's entry icon URL and id from the required specialIcon and specialId
 * JSON keys.
 */
using LitJson;

public class SpecialActivityConfigData
{

	public SpecialActivityConfigData(JsonData data)
	{
		EnterIconUrl = (string)data["specialIcon"];
		SpecialActivityId = (int)data["specialId"];
	}

	public  string EnterIconUrl { get; private set; }
	public  int SpecialActivityId { get; private set; }  
}
