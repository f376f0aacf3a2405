/*
 * Two parallax control choices, with MousePosition as 0 and the default.
 */
using UnityEngine;

public enum ParallaxControl
{
	MousePosition = 0,
	ObjectPosition = 1,
}
