using UnityEngine;

/// <summary>
/// (int)type indexes FieldTutorialsContoller.Tutorials, so the order is fixed; None (0) is never
/// used as an index. The order follows the tutorial levels.
/// </summary>
public enum FieldTutorialType
{
	None = 0,
	ThreeInLine,
	FourInLine,
	Bomb,
	Amulet,
	Ice,
	Rune,
	Tail,
	Wand,
	Tornado,
	Hand,
	Rope,
	Stone,
	CStone,
	Lava,
	Boss,
	Spider
}
