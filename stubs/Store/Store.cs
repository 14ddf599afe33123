// Stand-in for the app store's billing plug-in used by the weapon shop's in-app purchases (WeaponShop_IAPController
// and its store items), written for this project: it sells nothing. A purchase always ends cancelled and a restore
// brings back nothing, unless a test's own call to MarkPaid has marked a product as paid. As with the plug-in, the
// answer comes on a later frame (the host delivers it at the start of the next frame), not inside the call.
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
	static List<Action> answers = new List<Action>();

	public static void Purchase(string productId)
	{
		answers.Add(delegate
		{
			if (paid.Contains(productId))
			{
				if (purchaseSuccessful != null)
					purchaseSuccessful(productId);
			}
			else if (purchaseCancelled != null)
				purchaseCancelled(productId);
		});
	}

	public static void RestoreCompletedTransactions()
	{
		answers.Add(delegate
		{
			string[] restored = new string[paid.Count];
			paid.CopyTo(restored);
			if (restoreFinished != null)
				restoreFinished(restored);
		});
	}

	// called by the host at the start of each frame: the answers to the requests of the frames before
	internal static void DeliverAnswers()
	{
		Action[] due = answers.ToArray();
		answers.Clear();
		foreach (Action answer in due)
		{
			try
			{
				answer();
			}
			catch (Exception e)
			{
				UnityEngine.Host.ReportException(e, null, "Store answer");
			}
		}
	}

	// for tests only: the store answers that this product is paid
	public static void MarkPaid(string productId)
	{
		paid.Add(productId);
	}

	internal static void ResetState()
	{
		paid.Clear();
		answers.Clear();
		purchaseSuccessful = null;
		purchaseCancelled = null;
		restoreFinished = null;
	}
}
