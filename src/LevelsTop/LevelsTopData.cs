using System.Collections.Generic;
using JsonObject;

namespace LevelsTop
{
	/// <summary>
	/// The friends' tops fetched so far, per (season, level): the three slots (null when empty)
	/// and the time they were fetched. Saved as
	/// {"tops":[{"season":0,"level":3,"time":"yyyy.MM.dd HH:mm:ss","friends":[slot|null, …]}]}.
	/// </summary>
	public class LevelsTopData
	{
		public Dictionary<(int season, int level), FriendData[]> Friends = new Dictionary<(int season, int level), FriendData[]>();
		public Dictionary<(int season, int level), string> Times = new Dictionary<(int season, int level), string>();

		public void SetTop(int season, int level, FriendData[] friends, string time)
		{
			Friends[(season, level)] = friends;
			Times[(season, level)] = time;
		}

		public void Clear()
		{
			Friends.Clear();
			Times.Clear();
		}

		public void ReadFromJson(JSON json)
		{
			Clear();
			foreach (JSON top in json.ToArray<JSON>("tops"))
			{
				object[] items = top.ToArray<object>("friends");
				FriendData[] friends = new FriendData[items.Length];
				for (int i = 0; i < friends.Length; i++)
				{
					JSON item = items[i] as JSON;
					if (item != null)
					{
						friends[i] = new FriendData();
						friends[i].ReadFromJson(item);
					}
				}
				SetTop(top.ToInt("season"), top.ToInt("level"), friends, top.ToString("time"));
			}
		}

		public string ToJsonString()
		{
			List<JSON> tops = new List<JSON>();
			foreach (KeyValuePair<(int season, int level), FriendData[]> entry in Friends)
			{
				object[] friends = new object[entry.Value.Length];
				for (int i = 0; i < friends.Length; i++)
				{
					friends[i] = entry.Value[i] == null ? null : entry.Value[i].ToJsonObject();
				}
				JSON top = new JSON();
				top.fields.Add("season", entry.Key.season);
				top.fields.Add("level", entry.Key.level);
				top.fields.Add("time", Times[entry.Key]);
				top.fields.Add("friends", friends);
				tops.Add(top);
			}
			JSON json = new JSON();
			json.fields.Add("tops", tops.ToArray());
			return json.serialized;
		}
	}
}
