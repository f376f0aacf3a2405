/*
 * Three social networks numbered 1 to 3, with None as 0 and the default.
 */
using UnityEngine;

public enum SocialNetworkType
{
	None = 0,
	Facebook = 1,
	VK = 2,
	OK = 3
}
