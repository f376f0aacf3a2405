using JsonObject;

namespace ServerDataModel
{
	/// <summary>
	/// The user object of the game server: { "result": bool, "seasons": [ … ], "mail": { … } }.
	/// </summary>
	public class SocialUserData
	{
		public bool result;
		public SeasonData[] seasons;
		public MailData mail;

		public SocialUserData()
		{
			seasons = new SeasonData[0];
			mail = new MailData();
		}

		public void ReadFromJsonObject(JSON json)
		{
			result = json.ToBoolean("result");
			JSON[] items = json.ToArray<JSON>("seasons");
			seasons = new SeasonData[items.Length];
			for (int i = 0; i < items.Length; i++)
			{
				seasons[i] = new SeasonData();
				seasons[i].ReadFromOptimizedJsonObject(items[i]);
			}
			mail = new MailData();
			JSON mailJson = json.ToJSON("mail");
			if (mailJson != null)
			{
				mail.ReadFromJsonObject(mailJson);
			}
		}

		/// <summary>
		/// The seasons as an array of season objects, the first parameter of refreshSeasonUser.
		/// </summary>
		public object SeasonsToJsonArray()
		{
			JSON[] items = new JSON[seasons.Length];
			for (int i = 0; i < seasons.Length; i++)
			{
				items[i] = seasons[i].ToJsonObject();
			}
			return items;
		}
	}
}
