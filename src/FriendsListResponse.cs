using System.Collections.Generic;

/// <summary>
/// The result of a friends request: the in-app or the invitable friends, as asked.
/// </summary>
public class FriendsListResponse : BaseResponse
{
	public List<SocialProfile> FriendsList { get; set; }

	public FriendsListResponse()
	{
		FriendsList = new List<SocialProfile>();
	}
}
