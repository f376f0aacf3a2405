/// <summary>
/// An invite or app request: the friends it goes to, and its title and message. After a
/// successful request UserIds holds the friends it was sent to.
/// </summary>
public class InviteData
{
	public string[] UserIds { get; set; }
	public string Title { get; set; }
	public string Message { get; set; }

	public InviteData()
	{
		UserIds = new string[0];
		Title = string.Empty;
		Message = string.Empty;
	}
}
