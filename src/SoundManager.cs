using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The level's sound channel: clips by SoundType played on one AudioSource, only while the
/// player's sound option is on. FieldController sets it up in Start and clears it when the level
/// goes away; sounds asked for outside a level are skipped.
/// </summary>
public static class SoundManager
{
	// Combo tone 0..8 (FieldController caps it at 8).
	private static readonly SoundType[] COMBO_SOUNDS = new SoundType[]
	{
		SoundType.Line, SoundType.Line1, SoundType.Line2, SoundType.Line3, SoundType.Line4,
		SoundType.Line5, SoundType.Line6, SoundType.Line7, SoundType.Line8
	};

	private static AudioSource _source;
	private static Dictionary<SoundType, AudioClip> _clips = new Dictionary<SoundType, AudioClip>();

	public static void Init(AudioSource source)
	{
		_source = source;
		_clips.Clear();
	}

	public static void LoadSound(SoundData data)
	{
		_clips[data.Type] = data.Clip;
	}

	public static void PlaySound(SoundType type)
	{
		AudioClip clip;
		if (_source == null || !UserDataHolder.Options.Sound || !_clips.TryGetValue(type, out clip))
		{
			return;
		}
		_source.PlayOneShot(clip);
	}

	public static void PlayComboSound(int tone)
	{
		PlaySound(COMBO_SOUNDS[tone]);
	}

	public static void Clear()
	{
		_source = null;
		_clips.Clear();
	}
}
