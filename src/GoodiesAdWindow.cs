/*
 * Offers a rewarded ad whose reward follows UserDataHolder.videoResult. On enable the caption and
 * dragon sprite are picked for free coins or free moves and the buttons are wired. Watching shows
 * the ad and closing skips it; both end in CloseWindow, which runs the callback before
 * OnWindowClose.
 */
using System;
using UnityEngine;

public class GoodiesAdWindow : BaseWindow
{
    public TextMesh CaptionText;

    public tk2dSprite dragon;

    [SerializeField]
    private tk2dUIItem buttonClose;

    [SerializeField]
    private tk2dUIItem buttonWatch;

    private Action _callback;

    public void Init(Action callback)
    {
        this._callback = callback;
    }

    private void CloseWindow()
    {
        if (this._callback != null)
        {
            _callback();
        }
        this.OnWindowClose();
    }

    private void OnEnable()
    {
        GUILocalizedText component = this.CaptionText.GetComponent<GUILocalizedText>();
        component.Element = LangElement.AdWindowHeader;
        // The coins header is the default; only FreeMoves replaces it, and results with no case
        // keep the current dragon sprite.
        this.CaptionText.text = string.Format(LangManager.GetText(component.Element));
        switch (UserDataHolder.videoResult)
        {
            case VideoResultAction.FreeCoins:
                this.dragon.SetSprite("Dragon_with_coin");
                break;
            case VideoResultAction.FreeMoves:
                component.Element = LangElement.AdWindowHeader2;
                this.CaptionText.text = string.Format(LangManager.GetText(component.Element));
                this.dragon.SetSprite("Dragon_with_moves");
                break;
        }
        this.buttonClose.OnClickUIItem += new Action<tk2dUIItem>(this.buttonClose_OnClickUIItem);
        this.buttonWatch.OnClickUIItem += new Action<tk2dUIItem>(this.buttonWatch_OnClickUIItem);
    }

    private void OnDisable()
    {
        this.buttonClose.OnClickUIItem -= new Action<tk2dUIItem>(this.buttonClose_OnClickUIItem);
        this.buttonWatch.OnClickUIItem -= new Action<tk2dUIItem>(this.buttonWatch_OnClickUIItem);
    }

    private void buttonWatch_OnClickUIItem(tk2dUIItem obj)
    {
        if (UserDataHolder.videoResult == VideoResultAction.FreeMoves)
        {
            AdHelper.ShowAd();
            this.CloseWindow();
        }
        else
        {
            // Any result other than FreeMoves is forced to FreeCoins before the ad is shown.
            UserDataHolder.videoResult = VideoResultAction.FreeCoins;
            AdHelper.ShowAd();
            this.CloseWindow();
        }
    }

    private void buttonClose_OnClickUIItem(tk2dUIItem obj)
    {
        // Declining also resets the result to FreeCoins, without showing an ad.
        UserDataHolder.videoResult = VideoResultAction.FreeCoins;
        this.CloseWindow();
    }
}
