/// <summary>
/// InApp true asks for the friends who play the game, false for the friends who can be invited.
/// </summary>
public class GetFriendsOptions
{
	public bool InApp { get; set; }
}
