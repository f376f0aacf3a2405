using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The test scene (jobs.md J39): two input fields, the buttons wired to CheatSceneController's
/// public methods as the scene's UI events did, and its own ServerConnector.
/// </summary>
public static class CheatScene
{
	public static void Build()
	{
		GameObject root = Parts.Root("Cheat");
		CheatSceneController cheat = root.AddComponent<CheatSceneController>();
		cheat.ServerConnector = Parts.Connector(root);
		cheat.SeasonTextBox = Input(root, "SeasonInput", cheat);
		cheat.LevelTextBox = Input(root, "LevelInput", cheat);
		cheat.OpenedText = Parts.Hidden(Parts.Add<Text>(root, "OpenedText").gameObject);
		cheat.OpenedText.GetComponent<Text>().text = "Opened";
		cheat.StatusText = Parts.Add<Text>(root, "StatusText");
		cheat.StatusText.text = "Status:";
		Button(root, "OpenButton").onClick.AddListener(cheat.OnOpenButtonPressed);
		Button(root, "CloseAllButton").onClick.AddListener(cheat.OnCloseAllButtonPressed);
		cheat.RefreshButton = Button(root, "RefreshButton");
		cheat.RefreshButton.onClick.AddListener(cheat.OnRefreshButtonPressed);
		Button(root, "ExitButton").onClick.AddListener(cheat.OnExitButtonPressed);

		// The analytics test buttons only write their label (a private serialized field).
		Parts.SetPrivate(cheat, "analyticsStatusText", Parts.Add<Text>(root, "AnalyticsStatusText"));
		Button(root, "StartSessionButton").onClick.AddListener(cheat.StartSession);
		Button(root, "EndSessionButton").onClick.AddListener(cheat.EndSession);
		Button(root, "SendEventButton").onClick.AddListener(cheat.SendEvent);
		Button(root, "DispatchButton").onClick.AddListener(cheat.DispatchAnalytics);

		root.SetActive(true);
	}

	private static InputField Input(GameObject root, string name, CheatSceneController cheat)
	{
		InputField field = Parts.Add<InputField>(root, name);
		field.onValueChange.AddListener(delegate(string text) { cheat.OnValueChaned(); });
		return field;
	}

	private static Button Button(GameObject root, string name)
	{
		return Parts.Add<Button>(root, name);
	}
}
