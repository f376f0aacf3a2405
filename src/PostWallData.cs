/// <summary>
/// A post to the user's wall: the message, the link and its caption, description and picture.
/// </summary>
public class PostWallData
{
	public string Message { get; set; }
	public string Link { get; set; }
	public string Caption { get; set; }
	public string Description { get; set; }
	public string PictureUrl { get; set; }

	public PostWallData()
	{
		Message = string.Empty;
		Link = string.Empty;
		Caption = string.Empty;
		Description = string.Empty;
		PictureUrl = string.Empty;
	}
}
