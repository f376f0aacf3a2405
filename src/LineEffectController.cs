/*
 * Play sets the animator's "active" bool, then restarts every sprite animator from its first
 * frame. ResetAnimation can also be called on its own.
 */
using UnityEngine;

public class LineEffectController : MonoBehaviour 
{
	public tk2dSpriteAnimator[] SpriteAnimators;
	public Animator MainAnimator;

	public void Play()
	{
		MainAnimator.SetBool("active", true);
		ResetAnimation();
	}

	public void ResetAnimation()
	{
		foreach (tk2dSpriteAnimator sprite in SpriteAnimators)
		{
			sprite.StopAndResetFrame();
			sprite.Play();
		}
	}
}
