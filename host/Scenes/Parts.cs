using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Pieces the scene builders share. A builder makes its roots inactive, adds and wires everything
/// under them, then activates the roots, so Awake and OnEnable see wired fields (engine.md §9 item 3).
/// </summary>
public static class Parts
{
	public static GameObject Root(string name)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		return go;
	}

	public static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}

	public static T Add<T>(GameObject parent, string name) where T : Component
	{
		return Child(parent, name).AddComponent<T>();
	}

	public static GameObject Hidden(GameObject go)
	{
		go.SetActive(false);
		return go;
	}

	public static tk2dSprite Sprite(GameObject parent, string name, string spriteName)
	{
		GameObject go = Child(parent, name);
		go.AddComponent<MeshRenderer>();
		tk2dSprite sprite = go.AddComponent<tk2dSprite>();
		sprite.spriteName = spriteName;
		return sprite;
	}

	public static tk2dUIItem Button(GameObject parent, string name, string spriteName)
	{
		return Sprite(parent, name, spriteName).gameObject.AddComponent<tk2dUIItem>();
	}

	/// <summary>
	/// The settings drop-down: its gear button, music and sound switches (struck out when off) and close button.
	/// </summary>
	public static SettingsPanelController SettingsPanel(GameObject parent)
	{
		GameObject go = Child(parent, "SettingsPanel");
		SettingsPanelController panel = go.AddComponent<SettingsPanelController>();
		panel.SettingsAnimator = go.AddComponent<Animator>();
		panel.SettingsButton = Button(go, "SettingsPanelButton", "buttonGear");
		panel.MusicButton = Button(go, "MusicButton", "buttonMusic");
		panel.MusicLine = Sprite(panel.MusicButton.gameObject, "MusicLine", "line").gameObject;
		panel.SoundButton = Button(go, "SoundButton", "buttonSound");
		panel.SoundLine = Sprite(panel.SoundButton.gameObject, "SoundLine", "line").gameObject;
		panel.ExitButton = Button(go, "SettingsPanelCloseButton", "buttonClose");
		return panel;
	}

	/// <summary>
	/// A text the code writes: TextMesh and its TextMeshController on a child.
	/// </summary>
	public static TextMeshController Text(GameObject parent, string name)
	{
		GameObject go = Child(parent, name);
		TextMeshController text = go.AddComponent<TextMeshController>();
		text.Mesh = go.AddComponent<TextMesh>();
		return text;
	}

	/// <summary>
	/// A text in the current language: TextMesh, TextMeshController and GUILocalizedText on a child "Label".
	/// </summary>
	public static GUILocalizedText Label(GameObject parent, LangElement element)
	{
		GUILocalizedText localized = Text(parent, "Label").gameObject.AddComponent<GUILocalizedText>();
		localized.Element = element;
		return localized;
	}

	/// <summary>
	/// An inspector value the class keeps private ([SerializeField]).
	/// </summary>
	public static void SetPrivate(object target, string field, object value)
	{
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
	}

	/// <summary>
	/// A ServerConnector pointed at the stand-in server on 127.0.0.1 (port from GAME_SERVER_PORT,
	/// default 8085), with its own RequestObject prefab. The paths keep the code's, one per network.
	/// </summary>
	public static ServerConnector Connector(GameObject parent)
	{
		string server = "http://127.0.0.1:" + (Environment.GetEnvironmentVariable("GAME_SERVER_PORT") ?? "8085") + "/";
		ServerConnector connector = Add<ServerConnector>(parent, "ServerConnector");
		connector.UseTestServer = true;
		connector.FBTestURL = server + "dragonFBTest/Amfphp/";
		connector.VKTestURL = server + "dragonVKTest/Amfphp/";
		connector.OKTestURL = server + "dragonOKTest/Amfphp/";
		connector.FBServerURL = server + "dragonFB/Amfphp/";

		GameObject prefab = new GameObject("RequestObject");
		Engine.MakePrefab(prefab);
		RequestObject request = prefab.AddComponent<RequestObject>();
		request.timeOut = 30f;
		request.disposeRequest = false;
		connector.RequestObject = request;
		return connector;
	}
}
