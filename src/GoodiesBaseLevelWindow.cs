/*
 * A level start window that names the level and launches it. Start sets the title and sends a
 * "level choose" event. Play marks the level version as Normal, sends a new-game or replay event,
 * resets the replay reason to FromMap and starts the battle. Both events read the current season,
 * level and level version from AppController, and the replay event also reads the replay reason
 * left by the previous screen. Subclasses overriding OnEnable or OnDisable must call the base to
 * keep both buttons wired.
 */
using System;

public class GoodiesBaseLevelWindow : BaseWindow
{
    public TextMeshController windowTitle;

    public tk2dUIItem exitButton;

    public tk2dUIItem playButton;

    /// <summary>
    /// Start runs once, so the title and the event reflect the level current when the window first
    /// appears; RefreshTitle can be called again to update the title.
    /// </summary>
    private void Start()
    {
        RefreshTitle();
        SendLevelChooseAnalytics();
    }

    public void RefreshTitle()
    {
        if (this.windowTitle != null)
        {
            // The level enumeration counts from zero, so enumeration 0 shows as level 1.
            string text = (AppController.GetInstance().GetCurrentLevelEnumeration() + 1).ToString();
            this.windowTitle.Text = string.Format(LangManager.GetText(LangElement.LevelStartWindowHeader), text);
            this.windowTitle.Commit();
        }
    }

    protected virtual void OnEnable()
    {
        this.exitButton.OnClickUIItem += new Action<tk2dUIItem>(this.OnExitButtonClick);
        this.playButton.OnClickUIItem += new Action<tk2dUIItem>(this.OnPlayButtonClick);
    }

    protected virtual void OnDisable()
    {
        this.exitButton.OnClickUIItem -= new Action<tk2dUIItem>(this.OnExitButtonClick);
        this.playButton.OnClickUIItem -= new Action<tk2dUIItem>(this.OnPlayButtonClick);
    }

    /// <summary>
    /// Closes without starting a level or sending analytics.
    /// </summary>
    private void OnExitButtonClick(tk2dUIItem obj)
    {
        this.OnWindowClose();
    }

    /// <summary>
    /// A start from here is reported as a normal level; a replay with the reason left by what came
    /// before (leaving the level, say), which then goes back to from map.
    /// </summary>
    private void OnPlayButtonClick(tk2dUIItem obj)
    {
        // Set before the analytics so the played-before check and the attempt count use the Normal
        // version.
        AppController.GetInstance().currentLevelVersion = LevelType.Normal;
        SendPlayButtonAnalytics();
        AppController.GetInstance().AnalyticsSender.FReplayReason = FieldReplayReason.FromMap;
        AppController.GetInstance().StartBattle();
    }

    private void SendLevelChooseAnalytics()
    {
        AppController appController = AppController.GetInstance();
        AnalyticsEvent analyticsEvent = new AnalyticsEvent();
        analyticsEvent.event_name = "level choose";
        analyticsEvent.event_category = "screen view";
        analyticsEvent.screen = "level start";
        analyticsEvent.event_id = "2.1";
        // Attempts made so far, read with whatever level version is current when the window
        // starts.
        analyticsEvent.event_count = UserDataHolder.GetLevelAttempt(appController.currentSeason, appController.currentLevel, appController.currentLevelVersion);
        analyticsEvent.value2 = UserDataHolder.GetScoreForLevel(appController.currentSeason, appController.currentLevel);
        analyticsEvent.value3 = UserDataHolder.GetStarsForLevel(appController.currentSeason, appController.currentLevel);
        appController.AnalyticsSender.SendEvent(analyticsEvent);
    }

    private void SendPlayButtonAnalytics()
    {
        AppController appController = AppController.GetInstance();
        AnalyticsEvent analyticsEvent = new AnalyticsEvent();
        // A level never played in this version counts as a new game, sending event 2.2 with count
        // 1 and no score or stars.
        if (!UserDataHolder.IsLevelPlayedBefore(appController.currentSeason, appController.currentLevel, appController.currentLevelVersion))
        {
            analyticsEvent.event_name = "new game";
            analyticsEvent.event_category = "click start game";
            analyticsEvent.screen = "level start";
            analyticsEvent.event_count = 1;
            analyticsEvent.event_id = "2.2";
            UnityEngine.Debug.Log("new game");
        }
        else
        {
            UnityEngine.Debug.Log("replay game");
            analyticsEvent.event_name = "replay game";
            analyticsEvent.event_category = "click start game";
            // The reason is read here before OnPlayButtonClick resets it to FromMap.
            FieldReplayReason fieldReplayReason = appController.AnalyticsSender.FReplayReason;
            // FromMap and any reason with no case both give "replay from map".
            if (fieldReplayReason != FieldReplayReason.FromMap)
            {
                switch (fieldReplayReason)
                {
                    case FieldReplayReason.MovesEnd:
                        analyticsEvent.event_label = "replay after moves end";
                        break;
                    case FieldReplayReason.TimeEnd:
                        analyticsEvent.event_label = "replay after time out";
                        break;
                    case FieldReplayReason.LoseGame:
                        analyticsEvent.event_label = "replay after lose game";
                        break;
                    case FieldReplayReason.LevelExit:
                        analyticsEvent.event_label = "replay after level exit";
                        break;
                    default:
                        analyticsEvent.event_label = "replay from map";
                        break;
                }
            }
            else
            {
                analyticsEvent.event_label = "replay from map";
            }
            analyticsEvent.screen = "level start";
            analyticsEvent.event_id = "2.3";
            // Counts the attempt about to start: 3 recorded attempts report 4.
            analyticsEvent.event_count = UserDataHolder.GetLevelAttempt(appController.currentSeason, appController.currentLevel, appController.currentLevelVersion) + 1;
            analyticsEvent.value2 = UserDataHolder.GetScoreForLevel(appController.currentSeason, appController.currentLevel);
            analyticsEvent.value3 = UserDataHolder.GetStarsForLevel(appController.currentSeason, appController.currentLevel);
        }
        // Moves and gold are sent only when a task exists for the current level.
        TaskData taskForLevel = AppController.GetInstance().GetTaskForLevel(appController.currentSeason, appController.currentLevel);
        if (taskForLevel != null)
        {
            analyticsEvent.value4 = taskForLevel.Moves;
            analyticsEvent.value5 = taskForLevel.Gold;
        }
        analyticsEvent.level = AppController.GetInstance().GetCurrentReadableLevelNubmer();
        appController.AnalyticsSender.SendEvent(analyticsEvent);
    }
}
