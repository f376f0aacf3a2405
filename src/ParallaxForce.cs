/*
 * Two parallax force directions, with Push as 0 and so the default.
 */
using UnityEngine;

public enum ParallaxForce
{
	Push = 0,
	Pull = 1,
}
