using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The player's record saved by PlayerPrefsSaver (encoded, never as plain text) into the engine's PlayerPrefs file
/// and read back after the engine re-reads that file.
/// </summary>
public class SavedDataTests : IDisposable
{
	private readonly string _prefsPath;

	public SavedDataTests()
	{
		_prefsPath = Path.Combine(Path.GetTempPath(), "game-tests-prefs-" + Guid.NewGuid().ToString("N") + ".json");
		Engine.PlayerPrefsPath = _prefsPath;
		Engine.Reset();
	}

	public void Dispose()
	{
		File.Delete(_prefsPath);
	}

	[Fact]
	public void UserDataIsSavedEncodedAndReadBack()
	{
		UserData data = new UserData();
		data.Lives = 2;
		data.Coins = 1234;
		data.TotalPurchased = 4.99f;
		data.Seasons[0].Levels[3].Score = 2500;
		data.Seasons[0].Levels[3].Stars = 2;
		data.Seasons[0].Levels[3].Win = true;
		data.Seasons[1].IsOpened = true;
		PlayerPrefsSaver.WriteUserData(data);

		Assert.True(File.Exists(_prefsPath));
		Assert.DoesNotContain("coins", File.ReadAllText(_prefsPath));

		Engine.Reset();
		UserDataHolder.LoadUserData();
		Assert.Equal(2, UserDataHolder.GetLives());
		Assert.Equal(1234, UserDataHolder.GetCoins());
		Assert.True(UserDataHolder.IsLevelPassed(0, 3));
		Assert.Equal(2500, UserDataHolder.GetScoreForLevel(0, 3));
		Assert.Equal(2, UserDataHolder.GetStarsForLevel(0, 3));
		Assert.True(UserDataHolder.IsSeasonOpened(1));
		Assert.False(UserDataHolder.IsSeasonOpened(2));
		Assert.True(UserDataHolder.isPurchasedSmth());
	}

	[Fact]
	public void HolderProgressCoinsAndBonusesSurviveARestart()
	{
		UserDataHolder.LoadUserData();
		Assert.Equal(250, UserDataHolder.GetCoins());
		Assert.Equal(5, UserDataHolder.GetLives());
		Assert.False(UserDataHolder.IsLevelPassed(0, 0));

		UserDataHolder.EndBattle(new LevelEndData { IsWin = true, Type = LevelType.Normal, Season = 0, LevelNumber = 0, Points = 2000, Stars = 2, Moves = 4 });
		UserDataHolder.AddPurchase(PurchaseType.CoinsPackage2);
		UserDataHolder.UseBonus(BonusTypes.Tail);

		Engine.Reset();
		UserDataHolder.LoadUserData();
		Assert.True(UserDataHolder.IsLevelPassed(0, 0));
		Assert.Equal(2, UserDataHolder.GetStarsForLevel(0, 0));
		Assert.Equal(2000, UserDataHolder.GetScoreForLevel(0, 0));
		Assert.Equal(1, UserDataHolder.GetOpenedLevel().OpenedLevel);
		Assert.True(UserDataHolder.IsNormalModeCompleted());
		Assert.Equal(950, UserDataHolder.GetCoins());
		Assert.Equal(0, UserDataHolder.GetBonus(BonusTypes.Tail));
		Assert.Equal(1, UserDataHolder.GetBonus(BonusTypes.Tornado));
	}
}
