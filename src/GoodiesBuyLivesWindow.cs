using System;

/// <summary>
/// Refills lives to the maximum for coins (Constants.LIVES_PRICE). With too few coins the bank
/// opens on top and this window stays. Opened with Init from the level's store, or bare from the
/// lives panel; the reason then follows from the lives left. Short of lives, the day's free life
/// is offered for a rewarded video (WatchButton). AskButton asks all the in-app friends for lives.
/// </summary>
public class GoodiesBuyLivesWindow : GoodiesBaseWindow
{
    public TextMeshController MessageText;
    public TextMeshController LivesText;
    public TextMeshController PriceText;
    public tk2dUIItem BuyButton;
    public tk2dUIItem WatchButton;
    public tk2dUIItem AskButton;

    private BuyLivesReason _reason;

    private void Awake()
    {
        _reason = UserDataHolder.GetLives() > 0 ? BuyLivesReason.Store : BuyLivesReason.NoLives;
    }

    /// <summary>
    /// fromStore is true when a store button opened the window; the reason names that button.
    /// </summary>
    public void Init(bool fromStore, BuyLivesReason reason)
    {
        _reason = reason;
        RefreshWindow();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        BuyButton.OnClickUIItem += new Action<tk2dUIItem>(OnBuyClick);
        WatchButton.OnClickUIItem += new Action<tk2dUIItem>(OnWatchClick);
        AskButton.OnClickUIItem += new Action<tk2dUIItem>(OnAskClick);
        // Also redrawn when the bank on top closes.
        RefreshWindow();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        BuyButton.OnClickUIItem -= new Action<tk2dUIItem>(OnBuyClick);
        WatchButton.OnClickUIItem -= new Action<tk2dUIItem>(OnWatchClick);
        AskButton.OnClickUIItem -= new Action<tk2dUIItem>(OnAskClick);
    }

    private void RefreshWindow()
    {
        MessageText.Text = LangManager.GetText(_reason == BuyLivesReason.NoLives ? LangElement.BuyLivesWindowTextChunk1 : LangElement.BuyLivesWindowText);
        MessageText.Commit();
        LivesText.Text = UserDataHolder.GetLives().ToString();
        LivesText.Commit();
        PriceText.Text = Constants.LIVES_PRICE.ToString();
        PriceText.Commit();
        WatchButton.gameObject.SetActive(UserDataHolder.GetLives() < 5 && UserDataHolder.isDailyLivesForVideoAvailable());
    }

    private void OnBuyClick(tk2dUIItem obj)
    {
        if (UserDataHolder.CheckCoins(Constants.LIVES_PRICE))
        {
            UserDataHolder.RestoreLives();
            // RestoreLives takes the coins after its own save.
            UserDataHolder.WriteUserData();
            OnWindowClose();
        }
        else
        {
            AnalyticsSender.Reason = TransactionReason.Lives;
            AppController.GetInstance().WindowsController.ShowWindow(WindowType.Bank);
        }
    }

    /// <summary>
    /// The video's end gives the life (AdToAppController). Not through the ad window, whose Watch
    /// turns every reward but moves into coins.
    /// </summary>
    private void OnWatchClick(tk2dUIItem obj)
    {
        UserDataHolder.videoResult = VideoResultAction.FreeLifes;
        AdHelper.ShowAd();
        OnWindowClose();
    }

    /// <summary>
    /// No friend picker exists for lives; the request goes to every in-app friend.
    /// </summary>
    private void OnAskClick(tk2dUIItem obj)
    {
        SocialWorker worker = AppController.GetInstance().SocialWorker;
        InviteData data = new InviteData();
        data.UserIds = worker.GetAppFriends().ConvertAll(friend => friend.Uid).ToArray();
        data.Title = LangManager.GetText(LangElement.BuyLivesWindowFriendButton);
        data.Message = LangManager.GetText(LangElement.LivesFriendNotificaionMessage);
        worker.SendLiveRequest(data);
        OnWindowClose();
    }
}
