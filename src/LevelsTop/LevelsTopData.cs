/*
 * Tops live in a list found by linear search on (Season, Level), so SetTop replaces an existing
 * entry in place instead of adding a duplicate. ReadFromJson clears first and feeds each saved
 * entry back through SetTop, so a file naming the same pair twice keeps the last. ToJsonString
 * writes the same shape back, turning null slots into JSON nulls.
 */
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
		public class LevelTop
		{
			public int Season;
			public int Level;
			public FriendData[] Friends;
			public string Time;
		}

		public List<LevelTop> Tops = new List<LevelTop>();

		public void SetTop(int season, int level, FriendData[] friends, string time)
		{
			LevelTop levelTop = Tops.Find(top => top.Season == season && top.Level == level);
			if (levelTop == null)
			{
				levelTop = new LevelTop();
				levelTop.Season = season;
				levelTop.Level = level;
				Tops.Add(levelTop);
			}
			// The array itself is stored, so later changes the caller makes to it show here.
			levelTop.Friends = friends;
			levelTop.Time = time;
		}

		public void Clear()
		{
			Tops.Clear();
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
					// A slot that is not an object, such as a saved null, stays null, so the slot
					// count and positions are kept.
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
			foreach (LevelTop levelTop in Tops)
			{
				object[] friends = new object[levelTop.Friends.Length];
				for (int i = 0; i < friends.Length; i++)
				{
					friends[i] = levelTop.Friends[i] == null ? null : levelTop.Friends[i].ToJsonObject();
				}
				JSON top = new JSON();
				top.fields.Add("season", levelTop.Season);
				top.fields.Add("level", levelTop.Level);
				top.fields.Add("time", levelTop.Time);
				top.fields.Add("friends", friends);
				tops.Add(top);
			}
			JSON json = new JSON();
			json.fields.Add("tops", tops.ToArray());
			return json.serialized;
		}
	}
}
