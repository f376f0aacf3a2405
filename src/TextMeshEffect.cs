/*
 * Three text effects numbered 0 to 2, with None as 0 and the default.
 */
using UnityEngine;

public enum TextMeshEffect
{
	None = 0,
	Shadow = 1,
	Outline = 2
}
