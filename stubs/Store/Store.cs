// Stand-in for the app store's billing plug-in used by the weapon shop's in-app purchases (WeaponShop_IAPController
// and its store items), written for this project: it sells nothing. A purchase always ends cancelled and a restore
// brings back nothing, unless a test's own call to MarkPaid has marked a product as paid.
using System;
using System.Collections.Generic;

public static class Store
{
	// product id of a purchase that went through
	public static event Action<string> purchaseSuccessful;
	// product id of a purchase that was cancelled
	public static event Action<string> purchaseCancelled;
	// the product ids that a restore brought back
	public static event Action<string[]> restoreFinished;

	static HashSet<string> paid = new HashSet<string>();

	public static void Purchase(string productId)
	{
		if (paid.Contains(productId))
		{
			if (purchaseSuccessful != null)
				purchaseSuccessful(productId);
		}
		else if (purchaseCancelled != null)
			purchaseCancelled(productId);
	}

	public static void RestoreCompletedTransactions()
	{
		string[] restored = new string[paid.Count];
		paid.CopyTo(restored);
		if (restoreFinished != null)
			restoreFinished(restored);
	}

	// for tests only: the store answers that this product is paid
	public static void MarkPaid(string productId)
	{
		paid.Add(productId);
	}

	internal static void ResetState()
	{
		paid.Clear();
		purchaseSuccessful = null;
		purchaseCancelled = null;
		restoreFinished = null;
	}
}
