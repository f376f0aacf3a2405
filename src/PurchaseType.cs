/*
 * Eight purchase kinds, 0 to 7, in the same order as ShopTypes.
 */
using UnityEngine;

public enum PurchaseType
{
		CoinsPackage1 = 0,
		CoinsPackage2 = 1,
		CoinsPackage3 = 2,
		CoinsPackage4 = 3,
		Action1 = 4,
		Action2 = 5,
		Chest = 6,
		Level11 = 7
}
