// Stand-in for Unity's UnityEngine.MonoBehaviour: the base of scripts; messages by name, coroutines.
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;
		internal bool onEnableDone;

		public MonoBehaviour()
		{
		}

		// Runs the routine at once up to its first yield, then once a frame per what it yields.
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Scheduler.Start(this, routine);
		}

		public void StopAllCoroutines()
		{
			Scheduler.StopAll(this);
		}
	}
}
