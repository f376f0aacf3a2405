/*
 * Runs a request that targets a list of friends, but first checks connectivity and login.
 * SendRequest stores the callback and friend ids. It then fails at once when offline, sends right
 * away when already logged in, or has the SocialWorker pick a network and log in first. Subclasses
 * override the protected SendRequest and OnRequestFinished to make the server call and turn its
 * reply into a BaseResponse.
 */
using System;
using UnityEngine;

public class BaseSocialRequestHelper : MonoBehaviour
{
    // Links
	protected SocialWorker _sw;
    protected SocialData _socialData;

    protected Action<BaseResponse> _callback;

	// Inner fields
	protected string[] _friendsIds;
	protected bool _isRequsetRunning = false;

	/// <summary>
	/// Must run before SendRequest, because the login and request paths both use these references.
	/// </summary>
	public void Init (SocialWorker socialWorker, SocialData socialData)
	{
		_sw = socialWorker;
		_socialData = socialData;
	}

    public void SendRequest(string[] friendsId, Action<BaseResponse> callback)
    {
        _callback = callback;
		_friendsIds = friendsId;

        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            if (Integration.IsLogined())
            {
                SendRequest(OnRequestFinished);
            }
            else
            {
                _sw.ChooseSocialNetwork(OnNetworkChooseFinished);
            }
        }
        else
        {
			BaseResponse br = new BaseResponse();
			br.Code = SocialWorker.CODE_NO_INTERNET;
			br.Text = "No internet";

			callback(br);
        }
    }
    
    /// <summary>
    /// A None choice ends the flow with a user-cancel response; any other choice goes on to login.
    /// </summary>
    private void OnNetworkChooseFinished(SocialNetworkType type)
	{
		if (type == SocialNetworkType.None)
		{
			BaseResponse br = new BaseResponse();
			br.Text = "Cancel";
			br.Code = SocialWorker.CODE_USER_CANCEL;

			_callback(br);

			return;
		}

		_sw.Login(type, OnLoginFinished, false);
	}

	private void OnLoginFinished(BaseResponse loginResponce)
	{
		if (loginResponce.Code == Integration.CODE_SUCCESS)
		{
			SendRequest(OnRequestFinished);
		}
		else
		{
			_callback(loginResponce);
		}
	}

    protected virtual void SendRequest(Action<string> onRequsetFinished)
    {
        OnRequestFinished(string.Empty);
    }

    protected virtual void OnRequestFinished(string result)
    {
		_callback(new BaseResponse(){Text = "base"});
    }
}
