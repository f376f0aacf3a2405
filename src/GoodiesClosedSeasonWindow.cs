using System;

/// <summary>
/// Opens a closed season (Init): for the stars the levels file asks, counted over all seasons, or
/// for its price in coins. With too few coins the bank opens on top and this window stays.
/// </summary>
public class GoodiesClosedSeasonWindow : GoodiesBaseWindow
{
    public TextMeshController StarsText;
    public TextMeshController PriceText;
    public tk2dUIItem StarsButton;
    public tk2dUIItem BuyButton;

    private int _season;
    private SeasonBlockData _blockData;

    public void Init(int season)
    {
        _season = season;
        _blockData = AppController.GetInstance().LoadLevelBlockData(season);
        StarsText.Text = UserDataHolder.GetTotalStars() + "/" + _blockData.Stars;
        StarsText.Commit();
        PriceText.Text = _blockData.Coins.ToString();
        PriceText.Commit();
        StarsButton.gameObject.SetActive(UserDataHolder.GetTotalStars() >= _blockData.Stars);
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        StarsButton.OnClickUIItem += new Action<tk2dUIItem>(OnStarsClick);
        BuyButton.OnClickUIItem += new Action<tk2dUIItem>(OnBuyClick);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        StarsButton.OnClickUIItem -= new Action<tk2dUIItem>(OnStarsClick);
        BuyButton.OnClickUIItem -= new Action<tk2dUIItem>(OnBuyClick);
    }

    private void OnStarsClick(tk2dUIItem obj)
    {
        UserDataHolder.OpenSeason(_season, true);
        OnWindowClose();
    }

    private void OnBuyClick(tk2dUIItem obj)
    {
        if (UserDataHolder.CheckCoins(_blockData.Coins))
        {
            UserDataHolder.OpenSeason(_season, false);
            OnWindowClose();
        }
        else
        {
            AnalyticsSender.Reason = TransactionReason.Season;
            AppController.GetInstance().WindowsController.ShowWindow(WindowType.Bank);
        }
    }
}
