using UnityEngine;

/// <summary>
/// Writes the text of Element in the current language into the TextMeshController or TextMesh on
/// its object: once in Awake, then only when asked (the menu refreshes these by hand after a
/// language change). Windows may read Element as a format string and write the text themselves.
/// </summary>
public class GUILocalizedText : MonoBehaviour
{
	public LangElement Element;

	private void Awake()
	{
		UpdateText(null);
	}

	public void UpdateText(params object[] args)
	{
		string text = LangManager.GetText(Element);
		if (args != null && args.Length > 0)
		{
			text = string.Format(text, args);
		}

		TextMeshController controller = GetComponent<TextMeshController>();
		if (controller != null)
		{
			controller.Text = text;
			controller.Commit();
			return;
		}
		TextMesh mesh = GetComponent<TextMesh>();
		if (mesh != null)
		{
			mesh.text = text;
		}
	}
}
