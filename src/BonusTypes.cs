using UnityEngine;

/// <summary>
/// (int)type indexes GoodiesBuyBonusWindow.Bonuses, so the order must follow that array; it also
/// matches the sprites "bonus_1".."bonus_4" and RewardTypes.BonusTail..BonusHand.
/// </summary>
public enum BonusTypes
{
	Tail = 0,
	MagicWand = 1,
	Tornado = 2,
	Hand = 3
}
