// Stand-in for the Facebook SDK for Unity's result types (Facebook.Unity.IResult and its login, graph, app request and share kinds) and AccessToken.
using System.Collections.Generic;

namespace Facebook.Unity
{
	public interface IResult
	{
		string Error { get; }
		bool Cancelled { get; }
		IDictionary<string, object> ResultDictionary { get; }
	}

	public interface ILoginResult : IResult
	{
		AccessToken AccessToken { get; }
	}

	public interface IGraphResult : IResult
	{
	}

	public interface IAppRequestResult : IResult
	{
		string RequestID { get; }
		IEnumerable<string> To { get; }
	}

	public interface IShareResult : IResult
	{
		string PostId { get; }
	}

	internal class Result : ILoginResult, IGraphResult, IAppRequestResult, IShareResult
	{
		public string Error { get; set; }
		public bool Cancelled { get; set; }
		public IDictionary<string, object> ResultDictionary { get; set; }
		public AccessToken AccessToken { get; set; }
		public string RequestID { get; set; }
		public IEnumerable<string> To { get; set; }
		public string PostId { get; set; }
	}

	/// <summary>
	/// The SDK's AccessToken also carries an expiration time, permissions and last refresh; this
	/// one holds only the token string and user id.
	/// </summary>
	public class AccessToken
	{
		public static AccessToken CurrentAccessToken { get; internal set; }

		public string TokenString { get; private set; }
		public string UserId { get; private set; }

		internal AccessToken(string tokenString, string userId)
		{
			TokenString = tokenString;
			UserId = userId;
		}
	}
}
