// Stand-in for 2D Toolkit's tk2dSpriteAnimator: remembers the clip played and whether it plays; no frames advance.
using UnityEngine;

public class tk2dSpriteAnimator : MonoBehaviour
{
	public string CurrentClipName { get; private set; }
	public bool Playing { get; private set; }

	public void Play()
	{
		Play(CurrentClipName);
	}

	public void Play(string name)
	{
		CurrentClipName = name;
		Playing = true;
	}

	public void StopAndResetFrame()
	{
		Playing = false;
	}
}
