using JsonObject;

namespace ServerDataModel
{
	/// <summary>
	/// The getUserVars reply: the session key the server issues and the user object.
	/// </summary>
	public class SocialPlayerData
	{
		public string user_key;
		public SocialUserData user;

		public SocialPlayerData()
		{
			user_key = string.Empty;
			user = new SocialUserData();
		}

		public void ReadFromJson(string json)
		{
			JSON root = new JSON(json);
			user_key = root.ToString("user_key");
			user = new SocialUserData();
			JSON userJson = root.ToJSON("user");
			if (userJson != null)
			{
				user.ReadFromJsonObject(userJson);
			}
		}
	}
}
