using UnityEngine;

/// <summary>
/// Holds a text and pushes it to its TextMesh on Commit. The effect is drawn by copies of the text
/// behind the main one (one offset copy for a shadow, several for an outline), set up in the view;
/// they take the text on Commit and EffectColor on RefreshEffect.
/// </summary>
public class TextMeshController : MonoBehaviour
{
	public TextMesh Mesh;
	public TextMeshEffect Effect;
	public Color EffectColor = Color.black;
	public TextMesh[] EffectMeshes;

	public string Text { get; set; }

	private void Awake()
	{
		if (Mesh == null)
		{
			Mesh = GetComponent<TextMesh>();
		}
		RefreshEffect();
	}

	public void Commit()
	{
		if (Mesh == null)
		{
			Mesh = GetComponent<TextMesh>();
		}
		Mesh.text = Text;
		if (Effect != TextMeshEffect.None)
		{
			for (int i = 0; i < EffectMeshes.Length; i++)
			{
				EffectMeshes[i].text = Text;
			}
		}
	}

	public void RefreshEffect()
	{
		if (EffectMeshes == null)
		{
			return;
		}
		for (int i = 0; i < EffectMeshes.Length; i++)
		{
			bool used = Effect == TextMeshEffect.Outline || (Effect == TextMeshEffect.Shadow && i == 0);
			EffectMeshes[i].gameObject.SetActive(used);
			EffectMeshes[i].color = EffectColor;
		}
	}
}
