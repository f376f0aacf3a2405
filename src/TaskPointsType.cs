/*
 * Serializable point kinds numbered 0 to 3, with Base as the default.
 */
using UnityEngine;

[System.Serializable]
public enum TaskPointsType {
	Base = 0,
	SuperType = 1,
	Ice = 2,
	Stone = 3,
}
