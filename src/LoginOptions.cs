/// <summary>
/// What to log in with.
/// </summary>
public class LoginOptions
{
	public SocialNetworkType SocialNetwork { get; set; }
}
