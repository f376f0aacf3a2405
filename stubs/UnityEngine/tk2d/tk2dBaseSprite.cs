// Stand-in for 2D Toolkit's tk2dBaseSprite: colour, scale and the current sprite name (nothing is drawn).
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
	[SerializeField]
	protected Color _color = Color.white;
	[SerializeField]
	protected Vector3 _scale = new Vector3(1f, 1f, 1f);

	// The sprite shown, by its name in the collection; a view may set it.
	public string spriteName;

	public string CurrentSpriteName
	{
		get { return spriteName; }
	}

	public Color color
	{
		get { return _color; }
		set { _color = value; }
	}

	public Vector3 scale
	{
		get { return _scale; }
		set { _scale = value; }
	}

	// There is no sprite collection here, so every name is accepted.
	public bool SetSprite(string spriteName)
	{
		this.spriteName = spriteName;
		return true;
	}
}
