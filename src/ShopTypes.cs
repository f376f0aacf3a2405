/*
 * Eight shop entries numbered 0 to 7, matching PurchaseType value for value.
 */
using UnityEngine;

public enum ShopTypes
{
		Coins1 = 0,
		Coins2 = 1,
		Coins3 = 2,
		Coins4 = 3,
		Action1 = 4,
		Action2 = 5,
		Chest = 6,
		Level11 = 7
}
