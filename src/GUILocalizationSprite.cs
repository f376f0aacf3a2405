/*
 * Marks which sprite name to use for a given language value.
 */
using System;

[Serializable]
public class GUILocalizationSprite
{
	public LangType Type;
	public string SpriteName;
}
