using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Asks friends who play for moves: lists the in-app friends (FriendsListWindow; NotFound shows
/// when there are none), SelectedText counts the selection, Ask sends the app request through
/// SocialWorker.SendAppRequest. The window then closes and raises OnAppRequestFinished once with
/// the result (false when closed by the exit button).
/// </summary>
public class GoodiesMovesFromFriendsWindow : FriendsListWindow
{
    public GameObject NotFound;
    public TextMeshController SelectedText;
    public tk2dUIItem SelectAllButton;
    public tk2dUIItem AskButton;

    public event Action<bool, InviteData> OnAppRequestFinished;

    private void Start()
    {
        List<SocialProfile> friends = AppController.GetInstance().SocialWorker.GetAppFriends();
        ShowFriends(friends);
        NotFound.SetActive(friends.Count == 0);
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        SelectAllButton.OnClickUIItem += new Action<tk2dUIItem>(OnSelectAllClick);
        AskButton.OnClickUIItem += new Action<tk2dUIItem>(OnAskClick);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        SelectAllButton.OnClickUIItem -= new Action<tk2dUIItem>(OnSelectAllClick);
        AskButton.OnClickUIItem -= new Action<tk2dUIItem>(OnAskClick);
    }

    // "3 friends", "1 friend".
    protected override void OnSelectionChanged()
    {
        LangElement word = _selected.Count == 1 ? LangElement.MovesFromFriendsWindowOneFriend : LangElement.MovesFromFriendsWindowMoreFriends;
        SelectedText.Text = _selected.Count + " " + LangManager.GetText(word);
        SelectedText.Commit();
    }

    private void OnAskClick(tk2dUIItem obj)
    {
        if (_sending || _finished || _selected.Count == 0)
        {
            return;
        }
        FillData(LangElement.BuyMovesWindowInviteTitle, LangElement.BuyMovesWindowInviteMessage);
        SocialWorker worker = AppController.GetInstance().SocialWorker;
        worker.OnAppRequestFinished += OnRequestFinished;
        worker.SendAppRequest(_data);
    }

    private void OnRequestFinished(bool success, InviteData data)
    {
        AppController.GetInstance().SocialWorker.OnAppRequestFinished -= OnRequestFinished;
        _sending = false;
        Finish(success);
    }

    protected override void OnFinished(bool success)
    {
        if (OnAppRequestFinished != null)
        {
            OnAppRequestFinished(success, _data);
        }
    }
}
