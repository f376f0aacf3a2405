/// <summary>
/// The result of a profile request; Profile is the user's profile on success.
/// </summary>
public class ProfileResponse : BaseResponse
{
	public SocialProfile Profile { get; set; }

	public ProfileResponse()
	{
		Profile = new SocialProfile();
	}
}
