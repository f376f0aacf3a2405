/*
 * Three social network request kinds, implicitly numbered 0 to 2 in order.
 */
using UnityEngine;

public enum SocialNetworkRequset
{
	Login,
	WallPost,
	InviteToApp
}
