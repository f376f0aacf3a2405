/*
 * Shows a special offer for an action or a chest and starts its purchase. Init or InitChestAction
 * stores the mode and the callback, then lays out the window. Non-chest actions other than Level11
 * get a two-panel layout with a prize amount; Level11 and chests get a one-panel layout. In both
 * layouts one localized child is chosen by the current language. Start and the buy handler map the
 * mode to a PurchaseType: Start reports it to analytics, and the buy handler asks the payment
 * controller to buy it.
 */
using System;
using UnityEngine;

public class GoodiesActionWindow : BaseWindow
{
    private const float ADD_OFFSET = 10f;

    public tk2dUIItem BuyButton;

    public tk2dUIItem CloseButton;

    /// <summary>
    /// Ignored while _isChestAction is set; InitChestAction leaves it unchanged.
    /// </summary>
    private ZenviFen.ActionType _currentAction;

    private Action _callback;

    /// <summary>
    /// When true, the window maps to PurchaseType.Chest and uses the one-panel layout, whatever the
    /// action.
    /// </summary>
    private bool _isChestAction;

    public ActionWindowLocalizedLayout[] TwoPanelLocalizedLayout;

    public ActionWindowLocalizedLayout[] OnePanelLocalizedLayout;

    public GameObject TwoPanelLayout;

    public GameObject OnePanelLayout;

    public TextMeshController PrizeTextMesh;

    public tk2dSprite HeaderImage;

    public TextMeshController FreeTextMesh;

    public void Init(ZenviFen.ActionType type, Action callback)
    {
        this._currentAction = type;
        this._callback = callback;
        this.RefreshLayout();
    }

    public void InitChestAction(Action callback)
    {
        this._callback = callback;
        this._isChestAction = true;
        this.RefreshLayout();
    }

    /// <summary>
    /// Start reads the fields set by Init or InitChestAction, so one of them must run before Start
    /// for the event to match the offer.
    /// </summary>
    private void Start()
    {
        bool isMapped = true;
        // CoinsPackage1 is only an initial value: a chest or mapped action replaces it, and for
        // any other action isMapped turns false and it is never used.
        PurchaseType type = PurchaseType.CoinsPackage1;
        if (!this._isChestAction)
        {
            switch (this._currentAction)
            {
            case ZenviFen.ActionType.FirstAction:
                type = PurchaseType.Action1;
                break;

            case ZenviFen.ActionType.SecondAction:
                type = PurchaseType.Action2;
                break;

            case ZenviFen.ActionType.Level11:
                type = PurchaseType.Level11;
                break;

            default:
                isMapped = false;
                break;
            }
        }
        else
        {
            type = PurchaseType.Chest;
        }
        // Unmapped actions send no start-transaction event.
        if (isMapped)
        {
            this.SendStartTransactionAnalytics(type);
        }
    }

    private void OnEnable()
    {
        this.BuyButton.OnClickUIItem += new Action<tk2dUIItem>(this.OnBuyButtonClick);
        this.CloseButton.OnClickUIItem += new Action<tk2dUIItem>(this.CloseButton_OnClickUIItem);
    }

    private void OnDisable()
    {
        this.BuyButton.OnClickUIItem -= new Action<tk2dUIItem>(this.OnBuyButtonClick);
        this.CloseButton.OnClickUIItem -= new Action<tk2dUIItem>(this.CloseButton_OnClickUIItem);
    }

    private void CloseButton_OnClickUIItem(tk2dUIItem obj)
    {
        this.CloseWindow();
    }

    /// <summary>
    /// Uses the same action-to-purchase mapping as Start; both switches must change together when
    /// an action is added.
    /// </summary>
    private void OnBuyButtonClick(tk2dUIItem obj)
    {
        bool isMapped = true;

        PurchaseType type = PurchaseType.CoinsPackage1;
        if (!this._isChestAction)
        {
            switch (this._currentAction)
            {
            case ZenviFen.ActionType.FirstAction:
                type = PurchaseType.Action1;
                break;

            case ZenviFen.ActionType.SecondAction:
                type = PurchaseType.Action2;
                break;

            case ZenviFen.ActionType.Level11:
                type = PurchaseType.Level11;
                break;

            default:
                isMapped = false;
                break;
            }
        }
        else
        {
            type = PurchaseType.Chest;
        }
        if (isMapped)
        {
            AppController.GetInstance().PaymentController.PurchaseItem(type);
        }
        
        // The window closes even when an unmapped action requested no purchase.
        this.CloseWindow();
    }

    private void SendStartTransactionAnalytics(PurchaseType type)
    {
        AppController appController = AppController.GetInstance();
        AnalyticsEvent analyticsEvent = new AnalyticsEvent();
        analyticsEvent.event_id = "6.3";
        analyticsEvent.event_name = "special offer";
        analyticsEvent.event_category = "screen view";
        // Price in hundredths, truncated by the int cast; a default price of 1.5 gives 150.
        analyticsEvent.event_value = (int)(appController.PaymentController.GetDefaultPrice(type) * 100f);
        analyticsEvent.screen = "special offer";
        analyticsEvent.event_label = "special offer";
        // Only the two plain actions get their own label; Level11 and Chest keep "special offer".
        switch (type)
        {
        case PurchaseType.Action1:
            analyticsEvent.event_label = "special offer 1st";
            break;

        case PurchaseType.Action2:
            analyticsEvent.event_label = "special offer 2nd";
            break;
        }
        TaskController taskController = UnityEngine.Object.FindObjectOfType(typeof(TaskController)) as TaskController;
        // The move values are filled only when a TaskController exists in the scene.
        if (taskController != null)
        {
            TaskData currentTask = taskController.GetCurrentTask();
            analyticsEvent.value2 = taskController.GetAmountMoves();
            analyticsEvent.value4 = currentTask.Moves;
        }
        analyticsEvent.value3 = UserDataHolder.GetCoinsFromPurchaseType(type);
        // value5 and value6 describe the static AnalyticsSender.Item, not the purchase type passed
        // in.
        analyticsEvent.value5 = AppController.GetInstance().PaymentController.GetBonusCount(AnalyticsSender.Item);
        analyticsEvent.value6 = AnalyticsSender.GetPriceOpenItem(AnalyticsSender.Item);
        appController.AnalyticsSender.SendEvent(analyticsEvent);
    }

    private void RefreshLayout()
    {
        PrizeTextMesh.Commit();
        // Russian gets its own header; every other language uses the English one.
        if (LangManager.CurrentLanguage != LangType.RU)
        {
            this.HeaderImage.SetSprite("action_en");
        }
        else
        {
            this.HeaderImage.SetSprite("action_ru");
        }
        this.RefreshPanels();
    }

    private void RefreshPanels()
    {
        // Level11 and chests share the one-panel layout; every other action uses two panels.
        if (this._currentAction != ZenviFen.ActionType.Level11 && !this._isChestAction)
        {
            this.TwoPanelLayout.SetActive(true);
            this.OnePanelLayout.SetActive(false);
            for (int i = 0; i < this.TwoPanelLocalizedLayout.Length; i++)
            {
                // Children are matched by language enum value minus one, so value 1 activates
                // index 0; a value of 0, or one past the array, activates no child.
                bool isActive = i == (int)LangManager.CurrentLanguage - 1;
                this.TwoPanelLocalizedLayout[i].Refresh(isActive, this._currentAction, false);
            }
            // Actions other than the two plain ones show 0 as the prize.
            int amount = 0;
            if (this._currentAction == ZenviFen.ActionType.FirstAction)
            {
                amount = Constants.ACTION_1_ADD;
            }
            else if (this._currentAction == ZenviFen.ActionType.SecondAction)
            {
                amount = Constants.ACTION_2_ADD;
            }
            this.PrizeTextMesh.Text = amount.ToString();
            this.FreeTextMesh.Text = LangManager.GetText(LangElement.ActionWindowLable1);
            this.PrizeTextMesh.Commit();
            this.FreeTextMesh.Commit();
        }
        else
        {
            this.TwoPanelLayout.SetActive(false);
            this.OnePanelLayout.SetActive(true);
            for (int j = 0; j < this.OnePanelLocalizedLayout.Length; j++)
            {
                bool isActive = j == (int)LangManager.CurrentLanguage - 1;
                // Only the one-panel children receive the chest flag; the two-panel call always
                // passes false.
                this.OnePanelLocalizedLayout[j].Refresh(isActive, this._currentAction, this._isChestAction);
            }
        }
    }

    private void CloseWindow()
    {
        // OnWindowClose runs first, then the callback, if one was given.
        this.OnWindowClose();
        if (this._callback != null)
        {
            this._callback();
        }
    }
}
