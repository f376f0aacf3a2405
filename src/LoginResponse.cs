/// <summary>
/// The result of a social login: the network, the user's id on it and the access token.
/// </summary>
public class LoginResponse : BaseResponse
{
	public SocialNetworkType Type { get; set; }
	public string UserId { get; set; }
	public string AccessToken { get; set; }

	public LoginResponse()
	{
		Type = SocialNetworkType.None;
		UserId = string.Empty;
		AccessToken = string.Empty;
	}
}
