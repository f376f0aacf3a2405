// Stand-in for 2D Toolkit's tk2dCamera: the zoom factor and the screen's extents in camera units.
using UnityEngine;

public class tk2dCamera : MonoBehaviour
{
	[SerializeField]
	private float zoomFactor = 1f;

	public float ZoomFactor
	{
		get { return zoomFactor; }
		set { zoomFactor = value; }
	}

	// The screen centred on the camera, one unit a pixel at zoom 1.
	public Rect ScreenExtents
	{
		get
		{
			float zoom = zoomFactor > 0f ? zoomFactor : 1f;
			float w = Screen.width / zoom;
			float h = Screen.height / zoom;
			return new Rect(-w / 2f, -h / 2f, w, h);
		}
	}
}
