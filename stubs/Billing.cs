// Stand-in for the billing SDK's wrapper (the app store): NotificationCenter, lorvozaManager,
// lorvozaPurchase and lorvozaPurchaseAndroid. Its own catalogue holds the three coin packs. A
// purchase answers unpaid (NOTIFICATION_PURCHASE_FAILED) unless a test's own call has set
// approvePurchases: then it asks the user, completes, and the product is owned until consumed.
// Notifications are delivered on the next frame, as messages from the native side are.
using System;
using System.Collections.Generic;
using UnityEngine;

public class NotificationCenter
{
	public static NotificationCenter Instance = new NotificationCenter ();
	Dictionary<string, List<Action<string>>> observers = new Dictionary<string, List<Action<string>>> ();

	internal static void Reset ()
	{
		Instance = new NotificationCenter ();
	}

	public void AddObserver (Action<string> observer, string name)
	{
		if (!observers.ContainsKey (name))
			observers [name] = new List<Action<string>> ();
		observers [name].Add (observer);
	}

	public void PostNotification (string name, string argument)
	{
		Engine.NextFrame (() => {
			List<Action<string>> list;
			if (observers.TryGetValue (name, out list))
				foreach (Action<string> observer in list.ToArray ())
					observer (argument);
		});
	}
}

public static class lorvozaManager
{
	public static bool checkForInternetConnection ()
	{
		return true;
	}
}

public static class lorvozaPurchase
{
	public static void acquireProductInformationForProducts (List<string> productIds)
	{
		NotificationCenter.Instance.PostNotification ("NOTIFICATION_PURCHASE_PRODUCTINFORMATION", string.Join (",", productIds));
	}
}

public static class lorvozaPurchaseAndroid
{
	static readonly Dictionary<string, string> catalogue = new Dictionary<string, string> {
		{ "com.norvotia.emojishuffle.smallcoinpack", "$0.99" },
		{ "com.norvotia.emojishuffle.largecoinpack", "$2.99" },
		{ "com.norvotia.emojishuffle.hugecoinpack", "$4.99" }
	};
	static HashSet<string> owned = new HashSet<string> ();

	/// <summary>Only a test sets this: the store then approves purchases instead of answering unpaid.</summary>
	public static bool approvePurchases;

	internal static void Reset ()
	{
		owned.Clear ();
		approvePurchases = false;
	}

	static void Post (string name, string productId)
	{
		NotificationCenter.Instance.PostNotification (name, productId);
	}

	public static void setupService ()
	{
		Post ("NOTIFICATION_BILLING_INITIALIZE_SUCCEEDED", string.Empty);
	}

	public static void startUsingService ()
	{
	}

	public static void resumeUsingService ()
	{
	}

	public static void cleanupService ()
	{
	}

	public static Dictionary<string, string> productInformation (string productId)
	{
		string price;
		catalogue.TryGetValue (productId, out price);
		return new Dictionary<string, string> { { "productId", productId }, { "price", price ?? string.Empty } };
	}

	public static bool beginPurchase (string productId)
	{
		if (!catalogue.ContainsKey (productId))
			return false;
		Post (approvePurchases ? "NOTIFICATION_PURCHASE_ASKUSER" : "NOTIFICATION_PURCHASE_FAILED", productId);
		return true;
	}

	public static void completePurchase (string productId)
	{
		owned.Add (productId);
		Post ("NOTIFICATION_PURCHASE_SUCCEEDED", productId);
	}

	public static void postCurrentInventory ()
	{
		Post ("NOTIFICATION_POST_CURRENT_INVENTORY_SUCCEEDED", string.Empty);
	}

	public static void consumePurchase (string productId)
	{
		Post (owned.Remove (productId) ? "NOTIFICATION_PURCHASE_CONSUMPTION_SUCCEEDED" : "NOTIFICATION_PURCHASE_CONSUMPTION_FAILED", productId);
	}
}
