/*
 * Bridges the shop to the Android purchase layer through name-keyed notifications registered in
 * Awake. Billing setup starts in Awake, and when it succeeds product info is requested; the
 * product-info handler then consumes each pack and pushes its price to ShopManager. A purchase
 * runs BeginPurchase, notification_askuser completes it, and notification_purchase_succeeded posts
 * the current inventory. The product-info handler runs again on
 * NOTIFICATION_POST_CURRENT_INVENTORY_SUCCEEDED and consumes, and only
 * notification_consume_succeeded reports success, so coins are credited after consumption.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class StoreController : MonoBehaviour {

	public static StoreController Instance;
	
	public const string SMALL_COIN_PACK = "com.norvotia.emojishuffle.smallcoinpack";
	public const string LARGE_COIN_PACK = "com.norvotia.emojishuffle.largecoinpack";
	public const string HUGE_COIN_PACK = "com.norvotia.emojishuffle.hugecoinpack";
	
	/// <summary>
	/// The three coin pack IDs in small, large, huge order; every per-product loop walks this list.
	/// </summary>
	private List<string> ProductIDs = new List<string>();
	/// <summary>
	/// Price strings per product, seeded with "error" until real prices arrive.
	/// </summary>
	public Dictionary<string, string> ProductInfo = new Dictionary<string, string>();

	public Dictionary<string, string> GetProductInfo(string productID)
	{
		return lorvozaPurchaseAndroid.productInformation(productID);
	}
	
	void Awake()
	{
		Instance = this;
		
		Debug.Log("StoreController::Awake");
		ProductInfo.Add(SMALL_COIN_PACK, "error");
		ProductInfo.Add(LARGE_COIN_PACK, "error");
		ProductInfo.Add(HUGE_COIN_PACK, "error");
		
		ProductIDs.Add(SMALL_COIN_PACK);
		ProductIDs.Add(LARGE_COIN_PACK);
		ProductIDs.Add(HUGE_COIN_PACK);
		
		// Observers are added before Initialize starts the service, so the handlers exist when its
		// notifications arrive.
		NotificationCenter.Instance.AddObserver(notification_purchase_productinformation, "NOTIFICATION_PURCHASE_PRODUCTINFORMATION");
		NotificationCenter.Instance.AddObserver(notification_purchase_productinformation, "NOTIFICATION_POST_CURRENT_INVENTORY_SUCCEEDED");
		NotificationCenter.Instance.AddObserver(notification_purchase_succeeded, "NOTIFICATION_PURCHASE_SUCCEEDED");
		NotificationCenter.Instance.AddObserver(notification_purchase_failed, "NOTIFICATION_PURCHASE_FAILED");
		NotificationCenter.Instance.AddObserver(notification_billing_init_succeeded, "NOTIFICATION_BILLING_INITIALIZE_SUCCEEDED");
		NotificationCenter.Instance.AddObserver(notification_billing_init_failed, "NOTIFICATION_BILLING_INITIALIZE_FAILED");
		NotificationCenter.Instance.AddObserver(notification_askuser, "NOTIFICATION_PURCHASE_ASKUSER");
		NotificationCenter.Instance.AddObserver(notification_consume_succeeded, "NOTIFICATION_PURCHASE_CONSUMPTION_SUCCEEDED");
		NotificationCenter.Instance.AddObserver(notification_consume_failed, "NOTIFICATION_PURCHASE_CONSUMPTION_FAILED");
		
		Initialize();


	}
	
	void OnDestroy()
	{
		Debug.Log("StoreController::OnDestroy");
		lorvozaPurchaseAndroid.cleanupService();
	}
	
	/// <summary>
	/// Only resuming reconnects the service; pausing just logs.
	/// </summary>
	void OnApplicationPause(bool paused) 
	{
		Debug.Log("StoreController::OnApplicationPause: " + paused.ToString());
		
		if(!paused)
		{
			lorvozaPurchaseAndroid.resumeUsingService();
		}
	}
	
	public void Initialize()
	{
		Debug.Log("StoreController::Initialize");
		lorvozaPurchaseAndroid.setupService();
		lorvozaPurchaseAndroid.startUsingService();
	}
	
	public bool CheckForInternetConnection()
	{
		return lorvozaManager.checkForInternetConnection();
	}
	
	public void BeginPurchase(string productID)
	{
		Debug.Log("StoreController::BeginPurchase " + productID);

		
		// With no connection the purchase is reported as failed at once and the purchase layer is
		// never called.
		if(lorvozaManager.checkForInternetConnection() == false)
		{
			Debug.Log ("StoreController::BeginPurchase 1");
			ShopManager.Instance.OnPurchaseFinished (false, productID);
			return;
		}
		
		// A start that returns false is reported as failed too, but execution still reaches the
		// final log.
		if(lorvozaPurchaseAndroid.beginPurchase(productID) == false)
		{
			Debug.Log ("StoreController::BeginPurchase 2");
			ShopManager.Instance.OnPurchaseFinished (false, productID);
		}


		Debug.Log ("StoreController::BeginPurchase 3");
	}
	
	
	public void ConsumePurchase(string productID)
	{
		Debug.Log("StoreController::ConsumePurchase " + productID);
		
		// Errors are caught so one failing consume does not stop the loop over products in the
		// product-info handler.
		try
		{
			lorvozaPurchaseAndroid.consumePurchase(productID);
		}
		catch (Exception)
		{
			print ("Consume call failed!");
		}
	}
	
	public void GetProductsInfo()
	{
		Debug.Log("StoreController::GetProductsInfo");
		lorvozaPurchase.acquireProductInformationForProducts(ProductIDs);
	}
	
	public void notification_purchase_productinformation(string notification)
	{
		Debug.Log("StoreController::notification_purchase_productinformation: " + notification);
		Debug.Log ("StoreController:: notification_purchase" + notification);


		// Each product is consumed before its price is read, so an owned pack is cleared and its
		// consume notification credits the coins.
		foreach(string ID in ProductIDs)
		{
			Debug.Log("StoreController::consuming Purchase" + ID);
			
			ConsumePurchase(ID);
			Dictionary<string, string> productInfo = lorvozaPurchaseAndroid.productInformation(ID);

			foreach(KeyValuePair<string, string> entry in productInfo)
			{
				Debug.Log ("StoreController:: product info: " + entry.Key + " " + entry.Value );
			}
			
			// Only a non-empty price replaces the entry. Remove then Add is needed because
			// Dictionary.Add throws on an existing key.
			if(String.IsNullOrEmpty(productInfo["price"]) == false)
			{
				ShopManager.Instance.setPriceForSKU(ID, productInfo["price"]);
				ProductInfo.Remove(ID);
				ProductInfo.Add(ID, productInfo["price"]);
			}
		}
		// this Means all products are ready to go

		ShopManager.Instance.OnProductsAreAvailable();
	}
	
	// used to update inventory for gifted quantities, make sure to hook notifications before makking purchase
	public void notification_purchase_succeeded(string notification)
	{
		Debug.Log ("StoreController::about to make a purchase");
		
		// The notification text itself is the product ID.
		string productID = notification;
		
		Debug.Log("StoreController::notification_purchase_succeeded: " + notification);
		
		Fabric.Answers.Answers.LogPurchase(
			default(decimal?),
			null,
			default(bool?),
			null,
			"currency",
			notification,
			null);  
		
		Debug.Log ("StoreController::step 1 to make a purchase");
		// An empty ID ends the flow as a failure with an empty product ID, so nothing is credited.
		if(String.IsNullOrEmpty(productID)) 
		{
			Debug.Log("StoreController::notification_purchase_succeeded: unable to retrieve product ID: " + notification);
			ShopManager.Instance.OnPurchaseFinished (false, string.Empty);
			return;
		}
		
		

		
		// Posts the current inventory once per product ID. Its success notification is routed to
		// notification_purchase_productinformation, which consumes the packs and so leads to
		// crediting.
		foreach(string ID in ProductIDs)
		{
			Debug.Log("StoreController::getting product info for Purchase" + ID);
			GetProductInfo(ID);
			lorvozaPurchaseAndroid.postCurrentInventory();
		}
	
	}
	
	private void notification_purchase_failed(string notification)
	{
		Debug.Log("StoreController::notification_purchase_failed: " + notification);
		// A failed purchase is still consumed, here without the try/catch that ConsumePurchase
		// uses.
		lorvozaPurchaseAndroid.consumePurchase(notification);
		Debug.Log("StoreController::tried to consume: " + notification);
	}
	
	// if consumption of edible inapps is successful
	public void notification_consume_succeeded(string productID)
	{
		// The consumed product's ID decides the coin amount in ShopManager; this is the only place
		// that reports success.
		ShopManager.Instance.OnPurchaseFinished(true, productID);
		Debug.Log("StoreController::notification_consume_succeeded: " + productID);
		
	}
	
	// if consumption of edible inapps is failed
	public void notification_consume_failed(string notification)
	{
		Debug.Log("StoreController::notification_consume_failed: " + notification);
		
	}
	
	
	private void notification_billing_init_succeeded(string notification)
	{
		Debug.Log("StoreController::notification_billing_init_succeeded: " + notification);
		//when initialized, price info for all items will arrive
		GetProductsInfo();
	}
	
	private void notification_billing_init_failed(string notification)
	{
		Debug.Log("StoreController::notification_billing_init_failed: " + notification);

	}
	
	public void notification_askuser(string productID)
	{
		Debug.Log("StoreController::notification_askuser: " + productID);
		// The ask-user step is answered by completing the purchase straight away.
		lorvozaPurchaseAndroid.completePurchase(productID);
	}
	

}
