/*
 * Copies AnimatedColor onto MainSprite every frame, so any change to that field shows on the
 * sprite.
 */
using UnityEngine;

public class SpriteAnimationHelper : MonoBehaviour
{
	public tk2dSprite MainSprite;
	public Color AnimatedColor;

	private void Update()
	{
		MainSprite.color = AnimatedColor;
	}
}
