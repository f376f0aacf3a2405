// Stand-in for 2D Toolkit's tk2dUIAudioManager: plays UI sounds through an AudioSource on its object.
using UnityEngine;

public class tk2dUIAudioManager : MonoBehaviour
{
	private static tk2dUIAudioManager instance;

	// The one in the scene, else one made on first use.
	public static tk2dUIAudioManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType(typeof(tk2dUIAudioManager)) as tk2dUIAudioManager;
				if (instance == null)
				{
					instance = new GameObject("tk2dUIAudioManager").AddComponent<tk2dUIAudioManager>();
				}
			}
			return instance;
		}
	}

	private AudioSource source;

	public void Play(AudioClip clip)
	{
		if (clip == null)
		{
			return;
		}
		if (source == null)
		{
			source = GetComponent<AudioSource>();
			if (source == null)
			{
				source = gameObject.AddComponent<AudioSource>();
			}
		}
		source.PlayOneShot(clip);
	}
}
