/*
 * Turns ViralController's saved state into one JSON string and back: ToJsonString writes each
 * field under a snake_case key, and ReadFromJson reads the same keys, so a key renamed in one must
 * be renamed in the other. Mail items use MailPrize's own JSON form and keep their list order.
 */
using System.Collections.Generic;
using JsonObject;
using ServerDataModel;

namespace ViralDataModel
{
	/// <summary>
	/// ViralController's saved state: the viral action counter, the friends coins can be taken
	/// from today, what was asked of and sent to friends, and the mail not yet answered.
	/// </summary>
	public class ViralData
	{
		/// <summary>
		/// Raised only by ViralController.IncreaseViralActionId and stored as is.
		/// </summary>
		public int ViralActionId;
		public List<string> FriendsWithCoin = new List<string>();
		public int FriendsWithoutCoinCount;
		public int CoinsRequestsCount;
		/// <summary>
		/// Written by ViralController as DateTime.Now in UserData.TIME_PATTERN; kept as text and
		/// never parsed here.
		/// </summary>
		public string LastCoinsRequestTime = string.Empty;
		public int AskLivesCount;
		public string LastAskLivesTime = string.Empty;
		public int SendLivesCount;
		public bool ThreeFriendsInGame;
		/// <summary>
		/// Unanswered mail; ViralController removes expired items and answered ids from it.
		/// </summary>
		public List<MailPrize> Messages = new List<MailPrize>();

		public void ReadFromJson(string json)
		{
			JSON root = new JSON(json);
			ViralActionId = root.ToInt("viral_action_id");
			// Wrapped in a List so that Remove and Clear in ViralController can shrink it later.
			FriendsWithCoin = new List<string>(root.ToArray<string>("friends_with_coin"));
			FriendsWithoutCoinCount = root.ToInt("friends_without_coin");
			CoinsRequestsCount = root.ToInt("coins_requests");
			LastCoinsRequestTime = root.ToString("last_coins_request_time");
			AskLivesCount = root.ToInt("ask_lives");
			LastAskLivesTime = root.ToString("last_ask_lives_time");
			SendLivesCount = root.ToInt("send_lives");
			ThreeFriendsInGame = root.ToBoolean("three_friends_in_game");
			// A fresh list, so a second read replaces the mail instead of adding to it.
			Messages = new List<MailPrize>();
			foreach (JSON item in root.ToArray<JSON>("messages"))
			{
				MailPrize message = new MailPrize();
				message.ReadFromJsonObject(item);
				Messages.Add(message);
			}
		}

		public string ToJsonString()
		{
			JSON[] messages = new JSON[Messages.Count];
			for (int i = 0; i < messages.Length; i++)
			{
				messages[i] = Messages[i].ToJsonObject();
			}
			JSON root = new JSON();
			root.fields.Add("viral_action_id", ViralActionId);
			root.fields.Add("friends_with_coin", FriendsWithCoin.ToArray());
			root.fields.Add("friends_without_coin", FriendsWithoutCoinCount);
			root.fields.Add("coins_requests", CoinsRequestsCount);
			root.fields.Add("last_coins_request_time", LastCoinsRequestTime);
			root.fields.Add("ask_lives", AskLivesCount);
			root.fields.Add("last_ask_lives_time", LastAskLivesTime);
			root.fields.Add("send_lives", SendLivesCount);
			root.fields.Add("three_friends_in_game", ThreeFriendsInGame);
			root.fields.Add("messages", messages);
			return root.serialized;
		}
	}
}
