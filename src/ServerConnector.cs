/*
 * Builds JSON calls to UserService methods on a remote server and sends each one through a freshly
 * instantiated RequestObject. The server URL and request key are chosen per social network type
 * and by UseTestServer. The typed request methods shape their parameters in one of three ways: a
 * JSON object built with the JsonObject library, a BaseRequest serialized by ToJsonString, or a
 * hand-assembled string. All of them end in the Send overload that takes raw data. The request key
 * sent is always the network's key, a slash and _userKey, so calls made before
 * RequestSocialPlayerData stores a user key send the network key followed by a bare slash.
 */
using UnityEngine;
using System;
using System.Text;                 // For Encoding.UTF8.GetBytes()
using JsonObject;
using ServerDataModel;

public delegate void OnRequestResult(string result);

public class ServerConnector : MonoBehaviour
{
    #region Fields

    private const string SERVICENAME_KEY = "serviceName";
    private const string METHODNAME_KEY = "methodName";
    private const string PARAMETERS_KEY = "parameters";

    private const string USER_SERVICE = "UserService";
    private const string METHOD_GETUSERVARS = "getUserVars";
    private const string METHOD_GETFRIENDS = "getFriends";
    private const string METHOD_GETFRIENDSLEVELTOP = "getFriendsLevelTop";
    private const string METHOD_REFRESH_SEASON_USER = "refreshSeasonUser";
    private const string METHOD_GET_LIFE_ADD_FRIEND = "getLifeAddFriend";
    private const string METHOD_GET_MAIL_ITEM_USER = "getMailItemUser";
    private const string METHOD_SET_FRIEND_COINS_M = "setFriendCoinsM";

    /// <summary>
    /// Production URL per network; Send appends "?contentType=application/json" to the chosen one,
    /// and an empty value makes Send log and return null.
    /// </summary>
    public string FBServerURL = "http://203.0.113.10/dragonFB/Amfphp/";
    public string VKServerURL;
    public string OKServerURL;
    public string FBServerRequestKey = "YOUR_REQUEST_KEY";
    public string VKServerRequestKey = "";
    public string OKServerRequestKey = "";

    /// <summary>
    /// When true, both the URL and the request key come from the Test fields; Send and
    /// GetRequestKey read this flag on every call, so a change applies to the next request.
    /// </summary>
    public bool UseTestServer = true;
    public string FBTestURL = "http://203.0.113.20/dragonFBTest/Amfphp/";
    public string FBTestRequestKey = "YOUR_REQUEST_KEY";
    public string VKTestURL = "http://203.0.113.20/dragonVKTest/Amfphp/";
    public string VKTestRequestKey;
    public string OKTestURL = "http://203.0.113.20/dragonOKTest/Amfphp/";
    public string OKTestRequestKey;

    /// <summary>
    /// Prefab cloned once per request; each clone destroys itself after its callback.
    /// </summary>
    public RequestObject RequestObject;
    /// <summary>
    /// Holds only the latest clone; a new request replaces the reference, and the earlier clone
    /// still completes on its own.
    /// </summary>
    private RequestObject _request;

    /// <summary>
    /// User key taken from the last non-empty RequestSocialPlayerData reply; it is null before that
    /// and concatenates as nothing.
    /// </summary>
    private string _userKey;

    #endregion

    #region Methods

    public void Start()
    {
    }

    /// <summary>
    /// Passes the raw reply to the callback; unlike RequestSocialPlayerData, this method does not
    /// update _userKey.
    /// </summary>
    public void RequestUserVars(SocialNetworkType socialType, string userId, Action<string> callback = null)
    {
        string[] parameters = new string[] { userId, GetRequestKey(socialType) + "/" + _userKey };
        Send(socialType, USER_SERVICE, METHOD_GETUSERVARS, parameters, callback);
    }

    public void RequestSocialPlayerData(SocialNetworkType socialType, string userId, Action<SocialPlayerData> callback = null)
    {
        string[] parameters = new string[] { userId, GetRequestKey(socialType) + "/" + _userKey };
        Send(socialType, USER_SERVICE, METHOD_GETUSERVARS, parameters, (string response) =>
        {
            SocialPlayerData playerData = null;
            // An empty response, which RequestObject gives on failure, timeout or no network,
            // yields a null SocialPlayerData and leaves _userKey unchanged.
            if (response.Length > 0)
            {
                playerData = new SocialPlayerData();
                playerData.ReadFromJson(response);
                _userKey = playerData.user_key;
            }
            if (callback != null)
                callback(playerData);
        });
    }

    public void RequestFriendsData(SocialNetworkType socialType, string userId, string[] friends, Action<string> callback = null)
    {
        string friendsIdString = string.Empty;
        for (int i = 0; i < friends.Length; i++)
            friendsIdString += friends[i] + ",";
        if (friendsIdString.Length > 0)
            friendsIdString = friendsIdString.Substring(0, friendsIdString.Length - 1);
        // Ids are joined unquoted and the trailing comma is removed, so friends 11 and 12 with
        // user 5 give [11,12],"5"; the string Send overload then appends the quoted key as the
        // last parameter.
        friendsIdString = "[" + friendsIdString + "],\"" + userId + "\"";
        Send(socialType, USER_SERVICE, METHOD_GETFRIENDS, friendsIdString, callback);
    }

    public RequestObject RequestFriendsLevelTop(SocialNetworkType socialType, string userId, string[] friends, int season, int level, Action<string> callback = null)
    {
        string friendsIdString = string.Empty;
        for (int i = 0; i < friends.Length; i++)
            friendsIdString += friends[i] + ",";
        if (friendsIdString.Length > 0)
            friendsIdString = friendsIdString.Substring(0, friendsIdString.Length - 1);
        // Level and season are sent one-based: level 0, season 2, friend 7 and user 9 give 1, 3,
        // [7], "9". The RequestObject is returned so the caller can keep a handle on this request.
        friendsIdString = (level + 1).ToString() + ", " + (season + 1).ToString() + ", [" + friendsIdString + "], \"" + userId + "\"";
        return Send(socialType, USER_SERVICE, METHOD_GETFRIENDSLEVELTOP, friendsIdString, callback);
    }

    public void RequestRefreshSeasonUser(SocialNetworkType socialType, string userId, SocialPlayerData playerData, Action<string> callback = null)
    {
        var request = new BaseRequest();
        request.serviceName = USER_SERVICE;
        request.methodName = METHOD_REFRESH_SEASON_USER;
        request.userId = userId;
        request.requestKey = GetRequestKey(socialType) + "/" + _userKey;
        request.parameters = new object[1];
        // playerData and its user must be non-null here.
        request.parameters[0] = playerData.user.SeasonsToJsonArray();
        Send(socialType, request, callback);
    }

    public void SendNotifiantions(SocialNetworkType sType, string userId, string[] friendsIds, System.Action<string> callback)
    {
        var request = new BaseRequest();
        request.serviceName = USER_SERVICE;
        request.methodName = METHOD_GET_LIFE_ADD_FRIEND;
        request.userId = userId;
        request.requestKey = GetRequestKey(sType) + "/" + _userKey;
        request.parameters = new object[1];
        request.parameters[0] = friendsIds;
        Send(sType, request, callback);
    }

    public void SendFriendCoinConsume(SocialNetworkType sType, string userId, string[] friendsIds, System.Action<string> callback)
    {
        var request = new BaseRequest();
        request.serviceName = USER_SERVICE;
        request.methodName = METHOD_SET_FRIEND_COINS_M;
        request.userId = userId;
        request.requestKey = GetRequestKey(sType) + "/" + _userKey;
        request.parameters = new object[1];
        request.parameters[0] = friendsIds;
        Send(sType, request, callback);
    }

    public void SendConsumeMessage(SocialNetworkType sType, string userId, int messageId, System.Action<string> callback)
    {
        var request = new BaseRequest();
        request.serviceName = USER_SERVICE;
        request.methodName = METHOD_GET_MAIL_ITEM_USER;
        request.userId = userId;
        request.requestKey = GetRequestKey(sType) + "/" + _userKey;
        request.parameters = new object[1];
        request.parameters[0] = messageId;
        Send(sType, request, callback);
    }

    public void Send(SocialNetworkType socialType, string ServiceName, string MethodName, string[] parameters, Action<string> callback = null)
    {
        var requestObj = new JSON();
        requestObj.fields.Add(SERVICENAME_KEY, ServiceName);
        requestObj.fields.Add(METHODNAME_KEY, MethodName);
        // The string array already holds the user id and the composite key, so this overload adds
        // no key itself.
        requestObj.fields.Add(PARAMETERS_KEY, parameters);
        Send(socialType, requestObj.serialized, callback);
    }

    public void Send(SocialNetworkType socialType, BaseRequest request, Action<string> callback = null)
    {
        Send(socialType, request.ToJsonString(), callback);
    }

    public RequestObject Send(SocialNetworkType socialType, string ServiceName, string MethodName, string parameters, Action<string> callback = null)
    {
        // parameters must be non-empty, since p[p.Length - 1] throws on an empty string. One
        // trailing comma is dropped before the key is appended, so "a,b," and "a,b" both give
        // a,b,"key/userKey". The values are concatenated without escaping, so the names and the
        // key must not contain quotes.
        string p = parameters;
        if (p[p.Length - 1] == ',')
            p = p.Substring(0, p.Length - 1);
        p = p + ",\"" + GetRequestKey(socialType) + "/" + _userKey + "\"";
        // Wraps the list as
        // {"serviceName":"UserService","methodName":"getFriends","parameters":[[11,12],"5","key/userKey"]}
        // for the friends example.
        p = "{\"serviceName\":\"" + ServiceName + "\",\"methodName\":\"" + MethodName + "\",\"parameters\":[" + p + "]}";
        return Send(socialType, p, callback);
    }

    public RequestObject Send(SocialNetworkType socialType, string data, Action<string> callback = null)
    {
        string tServerURL = string.Empty;
        string sServerURL = string.Empty;
        // Any type other than the three listed logs and returns null without sending, so its
        // callback never fires.
        switch (socialType)
        {
            case SocialNetworkType.Facebook:
                tServerURL = FBTestURL;
                sServerURL = FBServerURL;
                break;
            case SocialNetworkType.VK:
                tServerURL = VKTestURL;
                sServerURL = VKServerURL;
                break;
            case SocialNetworkType.OK:
                tServerURL = OKTestURL;
                sServerURL = OKServerURL;
                break;
            default:
                Debug.Log("Invalid social network type!");
                return null;
        }

        string ServerURL = UseTestServer ? tServerURL : sServerURL;
        if (ServerURL.Length == 0)
        {
            Debug.Log("Invalid server URL");
            return null;
        }
        ServerURL = ServerURL + "?contentType=application/json";
        byte[] postData = Encoding.UTF8.GetBytes(data);
        // Each call clones the prefab at this object's position; the clone starts sending
        // immediately and manages its own lifetime.
        _request = Instantiate(this.RequestObject, this.transform.position, Quaternion.identity) as RequestObject;
        _request.Send(ServerURL, postData, callback);
        return _request;
    }

    public void Abort()
    {
        // Cancels only the latest request, and CloseRequest destroys it without invoking its
        // callback. A request that has already finished has been destroyed, and Unity's null
        // comparison then treats it as null, so this block is skipped.
        if (_request != null)
        {
            _request.CloseRequest();
            _request = null;
        }
    }

    public string GetRequestKey(SocialNetworkType type)
    {
        string testKey = string.Empty, requestKey = string.Empty;
        switch (type) 
        { 
            case SocialNetworkType.Facebook:
                testKey = FBTestRequestKey;
                requestKey = FBServerRequestKey;
                break;
            case SocialNetworkType.VK:
                testKey = VKTestRequestKey;
                requestKey = VKServerRequestKey;
                break;
            case SocialNetworkType.OK:
                testKey = OKTestRequestKey;
                requestKey = OKServerRequestKey;
                break;
        }; 
        // Types that are not listed fall through with both keys empty.
        return UseTestServer ? testKey : requestKey;
    }

    #endregion
}
