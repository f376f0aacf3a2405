using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the windows that list friends to send a request to: a FriendInviteNode a friend, cloned
/// from NodeTemplate under NodesRoot, NodeStep apart, all selected at first, or those Init's data
/// names. A node's button toggles it (its child "Check", when it has one, shows the selection),
/// select all selects all or none. Finish closes the window once with the result (false when
/// closed by the exit button).
/// </summary>
public class FriendsListWindow : BaseWindow
{
    public FriendInviteNode NodeTemplate;
    public Transform NodesRoot;
    public Vector3 NodeStep = new Vector3(0, -70, 0);
    public tk2dUIItem exitButton;

    protected InviteData _data = new InviteData();
    protected readonly List<FriendInviteNode> _nodes = new List<FriendInviteNode>();
    protected readonly HashSet<string> _selected = new HashSet<string>();
    protected bool _sending;
    protected bool _finished;

    public void Init(InviteData data)
    {
        if (data != null)
        {
            _data = data;
        }
    }

    protected void ShowFriends(List<SocialProfile> friends)
    {
        NodeTemplate.gameObject.SetActive(false);
        List<string> preselected = new List<string>(_data.UserIds);
        for (int i = 0; i < friends.Count; i++)
        {
            FriendInviteNode node = NodeTemplate.CloneAt(NodesRoot, NodeStep, i);
            node.Load(friends[i]);
            node.ActionButton.OnClickUIItem += (tk2dUIItem item) => Toggle(node);
            _nodes.Add(node);
            SetSelected(node, preselected.Count == 0 || preselected.Contains(node.GetId()));
        }
        OnSelectionChanged();
    }

    protected virtual void OnEnable()
    {
        exitButton.OnClickUIItem += new Action<tk2dUIItem>(OnExitClick);
    }

    protected virtual void OnDisable()
    {
        exitButton.OnClickUIItem -= new Action<tk2dUIItem>(OnExitClick);
    }

    protected virtual void OnSelectionChanged()
    {
    }

    private void Toggle(FriendInviteNode node)
    {
        SetSelected(node, !_selected.Contains(node.GetId()));
        OnSelectionChanged();
    }

    private void SetSelected(FriendInviteNode node, bool selected)
    {
        if (selected)
        {
            _selected.Add(node.GetId());
        }
        else
        {
            _selected.Remove(node.GetId());
        }
        Transform check = node.transform.Find("Check");
        if (check != null)
        {
            check.gameObject.SetActive(selected);
        }
    }

    protected void OnSelectAllClick(tk2dUIItem obj)
    {
        bool select = _selected.Count < _nodes.Count;
        foreach (FriendInviteNode node in _nodes)
        {
            SetSelected(node, select);
        }
        OnSelectionChanged();
    }

    // The request goes to the selection, in list order, with this title and message unless Init's data brings its own.
    protected void FillData(LangElement title, LangElement message)
    {
        _sending = true;
        List<string> ids = new List<string>();
        foreach (FriendInviteNode node in _nodes)
        {
            if (_selected.Contains(node.GetId()))
            {
                ids.Add(node.GetId());
            }
        }
        _data.UserIds = ids.ToArray();
        if (string.IsNullOrEmpty(_data.Title))
        {
            _data.Title = LangManager.GetText(title);
        }
        if (string.IsNullOrEmpty(_data.Message))
        {
            _data.Message = LangManager.GetText(message);
        }
    }

    private void OnExitClick(tk2dUIItem obj)
    {
        Finish(false);
    }

    protected void Finish(bool success)
    {
        if (_finished)
        {
            return;
        }
        _finished = true;
        OnWindowClose();
        OnFinished(success);
    }

    protected virtual void OnFinished(bool success)
    {
    }
}
