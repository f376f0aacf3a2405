using System;
using System.Collections.Generic;
using System.Globalization;
using Facebook.Unity;

/// <summary>
/// The social-network facade over the Facebook SDK: login, the user's profile, friends, wall posts,
/// invites and app requests. Every call with a callback calls back exactly once: Code 10 on success,
/// -13 when the user cancels, another negative code on an error. The SDK keeps the session until
/// Logout, so a player signed in before is still signed in after a restart.
/// Only Facebook is wired in: VK and OK sign in through a web view that needs the Android plug-in,
/// so their login answers CODE_UNAVAILABLE.
/// </summary>
public static class Integration
{
	public const int CODE_SUCCESS = 10;
	public const int CODE_CANCEL = -13;
	public const int CODE_UNAVAILABLE = -1;
	public const int CODE_ERROR = -2;

	private static readonly string[] READ_PERMISSIONS = { "public_profile", "user_friends", "user_birthday", "user_location" };
	private const string PROFILE_FIELDS = "id,name,first_name,last_name,picture,gender,location,birthday";
	private const string FRIEND_FIELDS = "id,name,first_name,last_name,picture";

	// A Facebook session is open (restored by Init or made by Login), and the user's profile.
	private static bool _logined;
	private static SocialProfile _profile;

	public static void Init()
	{
		_logined = false;
		_profile = null;
		FB.Init(OnInitComplete);
	}

	private static void OnInitComplete()
	{
		if (FB.IsLoggedIn)
		{
			_logined = true;
			FB.API("/me?fields=" + PROFILE_FIELDS, HttpMethod.GET, (IGraphResult result) =>
			{
				if (_logined && Succeeded(result, new BaseResponse()))
				{
					_profile = ReadProfile(result.ResultDictionary);
				}
			});
		}
	}

	public static void Login(LoginOptions options, Action<LoginResponse> callback)
	{
		LoginResponse response = new LoginResponse();
		response.Type = options.SocialNetwork;
		if (options.SocialNetwork != SocialNetworkType.Facebook)
		{
			response.Code = CODE_UNAVAILABLE;
			response.Text = options.SocialNetwork == SocialNetworkType.None ? "No social network" : options.SocialNetwork + " login needs the Android web view plug-in";
			callback(response);
			return;
		}
		FB.LogInWithReadPermissions(READ_PERMISSIONS, (ILoginResult login) =>
		{
			if (!Succeeded(login, response))
			{
				callback(response);
				return;
			}
			FB.API("/me?fields=" + PROFILE_FIELDS, HttpMethod.GET, (IGraphResult me) =>
			{
				if (Succeeded(me, response))
				{
					_profile = ReadProfile(me.ResultDictionary);
					_logined = true;
					response.UserId = login.AccessToken.UserId;
					response.AccessToken = login.AccessToken.TokenString;
				}
				else
				{
					// No half-open session without a profile.
					FB.LogOut();
					_logined = false;
					_profile = null;
				}
				callback(response);
			});
		});
	}

	/// <summary>
	/// Closes whatever session is open, whatever type says, and always calls back.
	/// </summary>
	public static void Logout(Action<BaseResponse> callback, SocialNetworkType type)
	{
		if (FB.IsLoggedIn)
		{
			FB.LogOut();
		}
		_logined = false;
		_profile = null;
		BaseResponse response = new BaseResponse();
		response.Code = CODE_SUCCESS;
		response.Text = "Logged out";
		callback(response);
	}

	public static bool IsLogined()
	{
		return _logined;
	}

	/// <summary>
	/// The logged-in user's profile; null when nobody is logged in (and, after a restart, until the
	/// restored session's profile has come).
	/// </summary>
	public static SocialProfile GetUserProfile()
	{
		return _profile;
	}

	/// <summary>
	/// The profile of options.Uid, or of the user when it is empty.
	/// </summary>
	public static void GetUserProfile(GetProfileOptions options, Action<ProfileResponse> callback)
	{
		string node = string.IsNullOrEmpty(options.Uid) ? "/me" : "/" + options.Uid;
		FB.API(node + "?fields=" + PROFILE_FIELDS, HttpMethod.GET, (IGraphResult result) =>
		{
			ProfileResponse response = new ProfileResponse();
			if (Succeeded(result, response))
			{
				response.Profile = ReadProfile(result.ResultDictionary);
			}
			callback(response);
		});
	}

	public static void GetFriends(GetFriendsOptions options, Action<FriendsListResponse> callback)
	{
		string edge = options.InApp ? "/me/friends" : "/me/invitable_friends";
		FB.API(edge + "?fields=" + FRIEND_FIELDS, HttpMethod.GET, (IGraphResult result) =>
		{
			FriendsListResponse response = new FriendsListResponse();
			if (Succeeded(result, response))
			{
				foreach (object friend in (List<object>)result.ResultDictionary["data"])
				{
					response.FriendsList.Add(ReadProfile((IDictionary<string, object>)friend));
				}
			}
			callback(response);
		});
	}

	/// <summary>
	/// The feed dialog: the message is the link's name, then its caption, description and picture.
	/// </summary>
	public static void WallPost(PostWallData data, Action<BaseResponse> callback)
	{
		FB.FeedShare(string.Empty, ToUri(data.Link), data.Message, data.Caption, data.Description, ToUri(data.PictureUrl), string.Empty, (IShareResult result) =>
		{
			BaseResponse response = new BaseResponse();
			Succeeded(result, response);
			callback(response);
		});
	}

	/// <summary>
	/// Invites friends who do not play yet.
	/// </summary>
	public static void InviteFriends(InviteData data, Action<BaseResponse> callback)
	{
		AppRequest(data, "app_non_users", callback);
	}

	/// <summary>
	/// A request to friends who play (moves, lives, coins).
	/// </summary>
	public static void SendAppRequest(InviteData data, Action<BaseResponse> callback)
	{
		AppRequest(data, "app_users", callback);
	}

	/// <summary>
	/// The current session, never null: Type None when nobody is logged in.
	/// </summary>
	public static LoginResponse GetAuthData()
	{
		LoginResponse auth = new LoginResponse();
		if (_logined)
		{
			auth.Code = CODE_SUCCESS;
			auth.Type = SocialNetworkType.Facebook;
			auth.UserId = AccessToken.CurrentAccessToken.UserId;
			auth.AccessToken = AccessToken.CurrentAccessToken.TokenString;
		}
		return auth;
	}

	// The requests dialog; on success data.UserIds holds the friends it went to.
	private static void AppRequest(InviteData data, string filter, Action<BaseResponse> callback)
	{
		List<object> filters = new List<object>();
		filters.Add(filter);
		FB.AppRequest(data.Message, data.UserIds, filters, null, null, string.Empty, data.Title, (IAppRequestResult result) =>
		{
			BaseResponse response = new BaseResponse();
			if (Succeeded(result, response))
			{
				data.UserIds = new List<string>(result.To).ToArray();
			}
			callback(response);
		});
	}

	// Writes the SDK result's code and text into the response; true on success.
	private static bool Succeeded(IResult result, BaseResponse response)
	{
		if (result.Cancelled)
		{
			response.Code = CODE_CANCEL;
			response.Text = "Cancelled";
		}
		else if (!string.IsNullOrEmpty(result.Error))
		{
			response.Code = CODE_ERROR;
			response.Text = result.Error;
		}
		else
		{
			response.Code = CODE_SUCCESS;
			response.Text = "Success";
		}
		return response.Code == CODE_SUCCESS;
	}

	// A Graph user: location "City, Country", gender "female"/"male", birthday "MM/dd/yyyy" (or without the year).
	private static SocialProfile ReadProfile(IDictionary<string, object> user)
	{
		SocialProfile profile = new SocialProfile();
		profile.Uid = Text(user, "id");
		profile.Name = Text(user, "name");
		profile.FirstName = Text(user, "first_name");
		profile.LastName = Text(user, "last_name");
		object value;
		if (user.TryGetValue("picture", out value))
		{
			profile.PictureUrl = Text((IDictionary<string, object>)((IDictionary<string, object>)value)["data"], "url");
		}
		if (user.TryGetValue("location", out value))
		{
			string place = Text((IDictionary<string, object>)value, "name");
			int comma = place.LastIndexOf(", ");
			profile.City = comma < 0 ? place : place.Substring(0, comma);
			profile.Country = comma < 0 ? string.Empty : place.Substring(comma + 2);
		}
		string gender = Text(user, "gender");
		profile.Sex = gender == "female" ? 1 : gender == "male" ? 2 : 0;
		DateTime birthday;
		if (DateTime.TryParseExact(Text(user, "birthday"), "MM/dd/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out birthday))
		{
			DateTime today = DateTime.Today;
			profile.Age = today.Year - birthday.Year;
			if (today < birthday.AddYears(profile.Age))
			{
				profile.Age--;
			}
		}
		return profile;
	}

	private static string Text(IDictionary<string, object> node, string key)
	{
		object value;
		return node.TryGetValue(key, out value) && value != null ? value.ToString() : string.Empty;
	}

	private static Uri ToUri(string url)
	{
		return string.IsNullOrEmpty(url) ? null : new Uri(url);
	}
}
