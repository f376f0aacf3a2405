// Stand-in for 2D Toolkit's tk2dSpriteAnimator: remembers the clip played and whether it plays; no frames advance.
using UnityEngine;

public class tk2dSpriteAnimator : MonoBehaviour
{
	// The clip Play() starts when none was named before; a view may set it.
	public string defaultClipName;

	public string CurrentClipName { get; private set; }
	public bool Playing { get; private set; }
	public int CurrentFrame { get; private set; }

	public void Play()
	{
		Play(CurrentClipName ?? defaultClipName);
	}

	public void Play(string name)
	{
		CurrentClipName = name;
		CurrentFrame = 0;
		Playing = true;
	}

	public void Stop()
	{
		Playing = false;
	}

	public void StopAndResetFrame()
	{
		Playing = false;
		CurrentFrame = 0;
	}
}
