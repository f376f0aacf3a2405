using System;
using System.IO;
using JsonObject;
using LevelsTop;
using ServerDataModel;
using UnityEngine;
using Xunit;

/// <summary>
/// The game server's data (formats.md §4) and the saved levels top (§10) read and written by the data types.
/// </summary>
public class DataFormatTests
{
	[Fact]
	public void GetUserVarsReplyIsRead()
	{
		SocialPlayerData data = new SocialPlayerData();
		data.ReadFromJson("{\"user_key\":\"k1\",\"user\":{\"result\":true,"
			+ "\"seasons\":[{\"season_id\":1,\"checkpoints\":["
			+ "{\"checkpoint_id\":1,\"checkpoint_number\":1,\"play_count\":3,\"point\":1500,\"win\":true},"
			+ "{\"checkpoint_id\":2,\"checkpoint_number\":2,\"play_count\":1,\"point\":0,\"win\":false}]}],"
			+ "\"mail\":{\"mail\":[{\"id\":7,\"type\":\"life\",\"from\":\"102\",\"count\":1,\"time\":\"2024.05.01 10:20:30\"}]}}}");

		Assert.Equal("k1", data.user_key);
		Assert.True(data.user.result);
		SeasonData season = Assert.Single(data.user.seasons);
		Assert.Equal(1, season.season_id);
		Assert.Equal(2, season.checkpoints.Length);
		Assert.Equal((1, 1, 3, 1500, true), Fields(season.checkpoints[0]));
		Assert.Equal((2, 2, 1, 0, false), Fields(season.checkpoints[1]));
		MailPrize mail = Assert.Single(data.user.mail.mail);
		Assert.Equal((7, "life", "102", 1, "2024.05.01 10:20:30"), (mail.id, mail.type, mail.from, mail.count, mail.time));

		SocialPlayerData empty = new SocialPlayerData();
		empty.ReadFromJson("{}");
		Assert.Equal("", empty.user_key);
		Assert.False(empty.user.result);
		Assert.Empty(empty.user.seasons);
		Assert.Empty(empty.user.mail.mail);
	}

	[Fact]
	public void SeasonIsWrittenInRefreshSeasonUserShapeAndReadBack()
	{
		SeasonData season = new SeasonData();
		season.season_id = 2;
		season.checkpoints = new CheckpointData[] { new CheckpointData(), new CheckpointData() };
		season.checkpoints[0].checkpoint_id = 13;
		season.checkpoints[0].checkpoint_number = 1;
		season.checkpoints[0].play_count = 3;
		season.checkpoints[0].point = 1500;
		season.checkpoints[0].win = true;
		season.checkpoints[1].checkpoint_id = 14;
		season.checkpoints[1].checkpoint_number = 2;
		season.checkpoints[1].play_count = 2;
		SocialUserData user = new SocialUserData();
		user.seasons = new SeasonData[] { season };

		JSON holder = new JSON();
		holder.fields.Add("p", user.SeasonsToJsonArray());
		string json = holder.serialized;
		Assert.Equal("{\"p\":[{\"season_id\":2,\"checkpoints\":["
			+ "{\"checkpoint_id\":13,\"checkpoint_number\":1,\"play_count\":3,\"point\":1500,\"win\":true},"
			+ "{\"checkpoint_id\":14,\"checkpoint_number\":2,\"play_count\":2,\"point\":0,\"win\":false}]}]}", json);

		SeasonData back = new SeasonData();
		back.ReadFromOptimizedJsonObject(new JSON(json).ToArray<JSON>("p")[0]);
		Assert.Equal(2, back.season_id);
		Assert.Equal(2, back.checkpoints.Length);
		Assert.Equal((13, 1, 3, 1500, true), Fields(back.checkpoints[0]));
		Assert.Equal((14, 2, 2, 0, false), Fields(back.checkpoints[1]));
	}

	[Fact]
	public void BaseRequestPutsUidAndKeyAfterTheMethodParameters()
	{
		BaseRequest request = new BaseRequest();
		request.serviceName = "UserService";
		request.methodName = "getUserVars";
		request.userId = "101";
		request.requestKey = "YOUR_REQUEST_KEY/k1";
		// What ServerConnector.RequestUserVars builds by hand for the same call.
		Assert.Equal("{\"serviceName\":\"UserService\",\"methodName\":\"getUserVars\",\"parameters\":[\"101\",\"YOUR_REQUEST_KEY/k1\"]}",
			request.ToJsonString());

		request.methodName = "getLifeAddFriend";
		request.parameters = new object[] { new string[] { "102", "103" } };
		Assert.Equal("{\"serviceName\":\"UserService\",\"methodName\":\"getLifeAddFriend\",\"parameters\":[[\"102\",\"103\"],\"101\",\"YOUR_REQUEST_KEY/k1\"]}",
			request.ToJsonString());
	}

	[Fact]
	public void LevelsTopIsSavedAndReadBackFromThePrefsFile()
	{
		string oldPath = Engine.PlayerPrefsPath;
		string path = Path.Combine(Path.GetTempPath(), "h12-prefs-" + Guid.NewGuid().ToString("N") + ".json");
		Engine.PlayerPrefsPath = path;
		Engine.Reset();
		try
		{
			FriendData first = new FriendData();
			first.userId = "102";
			first.name = "Ann";
			first.scores = 900;
			first.pictureUrl = "http://127.0.0.1/102.png";
			FriendData third = new FriendData();
			third.userId = "103";
			third.scores = 400;
			LevelsTopDataHolder.ResetLevelsTop();
			LevelsTopDataHolder.SetLevelTop(1, 4, new FriendData[] { first, null, third }, "2024.05.01 10:20:30");
			LevelsTopDataHolder.WriteLevelsTopData();

			Engine.Reset();
			LevelsTopData data = PlayerPrefsSaver.ReadLevelsTopData();
			LevelsTopData.LevelTop levelTop = Assert.Single(data.Tops);
			Assert.Equal((1, 4, "2024.05.01 10:20:30"), (levelTop.Season, levelTop.Level, levelTop.Time));
			FriendData[] top = levelTop.Friends;
			Assert.Equal(3, top.Length);
			Assert.Equal(("102", "Ann", 900, "http://127.0.0.1/102.png"), (top[0].userId, top[0].name, top[0].scores, top[0].pictureUrl));
			Assert.Null(top[1]);
			Assert.Equal(("103", 400), (top[2].userId, top[2].scores));
		}
		finally
		{
			Engine.PlayerPrefsPath = oldPath;
			Engine.Reset();
			File.Delete(path);
		}
	}

	private static (int, int, int, int, bool) Fields(CheckpointData c)
	{
		return (c.checkpoint_id, c.checkpoint_number, c.play_count, c.point, c.win);
	}
}
