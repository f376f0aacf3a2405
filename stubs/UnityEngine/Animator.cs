// Stand-in for Unity's UnityEngine.Animator: bool parameters kept by name; no animation runs.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		private Dictionary<string, bool> bools = new Dictionary<string, bool>();

		public bool GetBool(string name)
		{
			bool v;
			return bools.TryGetValue(name, out v) && v;
		}

		public void SetBool(string name, bool value)
		{
			bools[name] = value;
		}
	}
}
