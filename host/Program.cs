using System;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does Unity's part: registers a builder for each scene the code loads, loads "preloader", then
/// reads typed commands from stdin, one a line (README). A command that acts (click, tap, drag, key,
/// type, pause, resume) is followed by one frame so its effect shows; frames and wait run their own
/// frames; screen and where run none. End of input, or the game quitting (Application.Quit), ends
/// the run as `quit` does.
/// </summary>
public static class Program
{
	/// <summary>
	/// The board's tap at column, row: set with the game scene's registration; returns false when no
	/// board is open.
	/// </summary>
	public static Func<int, int, bool> TapItem;

	public static void Main()
	{
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;

		RegisterScenes();
		Engine.LoadScene("preloader");
		string line;
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null && Run(line.Trim()))
		{
		}
		Engine.Quit();
	}

	/// <summary>
	/// A builder for each scene name the code loads (the tests start from the same scenes).
	/// </summary>
	public static void RegisterScenes()
	{
		Engine.RegisterScene("preloader", PreloaderScene.Build);
		Engine.RegisterScene("menu", MenuScene.Build);
		Engine.RegisterScene("cheat", CheatScene.Build);
		Engine.RegisterScene("map", MapScene.Build);
		Engine.RegisterScene("game", GameScene.Build);
		TapItem = GameScene.Tap;
	}

	/// <summary>
	/// Runs one command; false on quit.
	/// </summary>
	public static bool Run(string line)
	{
		string[] words = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
		{
			return true;
		}
		string rest = words.Length > 1 ? words[1].Trim() : "";
		try
		{
			switch (words[0])
			{
				case "frames":
					Engine.Frames(int.Parse(rest));
					return true;
				case "wait":
					Engine.Wait(float.Parse(rest));
					return true;
				case "screen":
					PrintScreen();
					return true;
				case "where":
					GameObject found = Engine.FindActive(rest);
					Console.WriteLine(found != null ? rest + " " + found.transform.position : "no active object " + rest);
					return true;
				case "quit":
					return false;
				case "click":
					if (!Engine.Click(rest))
					{
						Console.WriteLine("no active object " + rest);
					}
					break;
				case "tap":
					string[] cr = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
					if (TapItem == null || !TapItem(int.Parse(cr[0]), int.Parse(cr[1])))
					{
						Console.WriteLine("no board is open");
					}
					break;
				case "drag":
					Drag(rest);
					break;
				case "key":
					Engine.Key((KeyCode)Enum.Parse(typeof(KeyCode), rest, true));
					break;
				case "type":
					TypeText(rest);
					break;
				case "pause":
					Engine.Pause(true);
					break;
				case "resume":
					Engine.Pause(false);
					break;
				default:
					Console.WriteLine("unknown command: " + line);
					return true;
			}
		}
		catch (Exception e)
		{
			Console.WriteLine("bad command: " + line + " (" + e.Message + ")");
			return true;
		}
		Engine.Frame();
		return true;
	}

	/// <summary>
	/// `drag X1 Y1 X2 Y2`: the mouse goes down at one screen point, moves to the other in two steps, a
	/// frame each, and goes up.
	/// </summary>
	private static void Drag(string rest)
	{
		string[] xy = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		Vector3 from = new Vector3(float.Parse(xy[0]), float.Parse(xy[1]), 0f);
		Vector3 to = new Vector3(float.Parse(xy[2]), float.Parse(xy[3]), 0f);
		Engine.Mouse(from, true);
		Engine.Frame();
		Engine.Mouse((from + to) / 2f, true);
		Engine.Frame();
		Engine.Mouse(to, true);
		Engine.Frame();
		Engine.Mouse(to, false);
	}

	/// <summary>
	/// `type NAME TEXT`: the InputField on the newest active object so named gets the text (raising its
	/// value-change event) and then its end-edit event, as when the player finishes typing.
	/// </summary>
	private static void TypeText(string rest)
	{
		string[] words = rest.Split(' ', 2);
		GameObject go = Engine.FindActive(words[0]);
		InputField field = go != null ? go.GetComponent<InputField>() : null;
		if (field == null)
		{
			Console.WriteLine("no input field " + words[0]);
			return;
		}
		field.text = words.Length > 1 ? words[1] : "";
		field.onEndEdit.Invoke(field.text);
	}

	/// <summary>
	/// The active objects, depth-first and indented, each with its text ("..."), sprite (<...>) and the
	/// clips its AudioSource sounds ({...}).
	/// </summary>
	private static void PrintScreen()
	{
		Console.Write(Screen());
	}

	public static string Screen()
	{
		StringBuilder screen = new StringBuilder("[screen: " + Application.loadedLevelName + "]\n");
		foreach (GameObject root in Engine.RootObjects())
		{
			PrintObject(screen, root.transform, 0);
		}
		return screen.ToString();
	}

	private static void PrintObject(StringBuilder screen, Transform t, int depth)
	{
		if (!t.gameObject.activeSelf)
		{
			return;
		}
		string line = new string(' ', depth * 2) + t.name;
		TextMesh mesh = t.GetComponent<TextMesh>();
		if (mesh != null)
		{
			line += " \"" + mesh.text + "\"";
		}
		Text text = t.GetComponent<Text>();
		if (text != null)
		{
			line += " \"" + text.text + "\"";
		}
		InputField field = t.GetComponent<InputField>();
		if (field != null)
		{
			line += " [" + field.text + "]";
		}
		tk2dBaseSprite sprite = t.GetComponent<tk2dBaseSprite>();
		if (sprite != null)
		{
			line += " <" + sprite.CurrentSpriteName + ">";
		}
		AudioSource audio = t.GetComponent<AudioSource>();
		if (audio != null)
		{
			foreach (AudioClip clip in Engine.Sounding(audio))
			{
				line += " {" + clip.name + "}";
			}
		}
		screen.Append(line).Append('\n');
		for (int i = 0; i < t.childCount; i++)
		{
			PrintObject(screen, t.GetChild(i), depth + 1);
		}
	}
}
