/*
 * Eight reward kinds numbered 0 to 7, with Coins as the default.
 */
using UnityEngine;

public enum RewardTypes
{
	Coins = 0,
	BonusTail = 1,
	BonusMagicWand = 2,
	BonusTornado = 3,
	BonusHand = 4,
	BonusChest = 5,
	Lives = 6,
	Moves = 7,
}
