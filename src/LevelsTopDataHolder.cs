/// <summary>
/// Keeps the friends' tops of the levels in memory, loaded at start-up and saved on demand
/// through PlayerPrefsSaver; reset when the player logs out or the social user changes.
/// </summary>
public static class LevelsTopDataHolder
{
	private static LevelsTop.LevelsTopData _data = new LevelsTop.LevelsTopData();

	public static void LoadLevelsTopData()
	{
		_data = PlayerPrefsSaver.ReadLevelsTopData();
	}

	public static void SetLevelTop(int season, int level, LevelsTop.FriendData[] data, string time)
	{
		_data.SetTop(season, level, data, time);
	}

	public static void WriteLevelsTopData()
	{
		PlayerPrefsSaver.WriteLevelsTopData(_data);
	}

	/// <summary>
	/// The saved copy goes too, so another user's tops do not come back after a restart.
	/// </summary>
	public static void ResetLevelsTop()
	{
		_data.Clear();
		WriteLevelsTopData();
	}
}
