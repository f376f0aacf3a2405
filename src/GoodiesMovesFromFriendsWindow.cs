using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Asks friends who play for moves: lists the in-app friends (a FriendInviteNode each, cloned
/// from NodeTemplate under NodesRoot, NodeStep apart; NotFound shows when there are none), all
/// selected at first, or those Init's data names. A node's button toggles it (its child "Check",
/// when it has one, shows the selection), Select all selects all or none, SelectedText counts the
/// selection, Ask sends the app request through SocialWorker.SendAppRequest. The window then
/// closes and raises OnAppRequestFinished once with the result (false when closed by the exit
/// button).
/// </summary>
public class GoodiesMovesFromFriendsWindow : BaseWindow
{
	public FriendInviteNode NodeTemplate;
	public Transform NodesRoot;
	public Vector3 NodeStep = new Vector3(0, -70, 0);
	public GameObject NotFound;
	public TextMeshController SelectedText;
	public tk2dUIItem SelectAllButton;
	public tk2dUIItem AskButton;
	public tk2dUIItem exitButton;

	public event Action<bool, InviteData> OnAppRequestFinished;

	private InviteData _data = new InviteData();
	private readonly List<FriendInviteNode> _nodes = new List<FriendInviteNode>();
	private readonly HashSet<string> _selected = new HashSet<string>();
	private bool _sending;
	private bool _finished;

	public void Init(InviteData data)
	{
		if (data != null)
		{
			_data = data;
		}
	}

	private void Start()
	{
		NodeTemplate.gameObject.SetActive(false);
		List<SocialProfile> friends = AppController.GetInstance().SocialWorker.GetAppFriends();
		List<string> preselected = new List<string>(_data.UserIds);
		for (int i = 0; i < friends.Count; i++)
		{
			FriendInviteNode node = Instantiate(NodeTemplate) as FriendInviteNode;
			node.transform.parent = NodesRoot;
			node.transform.localPosition = NodeTemplate.transform.localPosition + NodeStep * i;
			node.gameObject.SetActive(true);
			node.Load(friends[i]);
			node.ActionButton.OnClickUIItem += (tk2dUIItem item) => Toggle(node);
			_nodes.Add(node);
			SetSelected(node, preselected.Count == 0 || preselected.Contains(node.GetId()));
		}
		NotFound.SetActive(friends.Count == 0);
		RefreshSelectedText();
	}

	private void OnEnable()
	{
		SelectAllButton.OnClickUIItem += new Action<tk2dUIItem>(OnSelectAllClick);
		AskButton.OnClickUIItem += new Action<tk2dUIItem>(OnAskClick);
		exitButton.OnClickUIItem += new Action<tk2dUIItem>(OnExitClick);
	}

	private void OnDisable()
	{
		SelectAllButton.OnClickUIItem -= new Action<tk2dUIItem>(OnSelectAllClick);
		AskButton.OnClickUIItem -= new Action<tk2dUIItem>(OnAskClick);
		exitButton.OnClickUIItem -= new Action<tk2dUIItem>(OnExitClick);
	}

	private void Toggle(FriendInviteNode node)
	{
		SetSelected(node, !_selected.Contains(node.GetId()));
		RefreshSelectedText();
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

	// "3 friends", "1 friend".
	private void RefreshSelectedText()
	{
		LangElement word = _selected.Count == 1 ? LangElement.MovesFromFriendsWindowOneFriend : LangElement.MovesFromFriendsWindowMoreFriends;
		SelectedText.Text = _selected.Count + " " + LangManager.GetText(word);
		SelectedText.Commit();
	}

	private void OnSelectAllClick(tk2dUIItem obj)
	{
		bool select = _selected.Count < _nodes.Count;
		foreach (FriendInviteNode node in _nodes)
		{
			SetSelected(node, select);
		}
		RefreshSelectedText();
	}

	private void OnAskClick(tk2dUIItem obj)
	{
		if (_sending || _finished || _selected.Count == 0)
		{
			return;
		}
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
			_data.Title = LangManager.GetText(LangElement.BuyMovesWindowInviteTitle);
		}
		if (string.IsNullOrEmpty(_data.Message))
		{
			_data.Message = LangManager.GetText(LangElement.BuyMovesWindowInviteMessage);
		}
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

	private void OnExitClick(tk2dUIItem obj)
	{
		Finish(false);
	}

	private void Finish(bool success)
	{
		if (_finished)
		{
			return;
		}
		_finished = true;
		OnWindowClose();
		if (OnAppRequestFinished != null)
		{
			OnAppRequestFinished(success, _data);
		}
	}
}
