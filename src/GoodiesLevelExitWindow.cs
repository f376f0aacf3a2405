/// <summary>
/// The window the level's exit button or the back key opens (WindowType.LevelExit). Leave goes
/// to the map, the life this attempt took already spent; the exit button (keep playing) only
/// closes it.
/// </summary>
public class GoodiesLevelExitWindow : GoodiesBaseWindow
{
    public tk2dUIItem leaveButton;

    protected override void OnEnable()
    {
        base.OnEnable();
        leaveButton.OnClickUIItem += OnLeaveButtonClick;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        leaveButton.OnClickUIItem -= OnLeaveButtonClick;
    }

    private void OnLeaveButtonClick(tk2dUIItem obj)
    {
        AppController controller = AppController.GetInstance();
        controller.AnalyticsSender.FReplayReason = FieldReplayReason.LevelExit;
        OnWindowClose();
        controller.LoadSceneAsync(AppController.MAP_SCENE_NAME);
    }
}
