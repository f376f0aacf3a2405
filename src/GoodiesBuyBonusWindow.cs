/*
 * A carousel over the configured Bonuses offers, each with two coin-priced packages. Init sets the
 * shown offer and the callback; Prev and Next wrap around the array and redraw. A buy button
 * checks the coins, buys the package, closes with the result and opens a reward window with the
 * bought count. If coins are short, it records the package for analytics and opens the bank
 * window. The callback runs only from CloseWindow after a purchase; the inherited exit button
 * closes without it.
 */
using System;
using UnityEngine;

public class GoodiesBuyBonusWindow : GoodiesBaseWindow
{
    public TextMesh bonusTitle;

    public TextMeshController bonusDesc;

    public tk2dSprite bonusSprite;

    public tk2dUIItem PrevButton;

    public tk2dUIItem NextButton;

    public tk2dUIItem BuyButton1;

    public TextMeshController TextOffer1;

    public tk2dUIItem BuyButton2;

    public TextMeshController TextOffer2;

    public BuyBonusOffer[] Bonuses;

    /// <summary>
    /// May be out of range after Init; RefreshWindow then leaves the offer texts and sprite
    /// unchanged.
    /// </summary>
    private int currentBonusIndex;

    private Action<PackagePurchased> _callback;

    /// <summary>
    /// Null until a purchase returns a package, and null again if BuyBonusPackage returns null; it
    /// is passed to the callback.
    /// </summary>
    private PackagePurchased _purchased;

    private void Start()
    {
        // Refreshes again after any Init call made before the first frame.
        RefreshWindow();
    }

    private void Update()
    {
    }

    public void Init(int bonusIndex, Action<PackagePurchased> callback)
    {
        currentBonusIndex = bonusIndex;
        _callback = callback;
        RefreshWindow();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        PrevButton.OnClickUIItem += new Action<tk2dUIItem>(OnPrevButtonClick);
        NextButton.OnClickUIItem += new Action<tk2dUIItem>(OnNextButtonClick);
        BuyButton1.OnClickUIItem += new Action<tk2dUIItem>(OnBuyButton1Click);
        BuyButton2.OnClickUIItem += new Action<tk2dUIItem>(OnBuyButton2Click);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        PrevButton.OnClickUIItem -= new Action<tk2dUIItem>(OnPrevButtonClick);
        NextButton.OnClickUIItem -= new Action<tk2dUIItem>(OnNextButtonClick);
        BuyButton1.OnClickUIItem -= new Action<tk2dUIItem>(OnBuyButton1Click);
        BuyButton2.OnClickUIItem -= new Action<tk2dUIItem>(OnBuyButton2Click);
    }

    private void OnPrevButtonClick(tk2dUIItem sender)
    {
        currentBonusIndex--;
        if (currentBonusIndex < 0)
        {
            // Wraps to the end: with 4 offers, Prev from index 0 shows index 3. With an empty
            // array the index becomes -1 and nothing is drawn.
            currentBonusIndex = Bonuses.Length - 1;
        }
        RefreshWindow();
    }

    private void OnNextButtonClick(tk2dUIItem sender)
    {
        currentBonusIndex++;
        if (currentBonusIndex >= Bonuses.Length)
        {
            // With 4 offers, Next from index 3 returns to 0.
            currentBonusIndex = 0;
        }
        RefreshWindow();
    }

    public void RefreshWindow()
    {
        if (currentBonusIndex >= 0 && currentBonusIndex < Bonuses.Length)
        {
            Debug.Log(currentBonusIndex);
            bonusTitle.text = LangManager.GetText(Bonuses[currentBonusIndex].Title);
            bonusDesc.Text = LangManager.GetText(Bonuses[currentBonusIndex].Desc);
            bonusDesc.Commit();
            bonusSprite.SetSprite(Bonuses[currentBonusIndex].SpriteName);
        }
        RefreshText();
    }

    public void RefreshText()
    {
        // The two offer texts are fixed values, independent of the selected bonus.
        int amount = 400;
        this.TextOffer1.Text = amount.ToString();
        this.TextOffer1.Commit();
        int amount2 = 2000;
        this.TextOffer2.Text = amount2.ToString();
        this.TextOffer2.Commit();
    }

    private void OnBuyButton1Click(tk2dUIItem sender)
    {
        int bonusPackagePrice = UserDataHolder.GetBonusPackagePrice(this.Bonuses[this.currentBonusIndex].BonusPackage1);
        if (UserDataHolder.CheckCoins(bonusPackagePrice))
        {
            _purchased = UserDataHolder.BuyBonusPackage(this.Bonuses[this.currentBonusIndex].BonusPackage1);
            // The window closes, and the callback gets the result, before the reward window opens.
            CloseWindow();
            if (_purchased != null)
            {
                // No reward window opens if BuyBonusPackage returned null.
                GoodiesRewardWindow goodiesRewardWindow = AppController.GetInstance().WindowsController.ShowWindow(WindowType.Reward) as GoodiesRewardWindow;
                goodiesRewardWindow.Init(this.Bonuses[this.currentBonusIndex].RewardType, _purchased.Count);
            }
        }
        else
        {
            // The reason and item are static fields that the bank window's analytics read when it
            // starts.
            AnalyticsSender.Reason = TransactionReason.Item;
            // Only the odd-numbered packages are mapped for this button; any other type leaves
            // AnalyticsSender.Item as it was.
            switch (this.Bonuses[this.currentBonusIndex].BonusPackage1)
            {
                case BonusPackageType.Package1:
                    AnalyticsSender.Item = TransactionItem.Package1;
                    break;
                case BonusPackageType.Package3:
                    AnalyticsSender.Item = TransactionItem.Package3;
                    break;
                case BonusPackageType.Package5:
                    AnalyticsSender.Item = TransactionItem.Package5;
                    break;
                case BonusPackageType.Package7:
                    AnalyticsSender.Item = TransactionItem.Package7;
                    break;
            }
            // The bonus window is not closed here.
            AppController.GetInstance().WindowsController.ShowWindow(WindowType.Bank);
        }
    }

    private void OnBuyButton2Click(tk2dUIItem sender)
    {
        int bonusPackagePrice = UserDataHolder.GetBonusPackagePrice(this.Bonuses[this.currentBonusIndex].BonusPackage2);
        if (UserDataHolder.CheckCoins(bonusPackagePrice))
        {
            _purchased = UserDataHolder.BuyBonusPackage(this.Bonuses[this.currentBonusIndex].BonusPackage2);
            CloseWindow();
            if (_purchased != null)
            {
                GoodiesRewardWindow goodiesRewardWindow = AppController.GetInstance().WindowsController.ShowWindow(WindowType.Reward) as GoodiesRewardWindow;
                goodiesRewardWindow.Init(this.Bonuses[this.currentBonusIndex].RewardType, _purchased.Count);
            }
        }
        else
        {
            AnalyticsSender.Reason = TransactionReason.Item;
            // The second button maps only the even-numbered packages; others leave Item unchanged.
            switch (this.Bonuses[this.currentBonusIndex].BonusPackage2)
            {
                case BonusPackageType.Package2:
                    AnalyticsSender.Item = TransactionItem.Package2;
                    break;
                case BonusPackageType.Package4:
                    AnalyticsSender.Item = TransactionItem.Package4;
                    break;
                case BonusPackageType.Package6:
                    AnalyticsSender.Item = TransactionItem.Package6;
                    break;
                case BonusPackageType.Package8:
                    AnalyticsSender.Item = TransactionItem.Package8;
                    break;
            }
            AppController.GetInstance().WindowsController.ShowWindow(WindowType.Bank);
        }
    }

    private void CloseWindow()
    {
        if (_callback != null)
        {
            // The callback sees the last purchase result, which is not cleared between buys.
            _callback(_purchased);
        }
        Close();
    }
}
