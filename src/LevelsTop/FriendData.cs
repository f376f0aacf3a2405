using JsonObject;

namespace LevelsTop
{
	/// <summary>
	/// One slot of a level's friends' top: who, with what score, and their picture.
	/// </summary>
	public class FriendData
	{
		public string userId;
		public string name;
		public int scores;
		public string pictureUrl;

		public FriendData()
		{
			userId = string.Empty;
			name = string.Empty;
			pictureUrl = string.Empty;
		}

		public void ReadFromJson(JSON json)
		{
			userId = json.ToString("userId");
			name = json.ToString("name");
			scores = json.ToInt("scores");
			pictureUrl = json.ToString("pictureUrl");
		}

		public JSON ToJsonObject()
		{
			JSON json = new JSON();
			json.fields.Add("userId", userId);
			json.fields.Add("name", name);
			json.fields.Add("scores", scores);
			json.fields.Add("pictureUrl", pictureUrl);
			return json;
		}
	}
}
