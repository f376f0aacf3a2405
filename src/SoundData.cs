using UnityEngine;

/// <summary>
/// A level sound as set in the inspector: which SoundType plays which clip.
/// </summary>
[System.Serializable]
public class SoundData
{
	public SoundType Type;
	public AudioClip Clip;
}
