// Stand-in for Unity's UnityEngine.MeshRenderer: the renderer of a mesh (tk2d sprites sit on one).
namespace UnityEngine
{
	public class MeshRenderer : Renderer
	{
	}
}
