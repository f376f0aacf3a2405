using UnityEngine;

/// <summary>
/// Why a level is played again, for analytics. FromMap is 0, the value of a field never set.
/// </summary>
public enum FieldReplayReason
{
	FromMap = 0,
	MovesEnd,
	TimeEnd,
	LoseGame,
	LevelExit
}
