using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Asks friends for coins: lists the in-app friends coins can still be asked of today
/// (ViralController), all selected at first (FriendsListWindow); NotFound shows when there are
/// none. Ask sends the request through SocialWorker.GetCoinsFromFriends, which adds
/// Constants.REQUEST_COINS coins a friend on success; the window then closes.
/// </summary>
public class GoodiesCoinsFromFriendsWindow : FriendsListWindow
{
    public GameObject NotFound;
    public tk2dUIItem AskButton;

    private void Start()
    {
        SocialWorker worker = AppController.GetInstance().SocialWorker;
        List<SocialProfile> friends = new List<SocialProfile>();
        foreach (string id in ViralController.GetFriendsWithCoin())
        {
            SocialProfile friend = worker.GetFriendSocialProfile(id);
            if (friend != null)
            {
                friends.Add(friend);
            }
        }
        ShowFriends(friends);
        NotFound.SetActive(_nodes.Count == 0);
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        AskButton.OnClickUIItem += new Action<tk2dUIItem>(OnAskClick);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        AskButton.OnClickUIItem -= new Action<tk2dUIItem>(OnAskClick);
        AppController.GetInstance().SocialWorker.OnGetCoinsFromFriendFinished -= OnAsked;
    }

    private void OnAskClick(tk2dUIItem obj)
    {
        if (_sending || _selected.Count == 0)
        {
            return;
        }
        FillData(LangElement.CoinsFromFriendsTitle, LangElement.CoinsFriendNotificationMessage);
        SocialWorker worker = AppController.GetInstance().SocialWorker;
        worker.OnGetCoinsFromFriendFinished += OnAsked;
        worker.GetCoinsFromFriends(_data);
    }

    private void OnAsked(bool success, InviteData data)
    {
        AppController.GetInstance().SocialWorker.OnGetCoinsFromFriendFinished -= OnAsked;
        Finish(success);
    }
}
