// Stand-in for Unity's UnityEngine.AudioClip: a named sound asset with no samples.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length;
	}
}
