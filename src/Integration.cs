using System;

/// <summary>
/// The social-network facade: login, the user's profile, friends, wall posts, invites and app
/// requests. Every call with a callback calls back exactly once: Code 10 on success, -13 when
/// the user cancels, another negative code on an error.
/// No social network SDK is wired in yet, so nobody is ever logged in: Login and every request
/// answer CODE_UNAVAILABLE, Logout succeeds, GetAuthData gives a logged-out LoginResponse.
/// </summary>
public static class Integration
{
	public const int CODE_SUCCESS = 10;
	public const int CODE_CANCEL = -13;
	public const int CODE_UNAVAILABLE = -1;

	private const string UNAVAILABLE_TEXT = "No social network SDK";

	// The current session; Code 10 while logged in.
	private static LoginResponse _auth = new LoginResponse();
	private static SocialProfile _profile;

	public static void Init()
	{
		_auth = new LoginResponse();
		_profile = null;
	}

	public static void Login(LoginOptions options, Action<LoginResponse> callback)
	{
		LoginResponse response = new LoginResponse();
		response.Type = options.SocialNetwork;
		Unavailable(response);
		callback(response);
	}

	/// <summary>
	/// Closes whatever session is open, whatever type says, and always calls back.
	/// </summary>
	public static void Logout(Action<BaseResponse> callback, SocialNetworkType type)
	{
		_auth = new LoginResponse();
		_profile = null;
		BaseResponse response = new BaseResponse();
		response.Code = CODE_SUCCESS;
		response.Text = "Logged out";
		callback(response);
	}

	public static bool IsLogined()
	{
		return _auth.Code == CODE_SUCCESS;
	}

	/// <summary>
	/// The logged-in user's profile; null when nobody is logged in.
	/// </summary>
	public static SocialProfile GetUserProfile()
	{
		return _profile;
	}

	public static void GetUserProfile(GetProfileOptions options, Action<ProfileResponse> callback)
	{
		ProfileResponse response = new ProfileResponse();
		Unavailable(response);
		callback(response);
	}

	public static void GetFriends(GetFriendsOptions options, Action<FriendsListResponse> callback)
	{
		FriendsListResponse response = new FriendsListResponse();
		Unavailable(response);
		callback(response);
	}

	public static void WallPost(PostWallData data, Action<BaseResponse> callback)
	{
		BaseResponse response = new BaseResponse();
		Unavailable(response);
		callback(response);
	}

	public static void InviteFriends(InviteData data, Action<BaseResponse> callback)
	{
		BaseResponse response = new BaseResponse();
		Unavailable(response);
		callback(response);
	}

	public static void SendAppRequest(InviteData data, Action<BaseResponse> callback)
	{
		BaseResponse response = new BaseResponse();
		Unavailable(response);
		callback(response);
	}

	/// <summary>
	/// The current session, never null: Type None when nobody is logged in.
	/// </summary>
	public static LoginResponse GetAuthData()
	{
		return _auth;
	}

	private static void Unavailable(BaseResponse response)
	{
		response.Code = CODE_UNAVAILABLE;
		response.Text = UNAVAILABLE_TEXT;
	}
}
