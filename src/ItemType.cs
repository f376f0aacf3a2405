using UnityEngine;

/// <summary>
/// Hole must be 0: cells outside the level's cols x rows stay 0 and become holes. The six colours
/// are 1..6 (TilesDestroyer tests that range, FieldController.IsFish tests FishRed..FishGreen).
/// Empty is the same value as Hole, so the outline code sees the loader's holes.
/// </summary>
public enum ItemType
{
	Hole = 0,
	RedTile = 1,
	GreenTile = 2,
	BlueTile = 3,
	YellowTile = 4,
	PurpleTile = 5,
	WhiteTile = 6,
	FishRed = RedTile,
	FishGreen = WhiteTile,
	RunFish = 7,
	RandomFish = 8,
	Boot = 9,
	BackTile1 = 10,
	BackTile2 = 11,
	Stone = 12,
	StoneRed = 13,
	StoneGreen = 14,
	StoneBlue = 15,
	StoneYellow = 16,
	StonePurple = 17,
	StoneWhite = 18,
	Boss = 19,
	Spider = 20,
	Empty = Hole
}
