/*
 * Serializable task kinds 0 to 11; colors run 1 to 6, one above TaskColor.
 */
using UnityEngine;

[System.Serializable]
public enum TaskType {
	none = 0,
	red  = 1,
	green = 2,
	blue= 3,
	yellow = 4,
	purple = 5,
	white = 6,
	package = 7,
	back = 8,
	down = 9,
	block = 10,
	gold = 11,
}
