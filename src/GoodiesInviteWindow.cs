using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Invites friends to the game: lists up to 50 invitable friends (FriendsListWindow), Invite sends
/// the invite for the selection through SocialWorker.Invite. The window then closes and raises
/// OnInviteFriendsFinished once with the result (false when closed by the exit button). Opens
/// without Init and when logged out (the list is then empty and the invite logs in first).
/// </summary>
public class GoodiesInviteWindow : FriendsListWindow
{
    public tk2dUIItem SelectAllButton;
    public tk2dUIItem InviteButton;

    public event Action<bool, InviteData> OnInviteFriendsFinished;

    private void Start()
    {
        ShowFriends(AppController.GetInstance().SocialWorker.Get50InvitableFriends());
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        SelectAllButton.OnClickUIItem += new Action<tk2dUIItem>(OnSelectAllClick);
        InviteButton.OnClickUIItem += new Action<tk2dUIItem>(OnInviteClick);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        SelectAllButton.OnClickUIItem -= new Action<tk2dUIItem>(OnSelectAllClick);
        InviteButton.OnClickUIItem -= new Action<tk2dUIItem>(OnInviteClick);
    }

    private void OnInviteClick(tk2dUIItem obj)
    {
        if (_sending || _finished)
        {
            return;
        }
        FillData(LangElement.InviteWindowHeader, LangElement.InviteWindowInviteMessage);
        SocialWorker worker = AppController.GetInstance().SocialWorker;
        worker.OnInviteFinished += OnInviteFinished;
        worker.Invite(_data);
    }

    private void OnInviteFinished(bool success, InviteData data)
    {
        AppController.GetInstance().SocialWorker.OnInviteFinished -= OnInviteFinished;
        _sending = false;
        Finish(success);
    }

    protected override void OnFinished(bool success)
    {
        if (OnInviteFriendsFinished != null)
        {
            OnInviteFriendsFinished(success, _data);
        }
    }
}
