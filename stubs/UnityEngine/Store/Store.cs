// Stand-in for an in-app billing plug-in (OpenIAB-style): products, inventory query and purchases, answered a few frames later through callbacks. It answers unpaid.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Billing
{
	public static class Store
	{
		// Only tests set this: while true, purchases of the store's products are paid.
		public static bool PayNextPurchases;

		private const int AnswerFrames = 3;
		private static readonly Dictionary<string, float> products = new Dictionary<string, float>();

		// The products as listed in the store's console: id and price in US dollars.
		public static void Init(string storeName, Dictionary<string, float> productPrices)
		{
			products.Clear();
			foreach (KeyValuePair<string, float> product in productPrices)
			{
				products[product.Key] = product.Value;
			}
			Debug.Log("Billing (" + storeName + "): " + products.Count + " products");
		}

		// The localised price of each asked product the store lists.
		public static void QueryInventory(string[] productIds, Action<Dictionary<string, string>> onSucceeded)
		{
			Dictionary<string, string> prices = new Dictionary<string, string>();
			foreach (string id in productIds)
			{
				float price;
				if (products.TryGetValue(id, out price))
				{
					prices[id] = string.Format(CultureInfo.InvariantCulture, "${0:0.00}", price);
				}
			}
			PluginDispatcher.Later("BillingService", AnswerFrames, () => onSucceeded(prices));
		}

		public static void Purchase(string productId, Action<string> onPaid, Action<string, string> onFailed)
		{
			string error = null;
			if (!products.ContainsKey(productId))
			{
				error = "unknown product";
			}
			else if (!PayNextPurchases)
			{
				error = "billing unavailable";
			}
			if (error == null)
			{
				PluginDispatcher.Later("BillingService", AnswerFrames, () => onPaid(productId));
			}
			else
			{
				PluginDispatcher.Later("BillingService", AnswerFrames, () => onFailed(productId, error));
			}
		}
	}
}
