// Stand-in for Unity 4's legacy UnityEngine.ParticleSystem: the start* values and Emit; particles are counted, not simulated.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public struct Particle
		{
			public Vector3 position;
			public Vector3 velocity;
			public float size;
			public float rotation;
			public float lifetime;
			public float startLifetime;
			public Color32 color;
		}

		public Color startColor = Color.white;
		public float startSize = 1f;
		public float startLifetime = 5f;
		public float startSpeed = 5f;
		public float startRotation;
		public bool enableEmission = true;
		public bool loop = true;

		private bool playing;

		// How many particles were emitted, and the last one given to Emit(Particle).
		public int EmittedCount { get; private set; }
		public Particle LastParticle { get; private set; }

		public bool isPlaying
		{
			get { return playing; }
		}

		public void Emit(int count)
		{
			EmittedCount += count;
		}

		public void Emit(Particle particle)
		{
			EmittedCount++;
			LastParticle = particle;
		}

		public void Play()
		{
			playing = true;
		}

		public void Stop()
		{
			playing = false;
		}

		public void Clear()
		{
		}
	}
}
