/*
 * Four victory window outcomes, implicitly numbered 0 to 3 by declaration order.
 */
using UnityEngine;

public enum VictoryWindowResult
{
	Next,
	Replay,
	AnoterMode,
	Close
}
