/*
 * Keeps a list of friends' progress and converts it to and from a JSON object. Its
 * "friends_progress" key holds one object per friend with id, season and level.
 */
using System.Collections.Generic;
using UnityEngine;

public class SocialDataContainer 
{
	private const string FRIENDS_PROGRESS = "friends_progress";

	public List<FriendsProgress> FriendProgressList;

	public SocialDataContainer()
	{
		FriendProgressList = new List<FriendsProgress>();
	}

	public JsonObject.JSON ToJsonObject()
	{
		JsonObject.JSON json = new JsonObject.JSON();

		// The array is sized from the list, so an empty list yields an empty "friends_progress"
		// array rather than a missing key.
		JsonObject.JSON[] friends = new JsonObject.JSON[FriendProgressList.Count];

		for (int i = 0; i < friends.Length; i++)
		{
			friends[i] = FriendProgressList[i].ToJsonObject();
		}

		json.fields.Add(FRIENDS_PROGRESS, friends);

		return json;
	}

	public void ReadFromJson(JsonObject.JSON jsonObject)
	{
		JsonObject.JSON[] friends = jsonObject.ToArray<JsonObject.JSON>(FRIENDS_PROGRESS);

		// Reading replaces the list rather than appending to it, so earlier entries never mix with
		// the new ones.
		FriendProgressList = new List<FriendsProgress>();

		for (int i = 0; i < friends.Length; i++)
		{
			FriendsProgress progress = new FriendsProgress();
			progress.ReadFromJson(friends[i]);

			FriendProgressList.Add(progress);
		}
	}
}

public class FriendsProgress
{
	private const string ID_KEY = "id";
	private const string SEASON_KEY = "season";
	private const string LEVEL_KEY = "level";

	public string Id;
	public int season;
	public int level;
    /// <summary>
    /// ToJsonObject does not write this flag and ReadFromJson does not read it, so it is false
    /// after any JSON round trip.
    /// </summary>
    public bool coin;

	public JsonObject.JSON ToJsonObject()
	{
		JsonObject.JSON jsonObject = new JsonObject.JSON();

		jsonObject.fields.Add(ID_KEY, Id);
		jsonObject.fields.Add(SEASON_KEY, season);
		jsonObject.fields.Add(LEVEL_KEY, level);

		return jsonObject;
	}

	public void ReadFromJson(JsonObject.JSON jsonObject)
	{
		Id = jsonObject.ToString(ID_KEY);
		season = jsonObject.ToInt(SEASON_KEY);
		level = jsonObject.ToInt(LEVEL_KEY);
	}
}
