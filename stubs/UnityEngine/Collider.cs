// Stand-in for Unity's UnityEngine.Collider: only its enabled flag (a disabled one takes no clicks).
namespace UnityEngine
{
	public class Collider : Component
	{
		[SerializeField]
		private bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}
	}
}
