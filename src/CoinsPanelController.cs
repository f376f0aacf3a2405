/*
 * Shows the player's coin count and opens the bank window when the coin button is pressed. The
 * count is redrawn at Start and whenever UserDataHolder raises OnCoinsChanged. The handlers are
 * attached in OnEnable and removed in OnDisable, so a disabled panel gets no updates. Closing the
 * bank without buying can lead to the coins-from-friends window.
 */
using UnityEngine;

public class CoinsPanelController : MonoBehaviour
{
    public TextMeshController CoinsText;
    public tk2dUIItem CoinsButton;

    public TaskController TaskController;
    private ActionsController ac;

    private void Start()
    {
        RefreshCoinsText();
        ac = AppController.GetInstance().ActionsController;
        
    }

    private void RefreshCoinsText()
    {
        CoinsText.Text = UserDataHolder.GetCoins().ToString();
        CoinsText.Commit();
    }

    private void OnEnable()
    {
        CoinsButton.OnClickUIItem += OnCoinsButtonPressed;

        UserDataHolder.OnCoinsChanged += OnCoinsChanged;
    }

    private void OnDisable()
    {
        CoinsButton.OnClickUIItem -= OnCoinsButtonPressed;

        UserDataHolder.OnCoinsChanged -= OnCoinsChanged;
    }

    private void OnCoinsButtonPressed(tk2dUIItem obj)
    {
        AnalyticsSender.Reason = TransactionReason.Simple;
        var bankWindow = AppController.GetInstance().WindowsController.ShowWindow(WindowType.Bank) as GoodiesBankWindow;
        bankWindow.SetCallback(OnBankWindowClosed);
    }

    void OnBankWindowClosed(bool buy)
    {
        // Without a purchase, a Coins action is prepared, and the coins-from-friends window opens
        // only if ReleaseAction hands back that same type; ac is set in Start.
        if (!buy)
        {
            ac.Reset();
            ac.PrepareAction(ZenviFen.ActionType.Coins);
            ZenviFen.ActionType type = ac.ReleaseAction();
            if (type == ZenviFen.ActionType.Coins)
            {
                AppController.GetInstance().WindowsController.ShowWindow(WindowType.CoinsFromFriends);
            }
        }
    }

    private void OnCoinsChanged()
    {
        RefreshCoinsText();
    }
}
