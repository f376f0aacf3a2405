/*
 * Shows or hides an offer window and fills its two text lines from a localized template. Refresh
 * stores whether the offer is the chest one, toggles the GameObject, and calls RefreshText only
 * when the window is active. RefreshText picks a template, a purchase type and a coin amount from
 * the action type or the chest flag, and asks the payment controller for the price string. It then
 * splits the template on '|', formats the first half with the coin count and the second with the
 * price, and commits both text meshes.
 */
using UnityEngine;

public class ActionWindowLocalizedLayout : MonoBehaviour
{
    public TextMeshController BuyTextMesh;
    public TextMeshController ForTextMesh;
    private bool _chestAction;

    public void Refresh(bool active, ZenviFen.ActionType type, bool chest = false)
    {
        // The chest flag is stored before the early return, so it changes even when the window is
        // hidden; RefreshText reads it later.
        _chestAction = chest;

        if (!active)
        {
            gameObject.SetActive(false);
            return;
        }
        gameObject.SetActive(true);

        RefreshText(type);
    }

    private void RefreshText(ZenviFen.ActionType type)
    {
        string text = string.Empty;
        // These defaults remain for any type other than Level11, FirstAction or SecondAction: the
        // text is ActionWindowText1, the purchase type stays Action1 and coins stay 0.
        PurchaseType purchaseType = PurchaseType.Action1;
        int coins = 0;
        if (!_chestAction)
        {
            if (type == ZenviFen.ActionType.Level11)
            {
                text = LangManager.GetText(LangElement.ActionWindowText2);
                purchaseType = PurchaseType.Level11;
                coins = UserDataHolder.GetCoinsFromPurchaseType(purchaseType);
            }
            else
            {
                text = LangManager.GetText(LangElement.ActionWindowText1);
                switch (type)
                {
                    case ZenviFen.ActionType.FirstAction:
                        purchaseType = PurchaseType.Action1;
                        coins = Constants.ACTION_1_PURCHASE;
                        break;
                    case ZenviFen.ActionType.SecondAction:
                        purchaseType = PurchaseType.Action2;
                        coins = Constants.ACTION_2_PURCHASE;
                        break;
                }
            }
        }
        else
        {
            text = LangManager.GetText(LangElement.ActionWindowText2);
            purchaseType = PurchaseType.Chest;
            coins = UserDataHolder.GetCoinsFromPurchaseType(purchaseType);
        }

        string priceText = AppController.GetInstance().PaymentController.GetPriceForPackage(purchaseType);

        // The localized text must contain at least one '|', or texts[1] below throws
        // IndexOutOfRangeException. Each half is a format string: "Buy {0}|for {0}" with 500 coins
        // and price "0.99" gives "Buy 500" and "for 0.99".
        string[] texts = text.Split(new char[] { '|' });

        BuyTextMesh.Text = string.Format(texts[0], coins);
        ForTextMesh.Text = string.Format(texts[1], priceText);

        BuyTextMesh.Commit();
        ForTextMesh.Commit();
    }
}
