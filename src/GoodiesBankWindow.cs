/*
 * A coin shop that lists packages, starts their purchase and reports to analytics. RefreshWindow
 * writes the coin balance and each item's price and coin counts. It runs on Start and again
 * whenever the payment controller reports a successful inventory query while the window is
 * enabled. A package button requests the purchase, sends a transaction event and closes with true;
 * the exit button closes with false. Both analytics events read the static AnalyticsSender.Reason
 * and Item; GoodiesBuyBonusWindow, for one, sets them before opening the shop.
 */
using System;
using UnityEngine;

public class GoodiesBankWindow : GoodiesBaseWindow
{
    public TextMesh UserCoins;

    public tk2dUIItem ButtonPackage1;

    public tk2dUIItem ButtonPackage2;

    public tk2dUIItem ButtonPackage3;

    public tk2dUIItem ButtonPackage4;

    public GoodiesBankItem[] Items;

    /// <summary>
    /// Receives true when a package button was pressed and false on exit.
    /// </summary>
    private Action<bool> _callback;

    private void Start()
    {
        RefreshWindow();
        SendOpenBankWindowAnalytics();
    }

    /// <summary>
    /// Does not call the base; it wires exitButton itself to this class's OnExitButtonClick, which
    /// hides the base one so that exit reports false to the callback.
    /// </summary>
    private void OnEnable()
    {
        this.exitButton.OnClickUIItem += new Action<tk2dUIItem>(this.OnExitButtonClick);
        ButtonPackage1.OnClickUIItem += new Action<tk2dUIItem>(this.OnPackage1Click);
        ButtonPackage2.OnClickUIItem += new Action<tk2dUIItem>(this.OnPackage2Click);
        ButtonPackage3.OnClickUIItem += new Action<tk2dUIItem>(this.OnPackage3Click);
        ButtonPackage4.OnClickUIItem += new Action<tk2dUIItem>(this.OnPackage4Click);
        // Unsubscribed in OnDisable, so inventory updates refresh the prices only while the window
        // is enabled.
        AppController.GetInstance().PaymentController.OnQueryInventorySucceded += new Action(this.OnQueryInventorySucceded);
    }

    private void OnDisable()
    {
        this.exitButton.OnClickUIItem -= new Action<tk2dUIItem>(this.OnExitButtonClick);
        ButtonPackage1.OnClickUIItem -= new Action<tk2dUIItem>(this.OnPackage1Click);
        ButtonPackage2.OnClickUIItem -= new Action<tk2dUIItem>(this.OnPackage2Click);
        ButtonPackage3.OnClickUIItem -= new Action<tk2dUIItem>(this.OnPackage3Click);
        ButtonPackage4.OnClickUIItem -= new Action<tk2dUIItem>(this.OnPackage4Click);
        AppController.GetInstance().PaymentController.OnQueryInventorySucceded -= new Action(this.OnQueryInventorySucceded);
    }

    public void SetCallback(Action<bool> callback)
    {
        this._callback = callback;
    }

    /// <summary>
    /// Hides the base handler of the same name so that closing goes through CloseWindow and the
    /// callback.
    /// </summary>
    protected void OnExitButtonClick(tk2dUIItem obj)
    {
        this.CloseWindow(false);
    }

    private void OnPackage1Click(tk2dUIItem obj)
    {
        AppController.GetInstance().PaymentController.PurchaseItem(PurchaseType.CoinsPackage1);
        SendStartTransactionAnalytics(PurchaseType.CoinsPackage1);
        // The callback gets true as soon as the purchase is requested; nothing here waits for its
        // result.
        this.CloseWindow(true);
    }

    private void OnPackage2Click(tk2dUIItem obj)
    {
        AppController.GetInstance().PaymentController.PurchaseItem(PurchaseType.CoinsPackage2);
        SendStartTransactionAnalytics(PurchaseType.CoinsPackage2);
        this.CloseWindow(true);
    }

    private void OnPackage3Click(tk2dUIItem obj)
    {
        AppController.GetInstance().PaymentController.PurchaseItem(PurchaseType.CoinsPackage3);
        SendStartTransactionAnalytics(PurchaseType.CoinsPackage3);
        this.CloseWindow(true);
    }

    private void OnPackage4Click(tk2dUIItem obj)
    {
        AppController.GetInstance().PaymentController.PurchaseItem(PurchaseType.CoinsPackage4);
        SendStartTransactionAnalytics(PurchaseType.CoinsPackage4);
        this.CloseWindow(true);
    }

    private void OnQueryInventorySucceded()
    {
        RefreshWindow();
    }

    public void RefreshLable()
    {
        GUILocalizedText component = this.UserCoins.GetComponent<GUILocalizedText>();
        this.UserCoins.text = string.Format(LangManager.GetText(component.Element), UserDataHolder.GetCoins());
    }

    public void RefreshWindow()
    {
        RefreshLable();
        // Every entry in Items is refreshed; the array is set up apart from the four package
        // buttons.
        for (int i = 0; i < this.Items.Length; i++)
        {
            this.Items[i].Price.Text = AppController.GetInstance().PaymentController.GetPriceForPackage(this.Items[i].PurchaseItem);
            this.Items[i].Price.Commit();
            // Shows only the paid part: a package worth 1000 coins with CoinsForFree 200 shows 800
            // here and "+200" below.
            this.Items[i].Coins.Text = (UserDataHolder.GetCoinsFromPurchaseType(this.Items[i].PurchaseItem) - this.Items[i].CoinsForFree).ToString();
            this.Items[i].Coins.Commit();
            // The bonus text mesh is optional, but CoinsForFree is subtracted above whether or not
            // it exists.
            if (this.Items[i].CoinsForFreeText != null)
            {
                this.Items[i].CoinsForFreeText.Text = "+" + this.Items[i].CoinsForFree;
                this.Items[i].CoinsForFreeText.Commit();
            }
        }
    }

    public void CloseWindow(bool buy)
    {
        // The callback runs before OnWindowClose.
        if (this._callback != null)
        {
            this._callback(buy);
        }
        this.OnWindowClose();
    }

    private void SendOpenBankWindowAnalytics()
    {
        AppController appController = AppController.GetInstance();
        AnalyticsEvent analyticsEvent = new AnalyticsEvent();
        analyticsEvent.event_id = "6.2";
        analyticsEvent.event_name = "view coin store";
        analyticsEvent.event_category = "screen view";
        analyticsEvent.screen = "coin store";
        // Simple switches the id to 6.1; Action and any other reason keep 6.2 with no label or
        // value6.
        switch (AnalyticsSender.Reason)
        {
            case TransactionReason.Simple:
                analyticsEvent.event_id = "6.1";
                analyticsEvent.event_label = "open store click";
                break;
            case TransactionReason.Lives:
                analyticsEvent.event_label = "need coins for attempts";
                // value6 carries the coin price tied to the reason the shop was opened.
                analyticsEvent.value6 = Constants.LIVES_PRICE;
                break;
            case TransactionReason.Season:
                analyticsEvent.event_label = "need coins for season unlock";
                analyticsEvent.value6 = Constants.SEASON_PRICE;
                break;
            case TransactionReason.Moves:
                analyticsEvent.event_label = "need coins for moves";
                analyticsEvent.value6 = Constants.MOVES_PRICE;
                break;
            case TransactionReason.Item:
                analyticsEvent.event_label = "need coins for items";
                analyticsEvent.value6 = UserDataHolder.GetBonusTransactionPrice(AnalyticsSender.Item);
                break;
        }
        // Move values are sent only if a TaskController is in the scene, and the task's moves only
        // if a task exists for the current season and level.
        TaskController taskController = UnityEngine.Object.FindObjectOfType<TaskController>();
        if (taskController != null)
        {
            analyticsEvent.value2 = taskController.GetAmountMoves();
            TaskData taskForLevel = appController.GetTaskForLevel(appController.currentSeason, appController.currentLevel);
            if (taskForLevel != null)
            {
                analyticsEvent.value4 = taskForLevel.Moves;
            }
        }
        appController.AnalyticsSender.SendEvent(analyticsEvent);
    }

    private void SendStartTransactionAnalytics(PurchaseType type)
    {
        AppController appController = AppController.GetInstance();
        AnalyticsEvent analyticsEvent = new AnalyticsEvent();
        analyticsEvent.event_name = "click buy";
        analyticsEvent.event_category = "transaction";
        analyticsEvent.screen = "coin store";
        analyticsEvent.event_id = "6.4";
        // Price in hundredths, truncated by the int cast; a default price of 2.5 gives 250.
        analyticsEvent.event_value = (int)(appController.PaymentController.GetDefaultPrice(type) * 100f);
        analyticsEvent.value6 = AnalyticsSender.GetPriceOpenItem(AnalyticsSender.Item);
        switch (AnalyticsSender.Reason)
        {
            case TransactionReason.Simple:
                analyticsEvent.event_label = "get coins";
                break;
            case TransactionReason.Lives:
                analyticsEvent.event_label = "get coins for attempts";
                break;
            case TransactionReason.Season:
                analyticsEvent.event_label = "get coins for season unlock";
                break;
            case TransactionReason.Moves:
                analyticsEvent.event_label = "get coins for moves";
                break;
            case TransactionReason.Item:
                analyticsEvent.event_label = "get coins for item";
                break;
            // For Action, value6 becomes the package's bonus coins instead of the item price, and
            // the screen becomes "coin offer".
            case TransactionReason.Action:
                analyticsEvent.event_label = "special offer";
                analyticsEvent.screen = "coin offer";
                analyticsEvent.value6 = GetCoinsForFree(type);
                break;
        }
        TaskController taskController = UnityEngine.Object.FindObjectOfType(typeof(TaskController)) as TaskController;
        if (taskController != null)
        {
            TaskData currentTask = taskController.GetCurrentTask();
            analyticsEvent.value2 = taskController.GetAmountMoves();
            analyticsEvent.value4 = currentTask.Moves;
        }
        // value3 is the full coin amount of the package, bonus coins included.
        analyticsEvent.value3 = UserDataHolder.GetCoinsFromPurchaseType(type);
        // value5 is the bonus count for AnalyticsSender.Item, even when the reason is not Item.
        analyticsEvent.value5 = AppController.GetInstance().PaymentController.GetBonusCount(AnalyticsSender.Item);
        appController.AnalyticsSender.SendEvent(analyticsEvent);
    }

    /// <summary>
    /// Returns the bonus coins of the first item with this purchase type, or 0 when no item
    /// matches.
    /// </summary>
    public int GetCoinsForFree(PurchaseType item)
    {
        for (int i = 0; i < this.Items.Length; i++)
        {
            if (this.Items[i].PurchaseItem == item)
            {
                return this.Items[i].CoinsForFree;
            }
        }
        return 0;
    }
}
