using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Invites friends to the game: lists up to 50 invitable friends (a FriendInviteNode each, cloned
/// from NodeTemplate under NodesRoot, NodeStep apart), all selected at first, or those Init's data
/// names. A node's button toggles it (its child "Check", when it has one, shows the selection),
/// Select all selects all or none, Invite sends the invite for the selection through
/// SocialWorker.Invite. The window then closes and raises OnInviteFriendsFinished once with the
/// result (false when closed by the exit button). Opens without Init and when logged out (the
/// list is then empty and the invite logs in first).
/// </summary>
public class GoodiesInviteWindow : BaseWindow
{
	public FriendInviteNode NodeTemplate;
	public Transform NodesRoot;
	public Vector3 NodeStep = new Vector3(0, -70, 0);
	public tk2dUIItem SelectAllButton;
	public tk2dUIItem InviteButton;
	public tk2dUIItem exitButton;

	public event Action<bool, InviteData> OnInviteFriendsFinished;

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
		List<SocialProfile> friends = AppController.GetInstance().SocialWorker.Get50InvitableFriends();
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
	}

	private void OnEnable()
	{
		SelectAllButton.OnClickUIItem += new Action<tk2dUIItem>(OnSelectAllClick);
		InviteButton.OnClickUIItem += new Action<tk2dUIItem>(OnInviteClick);
		exitButton.OnClickUIItem += new Action<tk2dUIItem>(OnExitClick);
	}

	private void OnDisable()
	{
		SelectAllButton.OnClickUIItem -= new Action<tk2dUIItem>(OnSelectAllClick);
		InviteButton.OnClickUIItem -= new Action<tk2dUIItem>(OnInviteClick);
		exitButton.OnClickUIItem -= new Action<tk2dUIItem>(OnExitClick);
	}

	private void Toggle(FriendInviteNode node)
	{
		SetSelected(node, !_selected.Contains(node.GetId()));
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

	private void OnSelectAllClick(tk2dUIItem obj)
	{
		bool select = _selected.Count < _nodes.Count;
		foreach (FriendInviteNode node in _nodes)
		{
			SetSelected(node, select);
		}
	}

	private void OnInviteClick(tk2dUIItem obj)
	{
		if (_sending || _finished)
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
			_data.Title = LangManager.GetText(LangElement.InviteWindowHeader);
		}
		if (string.IsNullOrEmpty(_data.Message))
		{
			_data.Message = LangManager.GetText(LangElement.InviteWindowInviteMessage);
		}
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
		if (OnInviteFriendsFinished != null)
		{
			OnInviteFriendsFinished(success, _data);
		}
	}
}
