/// <summary>
/// A user's profile on the social network. Sex: 0 unknown, 1 female, 2 male; Age 0 when unknown.
/// Profiles are compared by reference.
/// </summary>
public class SocialProfile
{
	public string Uid { get; set; }
	public string Name { get; set; }
	public string FirstName { get; set; }
	public string LastName { get; set; }
	public string PictureUrl { get; set; }
	public string City { get; set; }
	public string Country { get; set; }
	public int Age { get; set; }
	public int Sex { get; set; }

	public SocialProfile()
	{
		Uid = string.Empty;
		Name = string.Empty;
		FirstName = string.Empty;
		LastName = string.Empty;
		PictureUrl = string.Empty;
		City = string.Empty;
		Country = string.Empty;
	}
}
