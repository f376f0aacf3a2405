/*
 * Drives a debug scene. It unlocks levels by season and level number through UserDataHolder.Cheat,
 * clears them with CheatClear, and refetches level data from a server, passing it to
 * AppController.RefreshLevels. The refresh button is disabled while the request runs, and the
 * status text moves from Loading to Failed, or to parsing and then done. The analytics buttons
 * only set a status label.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class CheatSceneController : MonoBehaviour {

    private const string SERVICENAME_KEY = "serviceName";
    private const string METHODNAME_KEY = "methodName";
    private const string PARAMETERS_KEY = "parameters";

    private const string SERVER_ADDRESS = "http://203.0.113.10/dragonTest/Amfphp/";

    public InputField SeasonTextBox;
    public InputField LevelTextBox;
    public ServerConnector ServerConnector;
    public Button RefreshButton;
    public Text StatusText;
    public GameObject OpenedText;

    public void OnExitButtonPressed() {
        Application.LoadLevel("menu");
    }

    public void OnValueChaned() {
        OpenedText.SetActive(false);
    }

    public void OnOpenButtonPressed() {
        int seasonNumber = 0;
        int levelNumber = 0;

        // Text that does not parse leaves the number at 0.
        int.TryParse(SeasonTextBox.text, out seasonNumber);
        int.TryParse(LevelTextBox.text, out levelNumber);

        UserDataHolder.Cheat(seasonNumber, levelNumber);
        // The confirmation stays visible until OnValueChaned hides it on the next edit.
        OpenedText.SetActive(true);
    }

    public void OnCloseAllButtonPressed() {
        UserDataHolder.CheatClear();
    }

    public void OnRefreshButtonPressed() {
        RefreshLevels();
    }

    void RefreshLevels() {
        RefreshButton.interactable = false;
        ServerConnector.Send(SocialNetworkType.Facebook,  "EditorService", "getWorldData", new string[]{}, OnServerResponce);
        StatusText.text = "Status: Loading";
    }

    void OnServerResponce(string data) {
        // A null or empty reply counts as a failure, and nothing is refreshed.
        if(string.IsNullOrEmpty(data))
        {
            StatusText.text = "Status: Failed";
        }
        else
        {
            StatusText.text = "Status: parsing";
            StartCoroutine(ParseLevels(data));
        }

        // The button is enabled again at once, even while parsing is still pending in the
        // coroutine.
        RefreshButton.interactable = true;
    }

    IEnumerator ParseLevels(string data)
    {
        // Waiting one frame lets the parsing status show before RefreshLevels runs.
        yield return null;
        AppController.GetInstance().RefreshLevels(data);
        StatusText.text = "Status: done";
    }

    [SerializeField]
    private Text analyticsStatusText;

    public void StartSession()
    {
        analyticsStatusText.text = "session started";
    }

    public void EndSession()
    {
        analyticsStatusText.text = "session stopped";
    }

    public void SendEvent()
    {
        analyticsStatusText.text = "event sended";
    }

    public void DispatchAnalytics()
    {
        analyticsStatusText.text = "dispatch";
    }

}
