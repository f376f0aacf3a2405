/*
 * Shows the player's app friends four at a time in a strip that scrolls one step per arrow press,
 * plus an avatar of a random friend that changes every three seconds. Start builds the data list,
 * pads it to at least four entries, and LoadNodes fills the four nodes from _viewIndex, tinting
 * each arrow white or DisabledColor depending on whether it can still move. Presses on any friend
 * node or on the random avatar share one action, which checks internet, then login, then opens the
 * invite window for Facebook. Handlers are attached in OnEnable and removed in OnDisable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FriendPanel : MonoBehaviour
{
    public FriendNode[] Nodes;
    public tk2dUIItem ButtonRight;
    public tk2dUIItem ButtonLeft;

    /// <summary>
    /// After Start this holds at least four entries, which LoadNodes relies on when indexing
    /// _viewIndex + 3.
    /// </summary>
    private List<FriendNodeData> _currentData;
    /// <summary>
    /// Index of the first shown entry, kept between 0 and Count - 4 by ListRight and ListLeft.
    /// </summary>
    private int _viewIndex;

    public Renderer RandomPersonAvatar;
    public GameObject DefaultAvatar;

    public tk2dUIItem RandomFriendButton;

    public tk2dSprite ButtonRightGraphics;
    public tk2dSprite ButtonLeftGraphics;

    public Color DisabledColor;

	/// <summary>
	/// Uid of the random friend last requested. Loaded avatars with any other id are ignored by
	/// OnAvatarLoaded.
	/// </summary>
	private string _uid;

    void Start()
    {
        _currentData = new List<FriendNodeData>();
        var worker = AppController.GetInstance().SocialWorker;
        foreach (var friend in worker.GetAppFriends())
        {
            var progress = worker.GetFriendProgress(friend.Uid);
            // The level counts across seasons and starts at 1: season 0, level 0 gives 1, and each
            // season adds MAX_LEVEL_IN_SEASON. A friend with no progress gets 0, which the node
            // shows as blank.
            _currentData.Add(new FriendNodeData { Name = friend.Name, PictureUrl = friend.PictureUrl, Level = progress == null ? 0 : progress.season * Constants.MAX_LEVEL_IN_SEASON + progress.level + 1, profile = friend });
        }
        if (_currentData.Count < 4)
        {
            // For example, one friend gives an offset of 3, so three empty entries are appended
            // and the list holds 4.
            var offset = 4 - _currentData.Count;
            for (int i = 0; i < offset; i++)
            {
                var emptyData = new FriendNodeData();
                _currentData.Add(emptyData);
            }
        }

        StartCoroutine(ChangeRandomAvatar());
        LoadNodes();
    }

    void LoadNodes()
    {
        // With 6 entries, the right arrow stays white for _viewIndex 0 and 1. At 2 the slots show
        // entries 2 to 5 and the arrow turns DisabledColor.
        if (_viewIndex + 4 < _currentData.Count)
        {
            ButtonRightGraphics.color = Color.white;
        }
        else
        {
            ButtonRightGraphics.color = DisabledColor;
        }

        if (_viewIndex > 0)
        {
            ButtonLeftGraphics.color = Color.white;
        }
        else
        {
            ButtonLeftGraphics.color = DisabledColor;
        }

        // Assumes Nodes has at least four elements and the list has at least _viewIndex + 4
        // entries.
        for (int i = 0; i < 4; i++)
        {
            var realIndex = i + _viewIndex;
            Nodes[i].Load(_currentData[realIndex]);
        }
    }

    private void RefreshNodeCoins()
    {
        for (int i = 0; i < 4; i++)
        {
            Nodes[i].RefreshCoin();
        }
    }

    private void OnEnable()
    {
        ButtonRight.OnClickUIItem += OnButtonRightPressed;
        ButtonLeft.OnClickUIItem += OnButtonLeftPressed;

        foreach (var node in Nodes)
        {
            node.Button.OnClickUIItem += OnFriendButtonPressed;
        }

        AppController.GetInstance().OnApplicationUnpause += RefreshNodeCoins;
        AppController.GetInstance().AvatarLoader.OnAvatarLoaded += OnAvatarLoaded;
        RandomFriendButton.OnClickUIItem += OnRandomFriendButtonPressed;
    }

	private void OnDisable()
	{
        ButtonRight.OnClickUIItem -= OnButtonRightPressed;
        ButtonLeft.OnClickUIItem -= OnButtonLeftPressed;

        foreach (var node in Nodes)
        {
            node.Button.OnClickUIItem -= OnFriendButtonPressed;
        }

        AppController.GetInstance().OnApplicationUnpause -= RefreshNodeCoins;
        AppController.GetInstance().AvatarLoader.OnAvatarLoaded -= OnAvatarLoaded;
        RandomFriendButton.OnClickUIItem -= OnRandomFriendButtonPressed;
	}

    /// <summary>
    /// The tapped node is not looked at, so every slot, filled or empty, leads to the same invite
    /// flow.
    /// </summary>
    private void OnFriendButtonPressed(tk2dUIItem obj)
    {
        EmptyAvatarAction();
    }

    private void OnButtonRightPressed(tk2dUIItem obj)
    {
        ListRight();
    }

    private void OnButtonLeftPressed(tk2dUIItem obj)
    {
        ListLeft();
    }

    void ListRight()
    {
        if (_viewIndex + 4 < _currentData.Count)
        {
            _viewIndex++;
            LoadNodes();
        }
    }

    void ListLeft()
    {
        if (_viewIndex > 0)
        {
            _viewIndex--;
            LoadNodes();
        }
    }

    /// <summary>
    /// Every three seconds, asks the social worker for a random friend and requests that friend's
    /// avatar. The picture is applied later in OnAvatarLoaded. When there is no friend, the default
    /// avatar is shown instead.
    /// </summary>
    IEnumerator ChangeRandomAvatar()
    {
        while (true)
        {
            var profile = AppController.GetInstance().SocialWorker.GetRandomizedFriend();
            if (profile != null)
            {
                AppController.GetInstance().AvatarLoader.LoadAvatar(profile.PictureUrl, profile.Uid, false);
				_uid = profile.Uid;
            }
            else
            {
                RandomPersonAvatar.enabled = false;
                DefaultAvatar.SetActive(true);
            }

            yield return new WaitForSeconds(3);
        }
    }

    private void OnAvatarLoaded(LoadedAvatarData data)
    {
		if (_uid == data.Id && data.Texture != null)
        {
            RandomPersonAvatar.enabled = true;
            RandomPersonAvatar.material.mainTexture = data.Texture;
			DefaultAvatar.SetActive(false);
        }
    }

    private void EmptyAvatarAction()
    {
        // Order of checks: offline opens an info window; not logged in starts a login and stops;
        // logged in with Facebook opens the invite window. Any other network type does nothing.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            var window = AppController.GetInstance().WindowsController.ShowWindow(WindowType.Info) as InfoWindow;
            window.Init(LangElement.NoInternetHeader, LangElement.NoInternetMessage);
        }
        else
        {
            var socialWorker = AppController.GetInstance().SocialWorker;
            if (!socialWorker.IsLogined())
            {
                socialWorker.LoginAnyPlace();
                return;
            }

            if (socialWorker.GetCurrentType() == SocialNetworkType.Facebook)
            {
                AppController.GetInstance().WindowsController.ShowWindow(WindowType.InviteFriends);
            }
        }
    }

    void OnRandomFriendButtonPressed(tk2dUIItem obj)
    {
        EmptyAvatarAction();
    }

}
