using System;
using System.Collections.Generic;
using System.Globalization;
using Billing;
using UnityEngine;

/// <summary>
/// The in-app store facade over the billing plug-in. The store's inventory gives each product's
/// localised price; until it arrives the fallback prices below are shown. A paid purchase credits
/// its coins; a failed one says so.
/// </summary>
public class PaymentController : MonoBehaviour
{
	public event Action OnQueryInventorySucceded;

	/// <summary>
	/// The store the build is for; Google by default.
	/// </summary>
	public StoreTypes StoreType;

	private Dictionary<PurchaseType, string> _storePrices = new Dictionary<PurchaseType, string>();

	/// <summary>
	/// Starts the store with every product (ShopTypes runs parallel to PurchaseType) and asks for
	/// their prices.
	/// </summary>
	public void Init()
	{
		Dictionary<string, float> products = new Dictionary<string, float>();
		foreach (PurchaseType item in Enum.GetValues(typeof(PurchaseType)))
		{
			products[GetProductId(item)] = GetDefaultPrice(item);
		}
		Store.Init(StoreType.ToString().ToLowerInvariant(), products);
		Store.QueryInventory(new List<string>(products.Keys).ToArray(), OnInventoryReceived);
	}

	public void PurchaseItem(PurchaseType item)
	{
		Store.Purchase(GetProductId(item), OnPurchaseSucceeded, OnPurchaseFailed);
	}

	private static string GetProductId(PurchaseType item)
	{
		return "goodies." + ((ShopTypes)(int)item).ToString().ToLowerInvariant();
	}

	private static bool TryGetPurchaseType(string productId, out PurchaseType item)
	{
		foreach (PurchaseType type in Enum.GetValues(typeof(PurchaseType)))
		{
			if (GetProductId(type) == productId)
			{
				item = type;
				return true;
			}
		}
		item = PurchaseType.CoinsPackage1;
		return false;
	}

	public string GetPriceForPackage(PurchaseType item)
	{
		string price;
		if (_storePrices.TryGetValue(item, out price))
		{
			return price;
		}
		return string.Format(CultureInfo.InvariantCulture, "${0:0.00}", GetDefaultPrice(item));
	}

	/// <summary>
	/// Fallback prices in US dollars, the coins of each product priced like the bank's packages.
	/// </summary>
	public float GetDefaultPrice(PurchaseType item)
	{
		switch (item)
		{
			case PurchaseType.CoinsPackage1:
				return 0.99f;
			case PurchaseType.CoinsPackage2:
				return 2.99f;
			case PurchaseType.CoinsPackage3:
				return 9.99f;
			case PurchaseType.CoinsPackage4:
				return 19.99f;
			case PurchaseType.Action1:
				return 0.99f;
			case PurchaseType.Action2:
				return 2.99f;
			case PurchaseType.Chest:
				return 0.99f;
			case PurchaseType.Level11:
				return 4.99f;
		}
		return 0.99f;
	}

	/// <summary>
	/// The number of bonuses in the booster package that sent the player to the store.
	/// </summary>
	public int GetBonusCount(TransactionItem item)
	{
		switch (item)
		{
			case TransactionItem.Package1:
				return Constants.PACKAGE_1_SIZE;
			case TransactionItem.Package2:
				return Constants.PACKAGE_2_SIZE;
			case TransactionItem.Package3:
				return Constants.PACKAGE_3_SIZE;
			case TransactionItem.Package4:
				return Constants.PACKAGE_4_SIZE;
			case TransactionItem.Package5:
				return Constants.PACKAGE_5_SIZE;
			case TransactionItem.Package6:
				return Constants.PACKAGE_6_SIZE;
			case TransactionItem.Package7:
				return Constants.PACKAGE_7_SIZE;
			case TransactionItem.Package8:
				return Constants.PACKAGE_8_SIZE;
		}
		return 0;
	}

	/// <summary>
	/// The store's answer to the inventory query: the localised price of each product.
	/// </summary>
	private void OnInventoryReceived(Dictionary<string, string> prices)
	{
		_storePrices.Clear();
		foreach (KeyValuePair<string, string> price in prices)
		{
			PurchaseType item;
			if (TryGetPurchaseType(price.Key, out item))
			{
				_storePrices[item] = price.Value;
			}
		}
		if (OnQueryInventorySucceded != null)
		{
			OnQueryInventorySucceded();
		}
	}

	/// <summary>
	/// The store's answer to a paid purchase: the coins are credited and the money counted toward
	/// the special offers.
	/// </summary>
	private void OnPurchaseSucceeded(string productId)
	{
		PurchaseType item;
		if (!TryGetPurchaseType(productId, out item))
		{
			return;
		}
		UserDataHolder.AddPurchase(item);
		UserDataHolder.ReportPurchaseForAction(GetDefaultPrice(item), item);
		ShowMessage(LangElement.PurchaseSuccessMessage);
	}

	private void OnPurchaseFailed(string productId, string error)
	{
		Debug.Log("Purchase of " + productId + " failed: " + error);
		ShowMessage(LangElement.PurchaseFailedMessage);
	}

	private void ShowMessage(LangElement message)
	{
		GoodiesInfoWindow window = AppController.GetInstance().WindowsController.ShowWindow(WindowType.Info) as GoodiesInfoWindow;
		window.Init(LangElement.InfoWindowHeader, message, null);
	}
}
