/// <summary>
/// Holds the logged-in social account (network type, user id, access token) and round-trips it
/// through JSON, storing the type as its integer value; Clear resets it to None with empty strings.
/// </summary>
public class SocialData
{
	private const string KEY_TYPE = "Type";
	private const string KEY_USER_ID = "UserId";
	private const string KEY_ACCESS_TOKEN = "AccessToken";

	public SocialNetworkType Type;
	public string UserId;
	public string AccessToken;

	public void ReadFromJson(JsonObject.JSON json)
	{
		Type = (SocialNetworkType)json.ToInt(KEY_TYPE);
		UserId = json.ToString(KEY_USER_ID);
		AccessToken = json.ToString(KEY_ACCESS_TOKEN);
	}

	public string ToJsonString()
	{
		JsonObject.JSON json = new JsonObject.JSON();
		json.fields.Add(KEY_TYPE, (int)Type);
		json.fields.Add(KEY_USER_ID, UserId);
		json.fields.Add(KEY_ACCESS_TOKEN, AccessToken);

		return json.serialized;
	}

	public void Clear()
	{
		Type = SocialNetworkType.None;
		UserId = string.Empty;
		AccessToken = string.Empty;
	}
}
