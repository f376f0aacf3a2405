// Stand-in for Unity 4's legacy UnityEngine.ParticleSystem: the start* values and Emit; nothing is simulated.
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
		public bool loop = true;

		public void Emit(int count)
		{
		}

		public void Emit(Particle particle)
		{
		}
	}
}
