/*
 * Handles social-network login, friend lists, friend leaderboards and social actions (wall posts,
 * invites, app requests, live and coin requests), linking the Integration layer, the game server
 * through ServerConnector, local storage and analytics. Init must run first, because it loads the
 * saved social data and creates the lists and helpers the other methods read. Login is a chain of
 * callbacks: network login, in-app friends, invitable friends, server player data and season
 * progress, and friends' progress; it ends by saving the social data and invoking the caller's
 * callback, and any failing step goes to OnLoginQueryFailed instead. Most social actions share one
 * shape: report no internet, act at once when a session is live, or otherwise pick a network, log
 * in and then act. Results reach callers through callbacks, or through the public events, which
 * fire only when they have subscribers.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

public class SocialWorker : MonoBehaviour
{
	
	/// <summary>
	/// Negative result codes this class writes into responses itself, next to the codes that come
	/// from Integration; callers compare Code against both sets.
	/// </summary>
	public const int CODE_NO_INTERNET = -99;
    public const int CODE_USER_CANCEL = -101;
    public const int CODE_ALREADY_SYNC = -103;

    public SocialNetworkType LastNetwork;
    /// <summary>
    /// Game-server client. It is not created here, so it must be assigned before any login, sync or
    /// friends request reaches it.
    /// </summary>
    public ServerConnector ServerConnector;

	/// <summary>
	/// Saved login state (network type, user id, access token), loaded in Init and written back
	/// after a successful login and after logout; all three helpers receive it in Init.
	/// </summary>
	private SocialData _socialData;
	/// <summary>
	/// Friends who already play, replaced by the in-app friends request during login. Their Uids
	/// are the ids sent in every friends request to the server.
	/// </summary>
	private List<SocialProfile> _appFriends;
	private List<FriendScoreData> _friendsScore;
	/// <summary>
	/// Friends who can be invited: the not-in-app friends list, with entries matching in-app
	/// friends removed.
	/// </summary>
	private List<SocialProfile> _invitableFriends;
	/// <summary>
	/// Profile of the logged-in user, read again from Integration after the server steps of login
	/// and set to null on logout.
	/// </summary>
	private SocialProfile _userProfile;
    /// <summary>
    /// Set in OnServerAuthFinished when the network or the user id differs from the last stored
    /// one, and cleared when the progress sync replies.
    /// </summary>
    private bool socialProfileChanged;

	/// <summary>
	/// Holds friends' progress entries merged from server replies; cleaned on logout.
	/// </summary>
	private SocialDataHolder _socialDataHolder;

    /// <summary>
    /// Created empty in Init and given to the messages helper; RefreshData passes this same list to
    /// ViralController after the helper refreshes from the server mail.
    /// </summary>
    private List<ServerDataModel.MailPrize> _socialMessages;
    /// <summary>
    /// Read from outside through IsSyncStarted.
    /// </summary>
    private bool _isSyncStarted;

    /// <summary>
    /// Each helper gets this component and _socialData in Init.
    /// </summary>
    private LiveRequestsHelper _requestHelper;
    private SocialMessagesHelper _messagesHelper;
    private CoinsRequestsHelper _coinHelper;




    /// <summary>
    /// Every event is raised only after a null check, so each fires only while at least one handler
    /// is attached.
    /// </summary>
    public event Action OnLogoutFinished;
	public event Action<bool,PostWallData> OnPostFinished;
	public event Action<FriendScoreData> OnFriendScoreRequestFinished;
	public event Action<bool, InviteData> OnInviteFinished;
    public event Action<bool, InviteData> OnInviteWindowFinished;
    public event Action<bool, InviteData> OnAppRequestFinished;
    public event Action<bool, InviteData> OnAppRequestWindowFinished;
    /// <summary>
    /// Receives the number of user ids the request went to, or 0 when any step failed.
    /// </summary>
    public event Action<int> OnLiveRequestSendFinished;
    public event Action<int, bool> OnConsumeMessageFinished;
    public event Action<bool> OnConsumeMessagePackFinished;
    public event Action<bool, InviteData> OnGetCoinsFromFriendFinished;

    /// <summary>
    /// Receives true only when the sync login ended with Integration.CODE_SUCCESS.
    /// </summary>
    public event Action<bool> OnServerSyncFinished;

//Init>>==========================================================================================//Login Tools>>
	public void Init()
	{
		// Must run before any other method, because the lists, holders and helpers used everywhere
		// are created here.
		Integration.Init();
		_socialData = PlayerPrefsSaver.ReadSocialData();
		_appFriends = new List<SocialProfile>();
        _friendsScore = new List<FriendScoreData>();
		_invitableFriends = new List<SocialProfile>();
		_socialDataHolder = new SocialDataHolder();

        // Loads the stored friends' progress into the holder's container, which GetContainer and
        // GetFriendProgress read later.
        _socialDataHolder.ReadData();

        _socialMessages = new List<ServerDataModel.MailPrize>();

        _messagesHelper = new SocialMessagesHelper();
        _messagesHelper.Init(this, _socialData,_socialMessages);

        _requestHelper = new LiveRequestsHelper();
        _coinHelper = new CoinsRequestsHelper();
        _requestHelper.Init(this, _socialData);
        _coinHelper.Init(this, _socialData);

        // Sets the close-button label of WebViewObject; Login sets it again before each login
        // attempt.
        WebViewObject.ExitButtonLabel = LangManager.GetText(LangElement.ButtonLabelClose);
	}

	/// <summary>
	/// Starts a login on the given network; callback gets a LoginResponse whose Code is
	/// Integration.CODE_SUCCESS only if every step of the chain succeeded. With sync set, a call
	/// made while a sync is running is rejected with CODE_ALREADY_SYNC before any network work.
	/// Without internet the callback gets CODE_NO_INTERNET at once.
	/// </summary>
	public void Login(SocialNetworkType type, Action<LoginResponse> callback, bool sync = false)
	{
        WebViewObject.ExitButtonLabel = LangManager.GetText(LangElement.ButtonLabelClose);
        if (IsInternet())
        {
            if (sync)
            {
                // Only one sync login can run at a time. The flag is cleared in StartSync's
                // callback, except for this rejection, so StartSync must remain the only path that
                // passes sync = true.
                if (_isSyncStarted)
                {
                    var response = new LoginResponse();
                    response.Text = "syncronization already started";
                    response.Code = CODE_ALREADY_SYNC;
                    Debug.Log("syncronization already started");
                    OnLoginQueryFailed(callback, response, sync);
                    return;
                }
                _isSyncStarted = true;                
            }
            
            // The opening-form event is sent only when the saved social data has no network type,
            // that is, before the first login and again after a logout.
            if (!WasLoginedBefore())
            {
                SendStartLoginEvent(type);
            }


            // The Integration reply enters the chain at OnLoginFinished, and the closure carries
            // the caller's callback and sync flag along.
            Integration.Login(new LoginOptions
            {
                SocialNetwork = type,
            },
                                           (LoginResponse response) => OnLoginFinished(response, callback, sync)); //FIRST 

            
        }
        else
		{
            // Offline path: the failure handling runs at once, and _isSyncStarted is not set on
            // this path.
            var response = new LoginResponse();
            response.Text = "No internet";
            response.Code = CODE_NO_INTERNET;

            OnLoginQueryFailed(callback, response, sync);
		}
	}

    /// <summary>
    /// Reports that the login form opened, with a short label for each network; any other network
    /// type returns before anything is sent.
    /// </summary>
    private void SendStartLoginEvent(SocialNetworkType type)
    {
        AppController controller = AppController.GetInstance();
        AnalyticsEvent ev = new AnalyticsEvent();

        ev.event_id = "10.18";
        ev.event_name = "auth-openform";
        ev.event_category = "system";
        ev.event_label = string.Empty;

        switch (type)
        {
            case SocialNetworkType.Facebook:
                ev.event_label = "fb";
                break;
            case SocialNetworkType.OK:
                ev.event_label = "ok";
                break;
            case SocialNetworkType.VK:
                ev.event_label = "vk";
                break;
            default:
                return;
        }

        ev.screen = "social";
        controller.AnalyticsSender.SendEvent(ev);
    }

    /// <summary>
    /// Reports a failed login, using the response text as the label.
    /// </summary>
    private void SendLoginFailEvent(string text)
    {
        AnalyticsEvent ev = new AnalyticsEvent();
        ev.event_id = "10.19";
        ev.event_name = "auth-fail";
        ev.event_category = "system";
        ev.event_label = text;
        ev.screen = "social";
        AppController.GetInstance().AnalyticsSender.SendEvent(ev);
    }

    /// <summary>
    /// Reports the first successful authorization, with the auth reward as coin operations. The
    /// switch overwrites the initial label, so the label is only the network code, and unsupported
    /// types send nothing.
    /// </summary>
    private void SendFirstLoginEvent(LoginResponse loginResponse)
    {
        AppController controller = AppController.GetInstance();
        AnalyticsEvent ev = new AnalyticsEvent();

        ev.event_id = "10.26";
        ev.event_name = "auth-pass-first";
        ev.event_category = "app gift";
        ev.event_label = "ssc via ";

        switch (loginResponse.Type)
        {
            case SocialNetworkType.Facebook:
                ev.event_label = "fb";
                break;
            case SocialNetworkType.OK:
                ev.event_label = "ok";
                break;
            case SocialNetworkType.VK:
                ev.event_label = "vk";
                break;
            default:
                return;
        }

        ev.screen = "authorization";
        ev.coin_operations = Constants.AUTH_REWARD;

        controller.AnalyticsSender.SendEvent(ev);
    }
    
    /// <summary>
    /// Lets the user pick a network in the auth window, then logs in with a callback that ignores
    /// the result; picking None does nothing.
    /// </summary>
    public void LoginAnyPlace()
    {
        var win = AppController.GetInstance().WindowsController.ShowWindow(WindowType.Auth) as AuthWindow;
        win.Init((result) =>
        {
            if (result != SocialNetworkType.None)
            {
                Login(result, EmptyLoginCallback);
            }
        });
    }

    private void EmptyLoginCallback(LoginResponse response) { }

    //======================================================>
    private void OnLoginFinished(LoginResponse loginResponse, Action<LoginResponse> callback, bool sync = false)
	{
        // NeverLoginedBefore is checked before the response code, so the first-login event is sent
        // whenever no user id is stored yet. It has to run here, before
        // OnFriendsDataRefreshFinished stores the new id.
        if (NeverLoginedBefore())
        {
            SendFirstLoginEvent(loginResponse);
        }
        // Continues in a coroutine so the asset unload can finish before the friends requests
        // start.
        StartCoroutine(LoginIenumerator(loginResponse, callback, sync));       
	}

    /// <summary>
    /// Yielding the AsyncOperation suspends the coroutine until the unload completes.
    /// </summary>
    private System.Collections.IEnumerator LoginIenumerator(LoginResponse loginResponse, Action<LoginResponse> callback, bool sync = false)
    {
        yield return Resources.UnloadUnusedAssets();
        yield return null; //need pause for unloading;

        // Internet is checked again because frames have passed since the login reply; being
        // offline replaces even a success code with CODE_NO_INTERNET.
        if (IsInternet())
        {
            if (loginResponse.Code == Integration.CODE_SUCCESS)
            {
                var options = new GetFriendsOptions();
                options.InApp = true;

                              // Second step of the chain: request the friends who already use the
                              // app.
                              GetFriends(options,(FriendsListResponse inAppFriends) => OnGetAppFriendsFinished(inAppFriends, callback, loginResponse, sync));
            }
            else
            {
                OnLoginQueryFailed(callback, loginResponse, sync);
            }
        }
        else
        {
            loginResponse.Code = CODE_NO_INTERNET;
            OnLoginQueryFailed(callback, loginResponse, sync);
        }        
    }
    //======================================================>
    private void OnGetAppFriendsFinished(FriendsListResponse friendsListResponse, Action<LoginResponse> callback, LoginResponse loginResponse, bool sync = false)
    {
        // Each step checks connectivity again and copies a failing request's code into
        // loginResponse, so the caller sees the code of the step that failed.
        if (IsInternet()) //second
        {
            if (friendsListResponse.Code == Integration.CODE_SUCCESS)
            {
                SendAppFriendReadyEvent();
                Debug.Log("OnGetAppFriendsFinished");
                // The in-app list is replaced only on success; on failure the earlier list is
                // kept.
                _appFriends = friendsListResponse.FriendsList;
                // Third step: the full friends list, which is then reduced to those not yet
                // playing.
                var options = new GetFriendsOptions();
                options.InApp = false;

                              GetFriends(options,(FriendsListResponse invFriends) => OnGetInvFriendsFinished(invFriends, callback, loginResponse, sync));
            }
            else
            {
                loginResponse.Code = friendsListResponse.Code;
                OnLoginQueryFailed(callback, loginResponse, sync);
            }
        }
        else
        {
            loginResponse.Code = CODE_NO_INTERNET;
            OnLoginQueryFailed(callback, loginResponse, sync);
        }
    }
    //=======================================================>
    private void OnGetInvFriendsFinished(FriendsListResponse invFriends, Action<LoginResponse> callback, LoginResponse loginResponse, bool sync = false)
    {
        if (IsInternet())//third
        {
            if (invFriends.Code == Integration.CODE_SUCCESS)
            {
                SendAllFriendReadyEvent();

                // Removes entries whose Uid matches an app friend's Uid from the response's own
                // list, and that list is then kept as _invitableFriends.
                foreach (var i in _appFriends)
                {
                    for (int j = 0; j < invFriends.FriendsList.Count; j++)
                    {
                        if (i.Uid == invFriends.FriendsList[j].Uid)
                        {
                            Debug.Log(i.Name);
                            invFriends.FriendsList.Remove(invFriends.FriendsList[j]);
                        }
                    }
                }

                _invitableFriends = invFriends.FriendsList;
                // Fourth step: server player data and season progress. Its boolean result decides
                // whether the friends' progress step runs.
                RefreshData(loginResponse, (dataRefreshed) => OnRefreshDataFinihed(dataRefreshed, loginResponse, callback, sync));
            }
            else
            {
                loginResponse.Code = invFriends.Code;
                OnLoginQueryFailed(callback, loginResponse, sync);
            }
        }
        else
        {
            loginResponse.Code = CODE_NO_INTERNET;
            OnLoginQueryFailed(callback, loginResponse, sync);
        }
    }
    //======================================================>
    private void OnRefreshDataFinihed(bool dataRefreshed, LoginResponse loginResponse, Action<LoginResponse> callback, bool sync = false)
    {
        // The profile is read from Integration before the result is checked, so it is current even
        // on failure.
        _userProfile = Integration.GetUserProfile();
        if (dataRefreshed)
        {
            Debug.Log("OnRefreshDataFinihed");
            RefreshFriendData(loginResponse, (success) => OnFriendsDataRefreshFinished(success, loginResponse, callback, sync));
        }
        else
        {
            // The fixed code -11 is used when the server data steps fail, because those steps
            // return only a boolean.
            loginResponse.Code = -11;
            OnLoginQueryFailed(callback, loginResponse, sync);
        }
    }
    //======================================================>
    private void OnLoginQueryFailed(Action<LoginResponse> callback, LoginResponse response, bool sync)
    {
        // Only for a non-sync login that left Integration logged in: if no network is saved, the
        // session is logged out first and the callback runs once logout finishes; otherwise the
        // callback runs at once and the session stays live.
        if (Integration.IsLogined() && !sync)
        {
            if (!WasLoginedBefore())
            {
                Logout(() => callback.Invoke(response));
            }
            else
            {
                callback.Invoke(response);
            }
        }
        else
        {
            callback.Invoke(response);
        }
        // The fail event is sent right after the callback runs or the logout starts, on every
        // failure path, including CODE_ALREADY_SYNC rejections.
        SendLoginFailEvent(response.Text);
    }

    //===================================================================
    private void SendAppFriendReadyEvent()
    {
        // Reports that the in-app friends list arrived.
        AppController controller = AppController.GetInstance();
        AnalyticsEvent ev = new AnalyticsEvent();

        ev.event_id = "10.20";
        ev.event_name = "get-friends-in-app";
        ev.event_category = "system";
        ev.screen = "social";

        controller.AnalyticsSender.SendEvent(ev);
    }
    //======================================================>
    private void SendAllFriendReadyEvent()
    {
        // Reports that the full friends list arrived.
        AppController controller = AppController.GetInstance();
        AnalyticsEvent ev = new AnalyticsEvent();

        ev.event_id = "10.21";
        ev.event_name = "get-all-friends";
        ev.event_category = "system";
        ev.screen = "social";

        controller.AnalyticsSender.SendEvent(ev);
    }
    //======================================================>
    private void RefreshData(LoginResponse response, Action<bool> callback)
	{
        // Asks the server for the player's data using the network and user id from this login's
        // response, not the saved ones.
        ServerConnector.RequestSocialPlayerData(response.Type,response.UserId, (result) =>
        {
            if (result != null)
            {
                // A null result skips the mail refresh, and OnServerAuthFinished then reports
                // failure.
                _messagesHelper.RefreshList(result.user.mail.mail);
                ViralController.AddLivesMessages(_socialMessages);
            }
            OnServerAuthFinished(response, result, callback);
        });
	}
    //======================================================>
    private void RefreshFriendData(LoginResponse response, Action<bool> callback)
    {
        // This step reads _appFriends, so it must run after the in-app friends step.
        RequestFriendsProgress(response, callback);
    }
    //======================================================>
    private void OnFriendsDataRefreshFinished(bool success, LoginResponse loginResponse, Action<LoginResponse> callback, bool sync = false)
    {
        // Reached with the boolean result of the friends' progress step.
        Debug.Log("OnFriendsDataRefreshFinished");
        _userProfile = Integration.GetUserProfile();
        if (success)
        {
            // The first-login hook runs only while no user id is stored, so it must come before
            // UserId is assigned below.
            if (NeverLoginedBefore())
            {
                UserDataHolder.OnSucessLoginedFirstTime();
            }




            // The social data is cleared and rebuilt only after every step succeeded, so a failed
            // login leaves the earlier saved account in place.
            _socialData.Clear();
            _socialData.UserId = loginResponse.UserId;
            _socialData.Type = loginResponse.Type;
            _socialData.AccessToken = loginResponse.AccessToken;
            // Reports when at least three friends already play: 2 app friends report nothing, 3
            // do.
            if (_appFriends.Count >= 3)
            {
                ViralController.Report3FriendsInGame();
            }

            AppController.GetInstance().AnalyticsSender.AddSocialData(_userProfile,_appFriends.Count,
                                                                      _invitableFriends.Count);


            // After this write, WasLoginedBefore returns true and NeverLoginedBefore returns false
            // for later calls.
            PlayerPrefsSaver.WriteSocialData(_socialData);

            // Debug output only: one line listing each stored friend progress entry.
            var str = new System.Text.StringBuilder();
            str.AppendLine("social data container: ");
            str.Append("friends progress: ");
            foreach (var f in _socialDataHolder.Container.FriendProgressList)
            {
                str.AppendFormat("id {0} level: {1} season: {2}, ", f.Id, f.level, f.season);
            }
            Debug.Log(str.ToString());
            // OnServerAuthFinished compares these stored values on the next login to detect a
            // switched network or account.
            UserDataHolder.SetLastSocialType(_socialData.Type);
            UserDataHolder.SetLastSocialUserId(_socialData.UserId);
            UserDataHolder.WriteUserData();            

            // The callback gets the original login response, whose Code is still the success code
            // from Integration.
            callback.Invoke(loginResponse);
        }
        else
        {
            loginResponse.Code = -11;
            OnLoginQueryFailed(callback, loginResponse, sync);
        }
    }
    //======================================================>
    private void OnServerAuthFinished(LoginResponse loginResponse, ServerDataModel.SocialPlayerData socialPlayerData, Action<bool> callback)
    {
        Debug.Log("RefreshData: OnGameServerAuthFinished");
		if (socialPlayerData != null)
		{
            // The flag is computed again for each server auth reply.
            socialProfileChanged = false;
            SocialNetworkType lastNetworkType = UserDataHolder.GetLastSocialType();
            // A network switch counts only when a network was stored before: stored VK with
            // Facebook now sets the flag, stored None does not.
            if (lastNetworkType != SocialNetworkType.None && lastNetworkType != loginResponse.Type)//user changed social network
            {
                socialProfileChanged = true;
            }
            string lastUserId = UserDataHolder.GetLastSocialUserId();
            // An empty stored user id means there was no earlier account, so only a different
            // non-empty id counts as a change.
            if (lastUserId.Length > 0 && lastUserId != loginResponse.UserId)//user changed profile
            {
                socialProfileChanged = true;
            }

            // Resets local progress and friend tops before RefreshPlayerProgress reads the
            // progress, so the progress sent next is the reset one and not the previous account's.
            if (socialProfileChanged)
            {
                UserDataHolder.ResetUserProgress();
                LevelsTopDataHolder.ResetLevelsTop();
            }
            Debug.Log(string.Format("Social network: {0}", loginResponse.Type));
            Debug.Log(string.Format("User id: {0}", loginResponse.UserId));


            // The boolean result of the progress sync becomes the result of the whole RefreshData
            // step.
            RefreshPlayerProgress(loginResponse, callback);



            // Sent right after the progress request is issued, whatever its outcome.
            SendUserDataReadyEvent();
		}
		else
		{
            // Null server data fails the step and reports a critical server error.
            callback.Invoke(false);

            SendGameServerErrorAnalytics();
		}
    }

    /// <summary>
    /// Reports that the user's server data arrived.
    /// </summary>
    private void SendUserDataReadyEvent()
    {
        AppController controller = AppController.GetInstance();
        AnalyticsEvent ev = new AnalyticsEvent();

        ev.event_id = "10.22";
        ev.event_name = "get-user-data";
        ev.event_category = "system";
        ev.screen = "appserver";

        controller.AnalyticsSender.SendEvent(ev);
    }   
    //======================================================>
    public void RequestFriendsData(Action<string> callback)
	{
		// Sends the saved network and user id together with the Uids of all in-app friends.
		string[] friendIds = new string[_appFriends.Count];
		for (int i = 0; i < _appFriends.Count; i++)
		{
			friendIds[i] = _appFriends[i].Uid;
		}
		ServerConnector.RequestFriendsData (_socialData.Type, _socialData.UserId, friendIds, callback);
	}
    //======================================================>
    public RequestObject RequestFriendsLevelTop(int season, int level, Action<string> callback)
    {
        // Without internet, or without a session, nothing is sent: subscribers get a null result
        // and the caller gets null instead of a RequestObject.
        if (!IsInternet())
        {
            if (OnFriendScoreRequestFinished != null)
            {
                OnFriendScoreRequestFinished.Invoke(null);
            }
            return null;
        }

        if (IsLogined())
        {
            string[] friendIds = new string[_appFriends.Count];
            for (int i = 0; i < _appFriends.Count; i++)
            {
                friendIds[i] = _appFriends[i].Uid;
            }

            return ServerConnector.RequestFriendsLevelTop(_socialData.Type, _socialData.UserId, friendIds, season, level, callback);
        }

        if (OnFriendScoreRequestFinished != null)
        {
            OnFriendScoreRequestFinished.Invoke(null);
        }
        return null;
    }
    //======================================================>
    public RequestObject RequestFriendsLevelTop(int season, int level)
    {
		// Sends the reply to OnLevelTopRequsetFinished, which builds the table and raises
		// OnFriendScoreRequestFinished.
		return RequestFriendsLevelTop (season, level, (string response) => OnLevelTopRequsetFinished(response, season, level));
    }   
    //======================================================>
    public void RequestFriendsProgress(LoginResponse loginResponce, Action<bool> callback)
	{
		// Unlike RequestFriendsData, this uses the network and user id of the login in progress,
		// because _socialData is written only after this step succeeds.
		string[] friendIds = new string[_appFriends.Count];
		for (int i = 0; i < _appFriends.Count; i++)
		{
			friendIds[i] = _appFriends[i].Uid;
		}
		ServerConnector.RequestFriendsData (loginResponce.Type, loginResponce.UserId, friendIds, (string responce) => OnFriendProgressRequestFinished(responce, callback));
	}
    //======================================================>
	private void OnFriendProgressRequestFinished(string responce, Action<bool> callback)
	{
		// A null or empty reply fails the step.
		if (string.IsNullOrEmpty(responce))
		{
			callback.Invoke(false);
            return;
		}

		// The reply is merged into the progress holder before the loop, so the counts below cover
		// all stored entries and not only the new reply.
		_socialDataHolder.AddToFriendProgressList(responce);

		// Splits entries by their coin flag: ids with coin false go to AddFriendWithCoin, and
		// entries with coin true are counted in friendsWithoutCoin.
		var ids = new List<string>();
		var friendsWithoutCoin = 0;
		foreach (var frProgress in _socialDataHolder.Container.FriendProgressList)
		{
			if (!frProgress.coin)
			{
				ids.Add(frProgress.Id);
			}
			else
			{
				friendsWithoutCoin++;
			}
		}

		ViralController.AddFriendWithCoin(ids);
		ViralController.ReportCountFriendWithoutCoin(friendsWithoutCoin);

		callback.Invoke(true);

	}
    //======================================================>
    private void SendGameServerErrorAnalytics()
    {
        // Critical error event, sent when the server returned no social player data.
        AppController controller = AppController.GetInstance();
        AnalyticsEvent ev = new AnalyticsEvent();

        ev.event_id = "10.13";
        ev.event_name = "critical error";
        ev.event_category = "error";
        ev.event_label = "no internet or internal server error";
        ev.screen = "error dialog";

        controller.AnalyticsSender.SendEvent(ev);
            
    }
    //======================================================>
    private void OnLevelTopRequsetFinished(string responce, int season, int level)
    {
        // On an empty reply subscribers get null; otherwise the reply's "friends" array becomes a
        // LevelsTop table with the player placed in it.
        if(!string.IsNullOrEmpty(responce))
        {
            var json = new JsonObject.JSON(responce);

            var friendsResponce = json.ToArray<JsonObject.JSON>("friends");

            var container = new FriendScoreData();           

            // The player's own best score for this level, stored locally.
            var level_score = UserDataHolder.GetScoreForLevel(season, level);

            var social = AppController.GetInstance().SocialWorker.GetCurrentSocialProfile();

            var score = 0;
            var topCount = 0;
            var playerIndex = -1;
            // The loop walks backwards, so the last assignment wins: playerIndex ends at the
            // lowest index whose points the player's score equals or beats, and topCount counts
            // friends with positive points. Example: points [500, 300, 0] and player score 350
            // give playerIndex 1 and topCount 2.
            for(int i = friendsResponce.Length - 1; i >= 0; i--)
            {
                score = friendsResponce[i].ToInt("point");
                if(level_score >= score)
                {
                    playerIndex = i;
                }
                if(score > 0)
                {
                    topCount++;
                }
            }

            // If the player beats nobody, the player goes after the friends who scored, or first
            // when nobody scored: points [500, 300] with score 100 give playerIndex 2.
            if(playerIndex < 0)
            {
                if(topCount == 0)
                {
                    playerIndex = 0;
                }
                else
                {
                    playerIndex = topCount;
                }
            }
            // The player's slot is limited to the first three, so with five stronger friends the
            // player still shows at index 2.
            if(playerIndex > 2 )
            {
                playerIndex = 2;
            }

            SocialProfile friendProfile;
            // Fills Constants.LEVEL_TOP_COUNT slots in order. Slots after the point where friend
            // entries run out stay null, including the player's slot if it lies beyond that point.
            var friendsData = new LevelsTop.FriendData[Constants.LEVEL_TOP_COUNT];
            var j = 0;
            for(int i = 0; i < friendsData.Length; i++)
            {
                // The player's slot uses the current profile and the local score instead of a
                // reply entry.
                if(playerIndex == i)
                {
                    friendProfile = social;
                    score = level_score;
                }
                else if(j < friendsResponce.Length)
                {
                    friendProfile = null;

                    // Moves through reply entries until one matches an in-app friend; entries
                    // whose user_uid is not among _appFriends are skipped and take no slot.
                    for (; friendProfile == null && j < friendsResponce.Length; j++)
                    {
                        friendProfile = AppController.GetInstance().SocialWorker.GetFriendSocialProfile(friendsResponce[j].ToString("user_uid"));
                        score = friendsResponce[j].ToInt("point");
                    }

                    // No remaining entry matched, so filling stops.
                    if (friendProfile == null)
                    {
                        break;
                    }
                }
                else
                {
                    break;
                }

                friendsData[i] = new LevelsTop.FriendData();
                friendsData[i].userId = friendProfile.Uid;
                friendsData[i].name = friendProfile.Name;
                friendsData[i].scores = score;
                friendsData[i].pictureUrl = friendProfile.PictureUrl;
            }

            // Stored with the local time in "yyyy.MM.dd HH:mm:ss" form and written out, so the
            // table is kept locally together with its fetch time.
            var curTime = DateTime.Now.ToString ("yyyy.MM.dd HH:mm:ss");
			LevelsTopDataHolder.SetLevelTop(season, level,friendsData, curTime);
			LevelsTopDataHolder.WriteLevelsTopData();

            // The same array goes both to storage and to the event.
            container.Data = friendsData;
            container.Level = level;
            container.Season = season;

            if(OnFriendScoreRequestFinished != null)
            {
                OnFriendScoreRequestFinished.Invoke(container);
            }
        }
        else
        {
            if (OnFriendScoreRequestFinished != null)
            {
                OnFriendScoreRequestFinished.Invoke(null);
            }
        }
    }
	//======================================================>
	private void RefreshPlayerProgress(LoginResponse loginResponse, Action<bool> callback)
	{
        // The current local progress is sent, and the reply is read back into the same object's
        // user before it is stored.
        var data = UserDataHolder.GetSocialPlayerProgress();
        ServerConnector.RequestRefreshSeasonUser(loginResponse.Type, loginResponse.UserId, data, (response) =>
		{
            Debug.Log("RefreshData: On Sync finished");
            socialProfileChanged = false;
			// An empty reply or a false result reports failure.
			if (response.Length > 0)
			{
                // The parsed result flag decides success; when it is false nothing is stored.
                data.user.ReadFromJsonObject(new JsonObject.JSON(response));
                if (!data.user.result)
                {
                    Debug.Log("Connection lost");
                    callback.Invoke(false);
                    return;
                }
				UserDataHolder.SetUserData(data);
				UserDataHolder.WriteUserData();
				callback.Invoke(true);
			}
			else
			{
				callback.Invoke(false);
			}
		});

	}


    /// <summary>
    /// Runs the full login chain again on the saved network with sync set, so it is rejected while
    /// another sync runs and never logs out on failure.
    /// </summary>
    public void StartSync()
    {
        Debug.Log("Start sync");
        Login(_socialData.Type, (result) =>
        {
            // A rejection must not clear the flag, because the sync that set it is still running
            // and clears the flag in its own callback.
            if (result.Code != CODE_ALREADY_SYNC)
            {
                _isSyncStarted = false;
            }
            if (OnServerSyncFinished != null)
            {
                OnServerSyncFinished.Invoke(result.Code == Integration.CODE_SUCCESS);
            }
        },true);
    }


//Social Actions>>============================================================================//Post Wall>>
	public void PostWall(PostWallData post, Action<BaseResponse> callback)
	{
        // Same pattern as Invite, SendAppRequest, GetUserProfile and GetFriends: no internet gives
        // CODE_NO_INTERNET, a live session acts at once, and otherwise ChooseSocialNetwork and
        // Login run first.
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {			
            if(Integration.IsLogined())
            {
                Integration.WallPost(post, callback);                
            }
            else
            {
                // ChooseSocialNetwork answers at once with Facebook, so this path logs in to
                // Facebook.
                ChooseSocialNetwork((type) => OnPostWallSocialNetworkChoosen(type,post,callback));
            }
		}
		else
		{
            // The callback gets the failure response before the no-internet message is shown.
            var response = new BaseResponse();
            response.Code = CODE_NO_INTERNET;
            response.Text = "No internet";
            callback.Invoke(response);
            ShowNoInternetMessage();
		}
	}

    /// <summary>
    /// None means the user backed out; it is reported as CODE_USER_CANCEL without logging in.
    /// </summary>
    public void OnPostWallSocialNetworkChoosen(SocialNetworkType type, PostWallData post, Action<BaseResponse> callback)
    {
        if (type == SocialNetworkType.None)
        {
            var response = new BaseResponse();
            response.Text = "Cancel";
            response.Code = CODE_USER_CANCEL;
            callback.Invoke(response);
        }
        else
        {
            Login(type, (loginResponse) => PostWallLoginFinished(loginResponse, post, callback));
        }
    }

    /// <summary>
    /// Maps the login result for a waiting wall post: success posts, Integration's cancel code
    /// becomes CODE_USER_CANCEL, and any other code passes through with its text.
    /// </summary>
    public void PostWallLoginFinished(LoginResponse loginResponse, PostWallData post, Action<BaseResponse> callback)
    {
        var response = new BaseResponse();
        switch (loginResponse.Code)
        {
            case Integration.CODE_SUCCESS:
                Integration.WallPost(post, callback);
                break;
            case Integration.CODE_CANCEL:
                response.Text = "Cancel";
                response.Code = CODE_USER_CANCEL;
                callback.Invoke(response);
                break;
            default:
                response.Text = loginResponse.Text;
                response.Code = loginResponse.Code;
                callback.Invoke(response);
                break;
        }
    }

	/// <summary>
	/// Posts and reports the outcome only through OnPostFinished.
	/// </summary>
	public void PostWallNoCallback(PostWallData data)
	{
		PostWall (data, (BaseResponse response) => FirePostFinishedEvent(response,data));
	}
//Social Actions>>========================================================
	public void Invite(InviteData invite, Action<BaseResponse> callback)
	{
        // Same flow as PostWall, with the choose and login steps written inline; the callback gets
        // either Integration's invite reply or a response built here.
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            if (Integration.IsLogined())
            {
                Integration.InviteFriends(invite, callback);
            }
            else
            {
                ChooseSocialNetwork((type) =>
                {
                    if (type == SocialNetworkType.None)
                    {
                        var response = new BaseResponse();
                        response.Text = "Cancel";
                        response.Code = CODE_USER_CANCEL;
                        callback.Invoke(response);
                    }
                    else
                    {
                        // The whole login chain runs before the invite, and its code decides
                        // whether the invite is sent.
                        Login(type, (loginResponse) =>
                        {
                            var response = new BaseResponse();
                            switch (loginResponse.Code)
                            {
                                case Integration.CODE_SUCCESS:
                                    Integration.InviteFriends(invite, callback);
                                    break;
                                case Integration.CODE_CANCEL:
                                    response.Text = "Cancel";
                                    response.Code = CODE_USER_CANCEL;
                                    callback.Invoke(response);
                                    break;
                                default:
                                    response.Text = loginResponse.Text;
                                    response.Code = loginResponse.Code;
                                    callback.Invoke(response);
                                    break;
                            }
                        });
                    }
                });
            }
		}
		else
		{
            var response = new BaseResponse();
            response.Code = CODE_NO_INTERNET;
            response.Text = "No internet";
            callback.Invoke(response);
            ShowNoInternetMessage();
		}
	}

    /// <summary>
    /// Event form of Invite: success and the invite data go to OnInviteFinished.
    /// </summary>
    public void Invite(InviteData invite)
	{
        Invite(invite, (result) =>
		{
            if (OnInviteFinished != null)
            {
                OnInviteFinished.Invoke(result.Code == Integration.CODE_SUCCESS, invite);
            }
		});
	}

    //===================================================>
    private void SendAppRequest(InviteData data, Action<BaseResponse> callback)
    {
            // Same shape as Invite but calls Integration.SendAppRequest; SendLiveRequest and
            // GetCoinsFromFriends use it as their first step.
            if (Application.internetReachability != NetworkReachability.NotReachable)
            {
                if (Integration.IsLogined())
                {
                    Integration.SendAppRequest(data, callback);
                }
                else
                {
                    ChooseSocialNetwork((type) =>
                    {
                        if (type == SocialNetworkType.None)
                        {
                            var response = new BaseResponse();
                            response.Text = "Cancel";
                            response.Code = CODE_USER_CANCEL;
                            callback.Invoke(response);
                        }
                        else
                        {
                            Login(type, (loginResponse) =>
                            {
                                var response = new BaseResponse();
                                switch (loginResponse.Code)
                                {
                                    case Integration.CODE_SUCCESS:
                                        Integration.SendAppRequest(data, callback);
                                        break;
                                    case Integration.CODE_CANCEL:
                                        response.Text = "Cancel";
                                        response.Code = CODE_USER_CANCEL;
                                        callback.Invoke(response);
                                        break;
                                    default:
                                        response.Text = loginResponse.Text;
                                        response.Code = loginResponse.Code;
                                        callback.Invoke(response);
                                        break;
                                }
                            });
                        }
                    });
                }
            }
            else
            {
                var response = new BaseResponse();
                response.Code = CODE_NO_INTERNET;
                response.Text = "No internet";
                callback.Invoke(response);
                ShowNoInternetMessage();
            }       
    }

	/// <summary>
	/// Event form of SendAppRequest.
	/// </summary>
	public void SendAppRequest(InviteData data)
	{
		SendAppRequest (data, (BaseResponse result) =>
        {
            // The current local time is stored as the moves-from-friends time whatever the
            // outcome, before subscribers are told.
            var date = DateTime.Now.ToString ("yyyy.MM.dd HH:mm:ss");
			UserDataHolder.SetMovesFromFriendsTime (date);

			if (OnAppRequestFinished != null)
            {
                OnAppRequestFinished.Invoke(result.Code == Integration.CODE_SUCCESS, data);
            }
        });
    }

	//====================================================================
	public void ShowInviteFriendsWindow(InviteData inviteData = null)
	{
        // Without a session the auth window picks the network; with one, the saved network is used
        // directly. Every ending reports through OnInviteWindowFinished.
        if (IsInternet())
        {
            if (!IsLogined())
            {
                var win = AppController.GetInstance().WindowsController.ShowWindow(WindowType.Auth) as AuthWindow;
                win.Init((type) => OnInviteChooseSocialNetwork(type,inviteData));
            }
            else
            {
                // _socialData.Type serves here as the network of the live session.
                OnInviteChooseSocialNetwork(_socialData.Type,inviteData);
            }
        }
        else
        {
            // No internet: false is reported after the no-internet window calls back.
            AppController.GetInstance().ShowNoInternetWindow(() => OnInviteFriendsFinished(false, null));
        }
	}

    /// <summary>
    /// Skips the auth window and uses the given network.
    /// </summary>
    public void ShowInviteFriendsWindow(SocialNetworkType type, InviteData inviteData = null)
    {
        if (IsInternet())
        {
            OnInviteChooseSocialNetwork(type, inviteData);
        }
        else
        {
            AppController.GetInstance().ShowNoInternetWindow(() => OnInviteFriendsFinished(false, null));
        }
    }

    /// <summary>
    /// Internet is checked again because the auth window may have been open for some time.
    /// </summary>
    private void OnInviteChooseSocialNetwork(SocialNetworkType type, InviteData inviteData)
    {
        if (IsInternet())
        {
            if (type != SocialNetworkType.None)
            {
                if (!IsLogined())
                {
                    Login(type, (result) => OnInviteLoginFinished(result, inviteData));
                }
                else
                {
                    // Already logged in: a success response is built so the rest follows the same
                    // path as a fresh login.
                    var result = new LoginResponse();
                    result.Type = type;
                    result.Code = Integration.CODE_SUCCESS;
                    OnInviteLoginFinished(result, inviteData);
                }
            }
            else
            {
                OnInviteFriendsFinished(false, null);
            }
        }
        else
        {
            AppController.GetInstance().ShowNoInternetWindow(() => OnInviteFriendsFinished(false, null));
        }        
    }

    private void OnInviteLoginFinished(LoginResponse response, InviteData inviteData)
    {
        // Only Facebook gets the invite window, and its result is passed on to
        // OnInviteWindowFinished.
        if (response.Type == SocialNetworkType.Facebook)
        {
            var window = AppController.GetInstance().WindowsController.ShowWindow(WindowType.InviteFriends) as GoodiesInviteWindow;
            window.Init(inviteData);
            window.OnInviteFriendsFinished += OnInviteFriendsFinished;
        }
        else if (response.Type != SocialNetworkType.None)
        {

            // Other networks get an explanatory window, and false is reported when it closes.
            var win = AppController.GetInstance().WindowsController.ShowWindow(WindowType.BadSocialNetworkWindow);

            win.OnWindowClosed += () => OnInviteFriendsFinished(false, null);
        }
        else
        {
            OnInviteFriendsFinished(false, null);
        }
    }

	/// <summary>
	/// Single exit for every invite-window path.
	/// </summary>
	private void OnInviteFriendsFinished(bool state, InviteData data)
	{
        if (OnInviteWindowFinished != null)
        {
            OnInviteWindowFinished.Invoke(state, data);
        }
	}

    /// <summary>
    /// Same flow as ShowInviteFriendsWindow, but for the moves-from-friends window and
    /// OnAppRequestWindowFinished.
    /// </summary>
    public void ShowAppRequestWindow(InviteData inviteData = null)
    {
        if (IsInternet())
        {
            if (!IsLogined())
            {
                var win = AppController.GetInstance().WindowsController.ShowWindow(WindowType.Auth) as AuthWindow;
                win.Init((type) => OnAppRequestChooseSocialNetwork(type, inviteData));
            }
            else
            {
                OnAppRequestChooseSocialNetwork(_socialData.Type, inviteData);
            }
        }
        else
        {
            AppController.GetInstance().ShowNoInternetWindow(() => OnAppRequestWindow(false, null));
        }
	}

    /// <summary>
    /// Skips the auth window, as the invite overload does.
    /// </summary>
    public void ShowAppRequestWindow(SocialNetworkType type, InviteData inviteData = null)
    {
        if (IsInternet())
        {
            OnAppRequestChooseSocialNetwork(type, inviteData);
        }
        else
        {
            AppController.GetInstance().ShowNoInternetWindow(() => OnAppRequestWindow(false, null));
        }
    }

    /// <summary>
    /// Mirrors OnInviteChooseSocialNetwork, ending in OnAppRequestWindow.
    /// </summary>
    private void OnAppRequestChooseSocialNetwork(SocialNetworkType type, InviteData inviteData)
    {
        if (IsInternet())
        {
            if (type != SocialNetworkType.None)
            {
                if (!IsLogined())
                {
                    Login(type, (result) => OnAppRequestLoginFinished(result, inviteData));
                }
                else
                {
                    var result = new LoginResponse();
                    result.Type = type;
                    result.Code = Integration.CODE_SUCCESS;
                    OnAppRequestLoginFinished(result, inviteData);
                }
            }
            else
            {
                OnAppRequestWindow(false, null);
            }
        }
        else
        {
            AppController.GetInstance().ShowNoInternetWindow(() => OnAppRequestWindow(false, null));
        }
    }

    /// <summary>
    /// Only Facebook opens the StepsFromFriend window; other networks see the bad-network window,
    /// and false is reported when it closes.
    /// </summary>
    private void OnAppRequestLoginFinished(LoginResponse response, InviteData inviteData)
    {
        if (response.Type == SocialNetworkType.Facebook)
        {
            var window = AppController.GetInstance().WindowsController.ShowWindow(WindowType.StepsFromFriend) as GoodiesMovesFromFriendsWindow;
            window.Init(inviteData);
            window.OnAppRequestFinished += OnAppRequestWindow;
        }
        else if (response.Type != SocialNetworkType.None)
        {

            var win = AppController.GetInstance().WindowsController.ShowWindow(WindowType.BadSocialNetworkWindow);
            win.OnWindowClosed += () => OnAppRequestWindow(false, null);
        }
        else
        {
            OnAppRequestWindow(false, null);
        }
    }

    /// <summary>
    /// Single exit for every app-request window path.
    /// </summary>
    private void OnAppRequestWindow(bool state, InviteData data)
    {
        if (OnAppRequestWindowFinished != null)
        {
            OnAppRequestWindowFinished.Invoke(state, data);
        }
    }

    //===================================================================<
    public void GetUserProfile(GetProfileOptions options, Action<ProfileResponse> callback)
	{
        // Same choose-and-login flow as Invite, with results wrapped in ProfileResponse.
        if (Application.internetReachability != NetworkReachability.NotReachable)
		{
            if(Integration.IsLogined())
            {
                Integration.GetUserProfile(options, callback);
            }
            else
            {
                ChooseSocialNetwork((type) =>
                {
                    if (type == SocialNetworkType.None)
                    {
                        var response = new ProfileResponse();
                        response.Text = "Cancel";
                        response.Code = CODE_USER_CANCEL;
                        callback.Invoke(response);
                    }
                    else
                    {
                        Login(type, (loginResponse) =>
                        {
                            var response = new ProfileResponse();
                            switch (loginResponse.Code)
                            {
                                case Integration.CODE_SUCCESS:
                                    Integration.GetUserProfile(options, callback);
                                    break;
                                case Integration.CODE_CANCEL:
                                    response.Text = "Cancel";
                                    response.Code = CODE_USER_CANCEL;
                                    callback.Invoke(response);
                                    break;
                                default:
                                    response.Text = loginResponse.Text;
                                    response.Code = loginResponse.Code;
                                    callback.Invoke(response);
                                    break;
                            }
                        });
                    }
                });
            }
		}
		else
		{
			var response = new ProfileResponse();
			response.Code = CODE_NO_INTERNET;
			response.Text = "No internet";
			callback.Invoke(response);
			ShowNoInternetMessage();
		}
	}

    //===================================================================<
    public void GetFriends(GetFriendsOptions options, Action<FriendsListResponse> callback)
	{
        // The login chain itself calls this; after a successful Integration.Login it normally
        // finds the session live and calls Integration directly.
        if (Application.internetReachability != NetworkReachability.NotReachable)
		{
            if(Integration.IsLogined())
            {
                Integration.GetFriends(options, callback);
            }
            else
            {
                ChooseSocialNetwork((type) =>
                {
                    if (type == SocialNetworkType.None)
                    {
                        var response = new FriendsListResponse();
                        response.Text = "Cancel";
                        response.Code = CODE_USER_CANCEL;
                        callback.Invoke(response);
                    }
                    else
                    {
                        Login(type, (loginResponse) =>
                        {
                            var response = new FriendsListResponse();
                            switch (loginResponse.Code)
                            {
                                case Integration.CODE_SUCCESS:
                                    Integration.GetFriends(options, callback);
                                    break;
                                case Integration.CODE_CANCEL:
                                    response.Text = "Cancel";
                                    response.Code = CODE_USER_CANCEL;
                                    callback.Invoke(response);
                                    break;
                                default:
                                    response.Text = loginResponse.Text;
                                    response.Code = loginResponse.Code;
                                    callback.Invoke(response);
                                    break;
                            }
                        });
                    }
                });
            }
		}
		else
		{
            var response = new FriendsListResponse();
            response.Code = CODE_NO_INTERNET;
            response.Text = "No internet";
            callback.Invoke(response);
            ShowNoInternetMessage();
		}
	}

    /// <summary>
    /// Shows no prompt: a non-null callback is invoked at once with Facebook, so None, the cancel
    /// value callers check for, never comes from here.
    /// </summary>
    public void ChooseSocialNetwork(Action<SocialNetworkType> callback)
    {
        if (callback != null)
        {

            callback.Invoke(SocialNetworkType.Facebook);
        }
    }

    public void ShowNoInternetMessage()
    {
    }

	//===================================================================
//Data getters>>===================================================================================
	public bool WasLoginedBefore()
	{
		// Checks only the network type, which Logout sets to None, so this returns false after a
		// logout.
		return _socialData.Type != SocialNetworkType.None;
	}

	public bool NeverLoginedBefore()
	{
		// Checks only the user id, which Logout leaves in place, so after a logout this stays
		// false and the first-login events and hooks do not run again.
		return (string.IsNullOrEmpty(_socialData.UserId));
	}

	public SocialNetworkType GetPrevNetworkType()
	{
		return _socialData.Type;
	}

	/// <summary>
	/// Returns the live list; Logout clears it in place.
	/// </summary>
	public List<FriendScoreData> GetFriendsProgress()
	{
		return _friendsScore;
	}

	public List<SocialProfile> Get50InvitableFriends()
	{
		// Returns the shared list itself when it has at most 50 entries, and otherwise a new
		// 50-entry window from a random start. Example: 60 friends give randomFriendsCount 10 and
		// a start in 0..9, since integer Random.Range excludes its upper bound.
		if (_invitableFriends.Count <= 50)
		{
			return _invitableFriends;
		}
		else
		{
			int randomFriendsCount = _invitableFriends.Count - 50;
			var startingIndex = UnityEngine.Random.Range(0, randomFriendsCount);
			return _invitableFriends.GetRange (startingIndex, 50);
		}
	}

	public SocialProfile GetRandomizedFriend()
	{
		// Uniform pick over all invitable friends; null when the list is empty.
		if (_invitableFriends != null && _invitableFriends.Count > 0)
		{
			int randomIndex = UnityEngine.Random.Range(0, _invitableFriends.Count);
			return _invitableFriends[randomIndex];
		}
		return null;
	}

    /// <summary>
    /// Picks up to count different in-app friends at random; returns null when there are none.
    /// </summary>
    public SocialProfile[] GetRandomizedAppFriends(int count)
    {
        // Clamped so enough different picks exist: asking for 5 with 3 friends returns 3.
        if (count > _appFriends.Count)
        {
            count = _appFriends.Count;
        }

        SocialProfile[] profiles = new SocialProfile[count];

        if(_appFriends != null && _appFriends.Count > 0)
        {
            int randomIndex = -1;
            for (int i = 0; i < count; i++)
            {
                // A pick already in the array (compared by reference) is discarded, and the same
                // index is tried again.
                randomIndex = UnityEngine.Random.Range(0, _appFriends.Count);

                for(int j = 0; j < i; j++)
                {
                    if(profiles[j] == _appFriends[randomIndex])
                    {
                        randomIndex = -1;
                        break;
                    }
                }

                if(randomIndex >= 0)
                {
                    profiles[i] = _appFriends[randomIndex];
                }
                else
                {
                    i--;
                }
            }
            return profiles;
        }

        return null;
    }

    public int GetAppFriendsCount()
    {
        return _appFriends.Count;
    }

    public List<SocialProfile> GetAppFriends()
    {
        return _appFriends;
    }

    public List<SocialProfile> GetInvitableFriends()
    {
        return _invitableFriends;
    }

	public bool IsLogined()
	{
        // Delegates to Integration, so this reflects the live session and not the saved data.
        return Integration.IsLogined();
	}

	public SocialNetworkType GetCurrentType()
	{
        return _socialData.Type;
	}

	public SocialProfile GetCurrentSocialProfile()
	{
		return _userProfile;
	}
//Logout>>==============================================================================================
	public void Logout(Action callback = null)
	{
            // Logs out of the saved network; all cleanup runs only in Integration's callback.
            Integration.Logout((result) =>
			                                {
                // Only the network type is reset; the user id and token stay saved.
                _socialData.Type = SocialNetworkType.None;
				PlayerPrefsSaver.WriteSocialData(_socialData);
                ViralController.ReportLogout();
                _messagesHelper.ReportLogout();

                // Clears the shared lists in place, so lists obtained earlier from the getters
                // become empty too.
                if (_invitableFriends != null) _invitableFriends.Clear();
                if (_appFriends != null) _appFriends.Clear();
				if (_friendsScore != null) _friendsScore.Clear();
				_userProfile = null;
				_socialDataHolder.Clean();
                ViralController.ReportClearFriends();

                LevelsTopDataHolder.ResetLevelsTop();

                // The caller's callback runs before the OnLogoutFinished subscribers.
                if (callback != null)
                {
                    callback.Invoke();
                }

                if (OnLogoutFinished != null)
                {
                    OnLogoutFinished.Invoke();
                }
			}, _socialData.Type);
	}

	/// <summary>
	/// Turns a wall-post response into a success flag for OnPostFinished; without subscribers
	/// nothing runs.
	/// </summary>
	public void FirePostFinishedEvent(BaseResponse response, PostWallData data)
	{
		if (OnPostFinished != null)
		{
			if (response.Code == Integration.CODE_SUCCESS)
			{
				OnPostFinished.Invoke(true, data);
			}
			else
			{
				OnPostFinished.Invoke(false, data);
			}
		}
	}

	/// <summary>
	/// Reachability tells only whether a network connection is available, not whether the servers
	/// respond.
	/// </summary>
	public bool IsInternet()
	{
		return Application.internetReachability != NetworkReachability.NotReachable;
	}

    /// <summary>
    /// True from the start of a sync login until StartSync's callback clears it.
    /// </summary>
    public bool IsSyncStarted()
    {
        return _isSyncStarted;
    }

    /// <summary>
    /// Linear search by Uid among in-app friends; null when none matches. Leaderboard entries are
    /// matched to profiles this way.
    /// </summary>
    public SocialProfile GetFriendSocialProfile(string uid)
    {
        for(int i = 0;i < _appFriends.Count; i++)
        {
            if(_appFriends[i].Uid == uid)
            {
                return _appFriends[i];
            }
        }
        return null;
    }
		
	/// <summary>
	/// Linear search of the stored progress entries by id; null when none matches.
	/// </summary>
	public FriendsProgress GetFriendProgress(string uid)
	{
		foreach (var entry in GetContainer().FriendProgressList)
		{
			if (uid == entry.Id)
			{
				return entry;
			}
		}
		return null;
	}

	/// <summary>
	/// The holder's container, filled in Init and by friends' progress replies.
	/// </summary>
	public SocialDataContainer GetContainer()
	{
		return _socialDataHolder.Container;
	}

	public List<SocialProfile> GetCurrentAppFrirends()
	{
		return _appFriends;
	}
	//===================================================
	public void SendLiveRequest(InviteData data)
	{
       // Two steps: first the app request through the network, then the server request through the
       // live helper, only if the first step succeeded.
       SendAppRequest(data, (BaseResponse inviteResponce) =>
        {
            if (inviteResponce.Code == Integration.CODE_SUCCESS)
            {
                _requestHelper.SendRequest(data.UserIds, (BaseResponse responce) =>
                {
                    if (OnLiveRequestSendFinished != null)
                    {
                        // On success this reports how many user ids were asked.
                        OnLiveRequestSendFinished.Invoke(responce.Code == Integration.CODE_SUCCESS ? data.UserIds.Length : 0);
                    }
                    if (responce.Code == CODE_NO_INTERNET)
                    {
                        ShowNoInternetMessage();
                    }
                    if (responce.Code == Integration.CODE_SUCCESS)
                    {
                        ViralController.ReportAskLives();
                    }
                });
            }
            else if (OnLiveRequestSendFinished != null)
            {
                OnLiveRequestSendFinished.Invoke(0);
            }
        });		
	}

	/// <summary>
	/// Passes the message ids to the messages helper; the outcome arrives as a boolean event.
	/// </summary>
	public void ConsumeMessagePack(List<int> messages)
	{
        _messagesHelper.ConsumeMessagePack(messages,(BaseResponse responce) =>
        {
            // Reported for every reply, whether it succeeded or not.
            ViralController.ReportSendLives();
            if(OnConsumeMessagePackFinished != null)
            {
                OnConsumeMessagePackFinished.Invoke(responce.Code == Integration.CODE_SUCCESS);
            }
        });
    }




	/// <summary>
	/// Same two steps as SendLiveRequest, ending in OnGetCoinsFromFriendFinished.
	/// </summary>
	public void GetCoinsFromFriends(InviteData data)
	{
        SendAppRequest(data, (BaseResponse appRequsetResult) =>
        {
            if (appRequsetResult.Code == Integration.CODE_SUCCESS)
            {
                _coinHelper.SendRequest(data.UserIds, (BaseResponse responce) =>
                {
                    if (responce.Code == Integration.CODE_SUCCESS)
                    {
                        // Sent requests are counted in user data only after both steps succeeded.
                        UserDataHolder.OnRequestSended(data.UserIds.Length);
                        ViralController.ReportSendCoinsRequest(data.UserIds);
                        FireOnGetCoinsEvent(true, data);
                    }
                    else
                    {
                        FireOnGetCoinsEvent(false, data);
                    }
                });
            }
            else
            {
                FireOnGetCoinsEvent(false, data);
            }
        });
	}

    /// <summary>
    /// Single exit for every coins-request outcome.
    /// </summary>
    private void FireOnGetCoinsEvent(bool result, InviteData data)
    {
        if (OnGetCoinsFromFriendFinished != null)
        {
            OnGetCoinsFromFriendFinished.Invoke(result, data);
        }
    }
}
