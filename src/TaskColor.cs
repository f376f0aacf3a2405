/*
 * Colors numbered 0 to 5, then none at 7, leaving 6 unnamed.
 */
using UnityEngine;

public enum TaskColor
{
	red = 0,
	green = 1,
	blue = 2,
	yellow = 3,
	purple = 4,
	white = 5,
	none = 7,
}
