/*
 * Four level kinds with explicit values 0 to 3; Normal is the default.
 */
using UnityEngine;

public enum LevelType
{
	Normal = 0,
	Jar = 1,
	Time = 2,
	Bonus = 3
}
