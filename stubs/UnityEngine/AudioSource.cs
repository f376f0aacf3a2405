// Stand-in for Unity's UnityEngine.AudioSource: tracks what plays and for how long; no sound is made.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public bool playOnAwake = true;

		private Sound played;
		private readonly List<Sound> oneShots = new List<Sound>();

		// A source that does not loop stops once its clip has played.
		public bool isPlaying
		{
			get { return played != null && (loop || played.Sounding()); }
		}

		public void Play()
		{
			played = new Sound(clip);
		}

		public void Stop()
		{
			played = null;
		}

		public void PlayOneShot(AudioClip clip)
		{
			oneShots.RemoveAll(sound => !sound.Sounding());
			oneShots.Add(new Sound(clip));
		}

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			PlayOneShot(clip);
		}

		// The clips sounding now: the played one while the source plays, and its one-shots.
		internal List<AudioClip> Sounding()
		{
			List<AudioClip> clips = new List<AudioClip>();
			if (isPlaying)
			{
				clips.Add(played.clip);
			}
			foreach (Sound sound in oneShots)
			{
				if (sound.Sounding())
				{
					clips.Add(sound.clip);
				}
			}
			return clips;
		}

		// A clip sounds for its length; one with no length for the frame it started in.
		private class Sound
		{
			public readonly AudioClip clip;
			private readonly int frame = Time.frames;
			private readonly float time = Time.gameTime;

			public Sound(AudioClip clip)
			{
				this.clip = clip;
			}

			public bool Sounding()
			{
				return clip != null && clip.length > 0f ? Time.gameTime < time + clip.length : Time.frames == frame;
			}
		}
	}
}
