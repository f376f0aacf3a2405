/// <summary>
/// Whose profile to get: an empty Uid means the logged-in user.
/// </summary>
public class GetProfileOptions
{
	public string Uid { get; set; }

	public GetProfileOptions()
	{
		Uid = string.Empty;
	}
}
