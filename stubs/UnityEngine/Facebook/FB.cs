// Stand-in for the Facebook SDK for Unity's Facebook.Unity.FB: init, login (the session kept in a file until LogOut), Graph API reads, the app request and feed dialogs, answered from the social graph file on the next frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();

	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public enum HttpMethod
	{
		GET
	}

	public static class FB
	{
		// Only tests set this: the next dialog (login, app request, feed) is closed by the user. It clears itself.
		public static bool NextDialogCancelled;

		private const string PluginName = "UnityFacebookSDKPlugin";
		private static int lastId = 1000;

		public static bool IsLoggedIn
		{
			get { return AccessToken.CurrentAccessToken != null; }
		}

		// Reads the graph and the stored session; done at once.
		public static void Init(InitDelegate onInitComplete = null)
		{
			SocialGraph.Load();
			AccessToken.CurrentAccessToken = SocialGraph.ReadSession();
			if (onInitComplete != null)
			{
				onInitComplete();
			}
		}

		// An open session is answered as it is; otherwise the login dialog opens and the player signs in as the graph's "me".
		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			Result result = new Result();
			if (AccessToken.CurrentAccessToken == null)
			{
				if (TakeCancel())
				{
					result.Cancelled = true;
				}
				else
				{
					AccessToken token = new AccessToken("EAAG" + Guid.NewGuid().ToString("N"), SocialGraph.MeId);
					SocialGraph.WriteSession(token);
					AccessToken.CurrentAccessToken = token;
				}
			}
			result.AccessToken = AccessToken.CurrentAccessToken;
			Answer(callback, result);
		}

		public static void LogOut()
		{
			AccessToken.CurrentAccessToken = null;
			SocialGraph.DeleteSession();
		}

		// Graph API: "/me", "/me/friends", "/me/invitable_friends", "/<id of me or a friend>", each with "?fields=a,b".
		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null)
		{
			Result result = new Result();
			if (!IsLoggedIn)
			{
				result.Error = "An active access token must be used to query information about the current user.";
			}
			else
			{
				string error;
				result.ResultDictionary = SocialGraph.Query(query, out error);
				result.Error = error;
			}
			Answer(callback, result);
		}

		// The requests dialog, sent to the given friends; with nobody to send to the player can only close it.
		public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
		{
			Result result = new Result();
			List<string> recipients = to == null ? new List<string>() : new List<string>(to);
			if (!IsLoggedIn)
			{
				result.Error = "The user is not logged in.";
			}
			else if (TakeCancel() || recipients.Count == 0)
			{
				result.Cancelled = true;
			}
			else
			{
				result.RequestID = (++lastId).ToString();
				result.To = recipients;
				result.ResultDictionary = new Dictionary<string, object> { { "request", result.RequestID }, { "to", recipients } };
				Debug.Log("Facebook: request " + result.RequestID + " \"" + title + ": " + message + "\" to " + string.Join(",", recipients));
			}
			Answer(callback, result);
		}

		// The feed dialog: a story with a link on the player's wall.
		public static void FeedShare(string toId = "", Uri link = null, string linkName = "", string linkCaption = "", string linkDescription = "", Uri picture = null, string mediaSource = "", FacebookDelegate<IShareResult> callback = null)
		{
			Result result = new Result();
			if (!IsLoggedIn)
			{
				result.Error = "The user is not logged in.";
			}
			else if (TakeCancel())
			{
				result.Cancelled = true;
			}
			else
			{
				result.PostId = AccessToken.CurrentAccessToken.UserId + "_" + (++lastId);
				result.ResultDictionary = new Dictionary<string, object> { { "post_id", result.PostId } };
				Debug.Log("Facebook: feed post " + result.PostId + " \"" + linkName + "\" " + link);
			}
			Answer(callback, result);
		}

		private static bool TakeCancel()
		{
			bool cancel = NextDialogCancelled;
			NextDialogCancelled = false;
			return cancel;
		}

		private static void Answer<T>(FacebookDelegate<T> callback, T result) where T : IResult
		{
			if (callback != null)
			{
				PluginDispatcher.Later(PluginName, 1, () => callback(result));
			}
		}
	}
}
