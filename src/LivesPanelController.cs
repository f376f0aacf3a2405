/*
 * Shows the lives count, one bubble per life and a countdown to the next life or to the end of
 * unlimited lives. Update calls RefreshGraphics about once a second. That call advances
 * UserDataHolder's timer, asks it to recalculate lives once a timer passes its limit, redraws
 * everything and plays a sound when lives go up. GetLivesData reads fake lives while FakeInfo is
 * set, and a level loss reported by TaskController clears that flag.
 */
using UnityEngine;

public class LivesPanelController : MonoBehaviour
{
    /// <summary>
    /// Accumulates frame time so RefreshGraphics runs roughly once per second.
    /// </summary>
    private float _timer = 0.0f;

    public TextMeshController LivesText;
    public tk2dUIItem LivesButton;
    public GameObject[] Bubbles;
    public TextMeshController TimerText;
    public bool FakeInfo = false;

    public GameObject BubblesGroup;
    public TextMeshController UnlimitedText;

    public AudioClip RestoreLifeClip;

    private int _prevLives;

    public TaskController TaskController;

    private void Start()
    {
        // With FakeInfo set, lives are recalculated before the first read.
        if(FakeInfo)
        {
            UserDataHolder.CalcualteLives();
        }

        // Seeding _prevLives with the current count keeps the restore sound from playing on the
        // first refresh.
        _prevLives = GetLivesData();
        RefreshGraphics();
        RefreshLives();
    }

    private void OnEnable()
    {
        if(TaskController != null)
        {
            TaskController.OnLevelLoose += OnLevelLoose;
        }

        if(LivesButton != null)
        {
            LivesButton.OnClickUIItem += OnLivesButtonPressed;
        }
    }

    private void OnDisable()
    {
        if (TaskController != null)
        {
            TaskController.OnLevelLoose -= OnLevelLoose;
        }

        if(LivesButton != null)
        {
            LivesButton.OnClickUIItem -= OnLivesButtonPressed;
        }
    }

    private void OnLivesButtonPressed(tk2dUIItem btn)
    {
        AnalyticsSender.Reason = TransactionReason.Simple;

        AppController.GetInstance().WindowsController.ShowWindow(WindowType.BuyLives);
    }

    private void OnLevelLoose()
    {
        FakeInfo = false;
        RefreshLives();
    }

    private void RefreshTimer()
    {
        // Once the timer passes the restore time, lives are recalculated; timeLeft below still
        // uses whatever GetTimer returns afterwards.
        if(UserDataHolder.GetTimer() > Constants.LIVE_RESTORE_TIME)
        {
            UserDataHolder.CalcualteLives();
        }

        if(BubblesGroup != null)
        {
            BubblesGroup.SetActive(true);
        }

        if(UnlimitedText != null)
        {
            UnlimitedText.gameObject.SetActive(false);
        }

        float timeLeft = Constants.LIVE_RESTORE_TIME - UserDataHolder.GetTimer();

        // Example: 125.7 s left truncates to 125, which gives 02:05.
        int minutes = (int)(timeLeft) / 60;
        int seconds = (int)(timeLeft) % 60;

        string timeText = string.Empty;

        // At full lives the countdown text stays empty.
        if(GetLivesData() < Constants.MAX_LIVES)
        {
            timeText = string.Format("{0}:{1}", minutes.ToString("D2"), seconds.ToString("D2"));
        }

        TimerText.Text = timeText;
        TimerText.Commit();
    }

    private void RefreshTimerUnlimited()
    {
        // Lives are recalculated once unlimited time passes 259200 seconds.
        if(UserDataHolder.GetUnlimitedTime() > 259200)
        {
            UserDataHolder.CalcualteLives();
        }

        if (BubblesGroup != null)
        {
            BubblesGroup.SetActive(false);
        }

        if (UnlimitedText != null)
        {
            UnlimitedText.gameObject.SetActive(true);
            UnlimitedText.Text = LangManager.GetText(LangElement.UnlimLabel);
            UnlimitedText.Commit();
        }

        int timeLeft = 259200 - UserDataHolder.GetUnlimitedTime();

        System.TimeSpan ts = new System.TimeSpan(0, 0, timeLeft);

        int minutes = ts.Minutes;
        int seconds = ts.Seconds;
        int hours = ts.Hours;
        // Days is rounded up by one: 90000 s left gives Days 1, so the label shows 2; under 86400
        // s gives Days 0, so days is 1 and the hh:mm:ss form is used.
        int days = ts.Days + 1;

        string timeText = string.Empty;

        if(days > 1)
        {
            var dayText = LangManager.GetText(LangElement.UnlimDays);
            // The localized text must contain a '|'; only the part after the first one is used.
            var splits = dayText.Split('|');
            timeText = string.Format("{0} " + splits[1], days.ToString("D1"));
        }
        else
        {
            timeText = string.Format("{0}:{1}:{2}", hours.ToString("D2"), minutes.ToString("D2"), seconds.ToString("D2"));
        }

        TimerText.Text = timeText;
        TimerText.Commit();
    }

    private void RefreshLives()
    {
        for(int i = 0; i < Bubbles.Length; i++)
        {
            // Bubble i is shown while lives exceed i: with 3 lives, bubbles 0 to 2 are active.
            if(GetLivesData() > i)
            {
                Bubbles[i].SetActive(true);
            }
            else
            {
                Bubbles[i].SetActive(false);
            }
        }

        int lives = GetLivesData();

        // The buy button is shown only below MAX_LIVES.
        LivesButton.gameObject.SetActive(lives < Constants.MAX_LIVES);

        if(LivesText != null)
        {
            LivesText.Text = lives.ToString();
            LivesText.Commit();
        }
    }
    
    void Update()
    {
        // Time beyond one second is dropped when _timer resets, so each interval runs slightly
        // longer than a second.
        if(_timer < 1f)
        {
            _timer += Time.deltaTime;

        }
        else
        {
            RefreshGraphics();
            _timer = 0f;
        }

    }

    void RefreshGraphics()
    {
        // In unlimited state the timer always advances; otherwise it advances only below
        // MAX_LIVES, so a full player's timer stays put.
        if (UserDataHolder.GetUnlimitedState())
        {
            RefreshTimerUnlimited();
            UserDataHolder.IncreaseTimer();
        }
        else
        {
            if (GetLivesData() < Constants.MAX_LIVES)
            {
                UserDataHolder.IncreaseTimer();
            }

            RefreshTimer();
        }

        RefreshLives();

        // A rise in lives plays the restore sound once. _prevLives follows drops too, so the next
        // rise after a drop sounds.
        if(_prevLives < GetLivesData())
        {
            if(UserDataHolder.Options.Sound)
            {
                tk2dUIAudioManager.Instance.Play(RestoreLifeClip);
            }
        }
        _prevLives = GetLivesData();
    }

    private int GetLivesData()
    {
        int lives = UserDataHolder.GetLives();

        if (FakeInfo)
        {
            lives = UserDataHolder.GetFakeLives();
        }

        return lives; 
    }
}
