using UnityEngine;

/// <summary>
/// Why the buy-lives window is open: the player ran out of lives, or pressed a store button.
/// </summary>
public enum BuyLivesReason
{
	NoLives = 0,
	Store = 1
}
