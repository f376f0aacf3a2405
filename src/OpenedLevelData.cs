/// <summary>
/// Stores the opened season and level plus a Conches array sized MAX_SEASON_COUNT in the
/// constructor; ToString prints the season and the level.
/// </summary>
public class OpenedLevelData
{
	public int[] Conches;
	public int OpenedSeason;
	public int OpenedLevel;

	public OpenedLevelData ()
	{
		Conches = new int[Constants.MAX_SEASON_COUNT];
	}

	public override string ToString ()
	{
		return string.Format ("season: {0}, level: {1}", OpenedSeason, OpenedLevel);
	}
}
