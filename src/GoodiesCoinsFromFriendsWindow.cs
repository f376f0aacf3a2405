using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Asks friends for coins: lists the in-app friends coins can still be asked of today
/// (ViralController), a FriendInviteNode each, cloned from NodeTemplate under NodesRoot, NodeStep
/// apart, all selected at first (a node's button toggles it, its child "Check" shows it); NotFound
/// shows when there are none. Ask sends the request through SocialWorker.GetCoinsFromFriends, which
/// adds Constants.REQUEST_COINS coins a friend on success; the window then closes.
/// </summary>
public class GoodiesCoinsFromFriendsWindow : BaseWindow
{
	public FriendInviteNode NodeTemplate;
	public Transform NodesRoot;
	public Vector3 NodeStep = new Vector3(0, -70, 0);
	public GameObject NotFound;
	public tk2dUIItem AskButton;
	public tk2dUIItem exitButton;

	private readonly List<FriendInviteNode> _nodes = new List<FriendInviteNode>();
	private readonly HashSet<string> _selected = new HashSet<string>();
	private bool _sending;

	private void Start()
	{
		NodeTemplate.gameObject.SetActive(false);
		SocialWorker worker = AppController.GetInstance().SocialWorker;
		foreach (string id in ViralController.GetFriendsWithCoin())
		{
			SocialProfile friend = worker.GetFriendSocialProfile(id);
			if (friend == null)
			{
				continue;
			}
			FriendInviteNode node = Instantiate(NodeTemplate) as FriendInviteNode;
			node.transform.parent = NodesRoot;
			node.transform.localPosition = NodeTemplate.transform.localPosition + NodeStep * _nodes.Count;
			node.gameObject.SetActive(true);
			node.Load(friend);
			node.ActionButton.OnClickUIItem += (tk2dUIItem item) => SetSelected(node, !_selected.Contains(node.GetId()));
			_nodes.Add(node);
			SetSelected(node, true);
		}
		NotFound.SetActive(_nodes.Count == 0);
	}

	private void OnEnable()
	{
		AskButton.OnClickUIItem += new Action<tk2dUIItem>(OnAskClick);
		exitButton.OnClickUIItem += new Action<tk2dUIItem>(OnExitClick);
	}

	private void OnDisable()
	{
		AskButton.OnClickUIItem -= new Action<tk2dUIItem>(OnAskClick);
		exitButton.OnClickUIItem -= new Action<tk2dUIItem>(OnExitClick);
		AppController.GetInstance().SocialWorker.OnGetCoinsFromFriendFinished -= OnAsked;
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

	private void OnAskClick(tk2dUIItem obj)
	{
		if (_sending || _selected.Count == 0)
		{
			return;
		}
		_sending = true;
		InviteData data = new InviteData();
		data.UserIds = new List<string>(_selected).ToArray();
		data.Title = LangManager.GetText(LangElement.CoinsFromFriendsTitle);
		data.Message = LangManager.GetText(LangElement.CoinsFriendNotificationMessage);
		SocialWorker worker = AppController.GetInstance().SocialWorker;
		worker.OnGetCoinsFromFriendFinished += OnAsked;
		worker.GetCoinsFromFriends(data);
	}

	private void OnAsked(bool success, InviteData data)
	{
		AppController.GetInstance().SocialWorker.OnGetCoinsFromFriendFinished -= OnAsked;
		OnWindowClose();
	}

	private void OnExitClick(tk2dUIItem obj)
	{
		OnWindowClose();
	}
}
