/*
 * Holds the player's language, sound and music settings. By default sound and music are on and the
 * language is picked from the system language, and ReadFromJson and ToJsonString map the settings
 * to the keys Language, Sound and Music.
 */
using UnityEngine;
using System;
using JsonObject;

public class UserOptions
{
	private const String LANGUAGE_KEY = "Language";
	private const String SOUND_KEY = "Sound";
	private const String MUSIC_KEY = "Music";

	public LangType Language;
	public Boolean Sound;
	public Boolean Music;

	public UserOptions()
	{
		Sound = true;
		Music = true;
		Language = LangManager.ChooseDefaultLanguage(Application.systemLanguage);
	}

	public void ReadFromJson(JSON jsonObject)
	{
		// Language is stored as the enum's integer value, so reordering LangType changes the
		// meaning of saved options.
		Language = (LangType)jsonObject.ToInt(LANGUAGE_KEY);
		Sound = jsonObject.ToBoolean(SOUND_KEY);
		Music = jsonObject.ToBoolean(MUSIC_KEY);
	}

	public String ToJsonString()
	{
		JSON jsonObject = new JSON();
		jsonObject.fields.Add(LANGUAGE_KEY, (int)Language);
		jsonObject.fields.Add(SOUND_KEY, Sound);
		jsonObject.fields.Add(MUSIC_KEY, Music);
		return jsonObject.serialized;
	}
}
