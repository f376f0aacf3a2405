/// <summary>
/// Holds the next level and season, plus flags for whether that season is locked and whether it is
/// the last one.
/// </summary>
public class NextLevelData
{
	public int NextLevel;
	public int NextSeason;
	public bool IsNextSeasonLocked;
	public bool IsLastSeason;

	public NextLevelData ()
	{

	}
}
