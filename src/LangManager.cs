using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Language tables and the current language. Each table is Resources/Lang/&lt;code&gt; (code = the
/// LangType name in lower case, e.g. Lang/en, Lang/ru), one "Key=Text" a line, keyed by the
/// LangElement name; "\n" in a text is a line break, lines starting with '#' are comments.
/// </summary>
public static class LangManager
{
	private const string PATH = "Lang/";

	private static Dictionary<LangType, Dictionary<LangElement, string>> _tables = new Dictionary<LangType, Dictionary<LangElement, string>>();

	public static event Action OnLanguageChanged;

	public static LangType CurrentLanguage { get; private set; }

	static LangManager()
	{
		CurrentLanguage = LangType.EN;
	}

	public static void LoadData()
	{
		_tables.Clear();
		foreach (LangType lang in Enum.GetValues(typeof(LangType)))
		{
			TextAsset asset = Resources.Load(PATH + lang.ToString().ToLowerInvariant(), typeof(TextAsset)) as TextAsset;
			if (asset != null)
			{
				_tables[lang] = Parse(asset.text);
			}
		}
	}

	private static Dictionary<LangElement, string> Parse(string text)
	{
		Dictionary<LangElement, string> table = new Dictionary<LangElement, string>();
		string[] lines = text.Split('\n');
		for (int i = 0; i < lines.Length; i++)
		{
			string line = lines[i].TrimEnd('\r');
			if (line.Length == 0 || line[0] == '#')
			{
				continue;
			}
			int eq = line.IndexOf('=');
			if (eq <= 0)
			{
				continue;
			}
			LangElement element;
			if (Enum.TryParse<LangElement>(line.Substring(0, eq).Trim(), out element))
			{
				table[element] = line.Substring(eq + 1).Replace("\\n", "\n");
			}
			else
			{
				Debug.LogWarning("Unknown language key: " + line.Substring(0, eq));
			}
		}
		return table;
	}

	/// <summary>
	/// A language with no table falls back to English.
	/// </summary>
	public static void ChangeLanguage(LangType lang)
	{
		CurrentLanguage = _tables.ContainsKey(lang) ? lang : LangType.EN;
		if (OnLanguageChanged != null)
		{
			OnLanguageChanged();
		}
	}

	public static LangType GetCurrentLanguage()
	{
		return CurrentLanguage;
	}

	/// <summary>
	/// A key missing from the current table gives the key's name.
	/// </summary>
	public static string GetText(LangElement element)
	{
		Dictionary<LangElement, string> table;
		string text;
		if (_tables.TryGetValue(CurrentLanguage, out table) && table.TryGetValue(element, out text))
		{
			return text;
		}
		return element.ToString();
	}

	/// <summary>
	/// Needs no tables: the options pick their default before LoadData runs.
	/// </summary>
	public static LangType ChooseDefaultLanguage(SystemLanguage systemLanguage)
	{
		switch (systemLanguage)
		{
			case SystemLanguage.Russian:
			case SystemLanguage.Ukrainian:
			case SystemLanguage.Belarusian:
				return LangType.RU;
			default:
				return LangType.EN;
		}
	}
}
