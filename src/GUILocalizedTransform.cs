using System;
using UnityEngine;

/// <summary>
/// Moves and scales its object per language (texts differ in length), like GUILocalizationSprite
/// does for sprites. Applied in Awake and when the menu asks after a language change; a language
/// with no entry keeps the current placement.
/// </summary>
public class GUILocalizedTransform : MonoBehaviour
{
	[Serializable]
	public class LangPlacement
	{
		public LangType Type;
		public Vector3 LocalPosition;
		public Vector3 LocalScale = Vector3.one;
	}

	public LangPlacement[] Placements;

	private void Awake()
	{
		UpdateTransform();
	}

	public void UpdateTransform()
	{
		for (int i = 0; i < Placements.Length; i++)
		{
			if (Placements[i].Type == LangManager.CurrentLanguage)
			{
				transform.localPosition = Placements[i].LocalPosition;
				transform.localScale = Placements[i].LocalScale;
				return;
			}
		}
	}
}
