/*
 * Six light patterns numbered 0 to 5; zero, the default, is Horizontal.
 */
using UnityEngine;

public enum LightType
{
	Horizontal = 0,
	Vertical = 1,
	Cross = 2,
	SixHorizontal = 3,
	SixVertical = 4,
	Eight = 5
}
