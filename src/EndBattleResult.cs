/*
 * Plain data holders for the end of a level. LevelEndData records one level's outcome, and
 * EndBattleResult groups progress flags with a win record and a loss record. Its ToString formats
 * only the new level, new season, new mode and conch fields.
 */
using System;

public class LevelEndData
{
	public bool IsWin;
	public int LevelNumber;
	public int Season;
	public LevelType Type;
	public int Points;
	public int Moves;
	public int Time;
	public int Stars;
	public int Task1Number;
	public int Task2Number;

	public LevelEndData ()
	{
	}
}

public class EndBattleResult
{
	public bool IsNewLevel;
	public bool IsNewSeason;
	public bool IsFristWin;
	public int NewMode;
	public bool Conch;
	public bool Treasure;
	public bool FriendSecured;
	public LevelEndData levelWinData;
	public LevelEndData levelLoseData;

	public EndBattleResult ()
	{
	}

	public override string ToString ()
	{
		return string.Format ("new level: {0}, new season: {1}, new mode: {2}, conch: {3}", IsNewLevel, IsNewSeason, NewMode, Conch);
	}
}
