/*
 * Drives the shop screens: it switches between the home, shop, emoji and background panels, spends
 * coins on emoji and background packs, starts real-money coin purchases through StoreController,
 * and shows new-content badges. Coin purchases go out through StoreController.BeginPurchase and
 * come back through OnPurchaseFinished, which credits Inventory and spawns coin particles from the
 * last tap position. The coin labels do not jump to the new balance. refreshCoins computes a
 * per-second speed from the shown value to Inventory.Instance.Coins, TriggerRollup arms the
 * animation, and Update steps coinDisplay toward the balance each frame.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using AssemblyCSharp;
using Fabric.Answers;

public class ShopManager : MonoBehaviour {

	public const int  SMALL_COIN_AMOUNT = 100;
	public const int  LARGE_COIN_AMOUNT = 300;
	public const int  HUGE_COIN_AMOUNT= 500;

	public GameObject ShopPanel;
	public GameObject HomePanel;
	public GameObject AllEmojiPanel;
	public GameObject EmojiPanel;
	public GameObject AllBackgroundPanel;
	public GameObject BackgroundPanel;
	public Text ShopCoins;
	public Text Shop2Coins;
	public Text Shop3Coins;
	public Text Shop4Coins;
	public Text SmallSkuPrice;
	public Text LargeSkuPrice;
	public Text HugeSkuPrice;
	public GameObject SmallSkuButton;
	public GameObject LargeSkuButton;
	public GameObject HugeSkuButton;
	/// <summary>
	/// Set in Awake to the latest ShopManager; StoreController reaches the shop through it for
	/// prices and purchase results.
	/// </summary>
	public static ShopManager Instance;
	public GameObject NewItemsBadge;
	public GameObject NewEmojiItemBadge;
	public GameObject NewBackgroundItemBadge;
    public ParticleSystem coinParticles;
	
	//Pack Costs
	public int emojiPackCost = 100;
	public int backgroundPackCost = 100;
	
	/// <summary>
	/// Signed coins per second for the rollup, recomputed by refreshCoins; it is negative after
	/// spending, so the label counts down.
	/// </summary>
	float coinDisplaySpeed = 1.0f;
	/// <summary>
	/// Target length of a rollup in seconds; refreshCoins divides the gap by it, so any gap closes
	/// in about 0.75 seconds.
	/// </summary>
	float coinDisplayTime = 0.75f;
	
	/// <summary>
	/// Cleared when Escape goes down while the shop panel is hidden and set again on key release,
	/// so Escape closes the shop only when pressed while the shop panel itself is showing.
	/// </summary>
	private bool handleBackButton;
	/// <summary>
	/// Balance currently shown, kept as a float so fractional per-frame steps add up; it lags
	/// Inventory.Instance.Coins during a rollup.
	/// </summary>
	private float coinDisplay = 0;
	private bool coinDisplayAnimate;
	private Vector3 coinButtonPosition;
	
	void Awake(){
		handleBackButton = true;
		Instance = this;
		// Starts the display at the real balance so no rollup plays on load; relies on
		// Inventory.Instance already being assigned.
		coinDisplay = Inventory.Instance.Coins;		
		refresh();
	}	
	
	// Update is called once per frame
	void Update () {
		if(Input.GetKeyDown(KeyCode.Escape)){
			if(!ShopPanel.activeSelf){
				handleBackButton = false;
			}
			if(handleBackButton){
				closeShop();
			}
		}
		if(Input.GetKeyUp(KeyCode.Escape)){
			handleBackButton = true;
		}
		
		HandleRollup();
	}
	
	public void HandleRollup(Text extraText = null)
	{
		// Steps only while armed and while the whole-number display differs from the balance; once
		// they match, the flag is dropped and a later TriggerRollup is needed. Example: shown 200,
		// balance 500, speed 400 per second, so at 60 fps each frame adds about 6.7.
		if ((int)coinDisplay != Inventory.Instance.Coins && coinDisplayAnimate) {
			coinDisplay += coinDisplaySpeed * Time.deltaTime;
			// Clamps on overshoot in the direction of travel, so the final label is exactly the
			// balance and the animation stops.
			if (coinDisplaySpeed > 0.0f && coinDisplay >= Inventory.Instance.Coins) {
				coinDisplay = Inventory.Instance.Coins;
				coinDisplayAnimate = false;
			}
			if (coinDisplaySpeed < 0.0f && coinDisplay <= Inventory.Instance.Coins) {
				coinDisplay = Inventory.Instance.Coins;
				coinDisplayAnimate = false;
			}
			
			updateCoinText(coinDisplay.ToString("n0"));
			// Lets a caller mirror the counting value on a label outside the four shop labels.
			if (extraText != null) {
				extraText.text = coinDisplay.ToString("n0");
			}
		}
		else{
			coinDisplayAnimate = false;
		}
	}
	
	public void TriggerRollup()
	{
		coinDisplayAnimate = true;
	}
	
	public void refresh(){
		
		// All badges are cleared first so they turn off once their content has been seen.
		NewItemsBadge.SetActive(false);
		NewEmojiItemBadge.SetActive(false);
		NewBackgroundItemBadge.SetActive(false);
		
		if(hasNewContent()){
			NewItemsBadge.SetActive(true);
			
			if(hasNewBackgroundContent()){
				NewBackgroundItemBadge.SetActive(true);
			}
			if(hasNewEmojiContent()){
				NewEmojiItemBadge.SetActive(true);
			}
			
			
		}
		else{
			NewItemsBadge.SetActive(false);
		}
	}

	
	private void SetCoinButtonPos()
	{
		// Uses the first touch, or the mouse when there is no touch, converted to world space with
		// z flattened; OnPurchaseFinished spawns the coin particles at this point.
		if (Input.touchCount > 0)
		{
			Vector2 pos = Input.GetTouch(0).position;
			coinButtonPosition = new Vector3(pos.x,  pos.y, 0);
			coinButtonPosition = Camera.main.ScreenToWorldPoint(coinButtonPosition);
			coinButtonPosition.z = 0;
		}
		else
		{
			Vector3 mpos = Input.mousePosition;
			coinButtonPosition = new Vector3(mpos.x, mpos.y, mpos.z);
			coinButtonPosition = Camera.main.ScreenToWorldPoint(coinButtonPosition);
			coinButtonPosition.z = 0;
		}
	}
	
	public void PurchaseCoins(int amount){
		SetCoinButtonPos();
		
		// Only 10, 30 and 100 start a purchase, and any other amount just refreshes the labels;
		// coins are credited later in OnPurchaseFinished, not here.
		switch (amount) {
		case 10:
		{
			StoreController.Instance.BeginPurchase(StoreController.SMALL_COIN_PACK);
			break;
		}
		case 30:
		{
			StoreController.Instance.BeginPurchase(StoreController.LARGE_COIN_PACK);
			break;
		}
		case 100:
		{
			StoreController.Instance.BeginPurchase(StoreController.HUGE_COIN_PACK);
			break;
		}
		}
		
		
		
		
		refreshCoins();
		
	}



	public void OnProductsAreAvailable()
	{
		
	}
	
	/// <summary>
	/// Called by StoreController with each store price string; an unknown sku is ignored.
	/// </summary>
	public void setPriceForSKU(string sku, string price)
	{
		switch (sku) {
		case StoreController.SMALL_COIN_PACK:
		{
			SmallSkuPrice.text = price;
			break;
		}
		case StoreController.LARGE_COIN_PACK:
		{
			LargeSkuPrice.text = price;
			break;
		}
		case StoreController.HUGE_COIN_PACK:
		{
			HugeSkuPrice.text = price;
			break;
		}
		}
	}
	
	public void OnPurchaseFinished(bool success, string productID)
	{
		// A failed result changes nothing here. On success the product's coin amount is added to
		// Inventory and particles fly to the shop coin label, then refreshCoins sets the rollup
		// speed that the particles' delegate later arms.
		if (success) {
			SoundManager.Instance.playJoyMatch (new Vector3 (0, 0));
			Debug.Log ("ShopManager::On purchase finished!! ");
			switch (productID) {
			case StoreController.SMALL_COIN_PACK:
				{
					Inventory.Instance.AddCoins (ShopManager.SMALL_COIN_AMOUNT);
					PlayCoinParticles (coinButtonPosition, ShopCoins.transform);
					break;
				} 
			case StoreController.LARGE_COIN_PACK:
				{
					Inventory.Instance.AddCoins (ShopManager.LARGE_COIN_AMOUNT);
					PlayCoinParticles (coinButtonPosition, ShopCoins.transform);
					break;
				} 
			case StoreController.HUGE_COIN_PACK:
				{
					Inventory.Instance.AddCoins (ShopManager.HUGE_COIN_AMOUNT);
					PlayCoinParticles (coinButtonPosition, ShopCoins.transform);
					break;
				} 
			}

			refreshCoins ();
		}
	}

    private void PlayCoinParticles(Vector3 position, Transform destination)
    {
        // The clone is destroyed after 3 seconds; its attractor is given TriggerRollup, so the
        // count starts when that component calls it.
        ParticleSystem coinClone = (ParticleSystem) Instantiate(coinParticles, position, Quaternion.identity);
        coinClone.GetComponent<ParticleAttractor>().destinationTarget = ShopCoins.transform;
		coinClone.GetComponent<ParticleAttractor>().particleDelegate = TriggerRollup;
        coinClone.Play();
        Destroy(coinClone.gameObject, 3);
    }
    
	public void PurchaseEmoji(string packName){
		
		int price = GetEmojiPackCost(packName);
		
		// Coins are deducted by adding a negative amount, with the cost taken from
		// GetEmojiPackCost.
		Inventory.Instance.AddCoins( -1 * price);
		Inventory.Instance.AddEmojiPack(packName);
		
		// Arming before refreshCoins works because both only set state, and the count-down runs in
		// later Update calls.
		TriggerRollup();
		refreshCoins();
	
	}
	
	public void PurchaseBackground(string packName){
		
		// Backgrounds always cost the flat backgroundPackCost.
		Inventory.Instance.AddCoins(-1*backgroundPackCost);
		Inventory.Instance.AddBackgroundPack(packName);
		
		TriggerRollup();
		refreshCoins();
		
	}
	
	public void openShop(){
		openShop (false);
	}
	
	
	public void openShop(bool shouldLog){
		if(shouldLog)
		{
			// Only the overload called with true logs the analytics event.
			Answers.LogCustom("Shop Opened", new Dictionary<string, object>{{"Location","Main Menu"}});
		}
		SoundManager.Instance.playMergeSound();
		HomePanel.SetActive(false);
		ShopPanel.SetActive(true);
		refresh();
		refreshCoins();	
	}
	
	public void closeShop(){
		
		SoundManager.Instance.playMergeSound();
		HomePanel.SetActive(true);
		ShopPanel.SetActive(false);
		refresh();
		refreshCoins();
	}
	
	public void openAllEmoji(){
		SoundManager.Instance.playMergeSound();
		ShopPanel.SetActive(false);
		AllEmojiPanel.SetActive(true);
		refreshCoins();
		
	}
	
	
	public void refreshCoins(){
		
		refresh ();
		// Writes the shown value rather than the new balance, so the label counts from where it is
		// instead of jumping.
		string s = string.Empty + coinDisplay.ToString ("n0");
		
		// Example: shown 300 and balance 200 after a 100-coin pack gives (200 - 300) / 0.75 =
		// -133.3 coins per second.
		coinDisplaySpeed = (Inventory.Instance.Coins - coinDisplay) / coinDisplayTime;
		
		updateCoinText(s);

	}
	
	public void updateCoinText(string text){
		ShopCoins.text = text;
		Shop2Coins.text = text;
		Shop3Coins.text = text;
		Shop4Coins.text = text;
	}
	
	public void goBackToShop(){
		SoundManager.Instance.playMergeSound();
		ShopPanel.SetActive(true);
		AllEmojiPanel.SetActive(false);
		AllBackgroundPanel.SetActive(false);
		refreshCoins();
	}
	
	public void openSpecificEmoji(string emojiType){
		
		if(emojiType == "Fairway Solitare"){
			emojiType = "blast";
		}
		SoundManager.Instance.playMergeSound();
		// The purchase panel is refreshed for the chosen pack before it is shown.
		EmojiPanel.GetComponent<EmojiPurchasePanel>().refresh(emojiType);
		EmojiPanel.SetActive(true);
		AllEmojiPanel.SetActive(false);
		refreshCoins();
		
	}

	public void goBackToAllEmoji(){
		SoundManager.Instance.playMergeSound();
		EmojiPanel.SetActive(false);
		AllEmojiPanel.SetActive(true);
		refreshCoins();
	}
	
	public void openAllBackgrounds(){
		SoundManager.Instance.playMergeSound();
		ShopPanel.SetActive(false);
		AllBackgroundPanel.SetActive(true);
		refreshCoins();
		
	}
	
	public void openSpecificBackground(string backgroundName){
		
		//needed this because elsewhere in the code, blast means fairway.
		if(backgroundName == "Fairway Solitare"){
			backgroundName = "blast";
		}
		SoundManager.Instance.playMergeSound();
		BackgroundPanel.GetComponent<BackgroundPurchasePanel>().refresh(backgroundName);
		BackgroundPanel.SetActive(true);
		AllBackgroundPanel.SetActive(false);
		refreshCoins();
		
	}

	public void goBackToAllBackground(){
		SoundManager.Instance.playMergeSound();
		BackgroundPanel.SetActive(false);
		AllBackgroundPanel.SetActive(true);
		refreshCoins();
	}
	
	//Return if we badge on the entire shopping panel
	public bool hasNewContent(){
		return hasNewEmojiContent() || hasNewBackgroundContent();
	}
	
	public bool hasNewEmojiContent(){
		
		bool hasNew = false;
		// One unseen pack among the emoji shop buttons is enough to badge, so the loop stops at
		// the first one.
		string[] emojiButtons = EmojiShopManager.getButtons();
		foreach(string emojiPack in emojiButtons){
			if(!Inventory.Instance.HasSeenPack(emojiPack)){
				hasNew = true;
				break;
			}
		}
		
		return hasNew;
	}
	
	public bool hasNewBackgroundContent(){
		bool hasNew = false;
		string[] backgroundButtons = BackgroundShopManager.getButtons();
		foreach(string backgroundPack in backgroundButtons){
			if(!Inventory.Instance.HasSeenBackground(backgroundPack)){
				hasNew = true;
				break;
			} 
		}
		
		return hasNew;
	}
	
	public int GetEmojiPackCost(string packName){
		
		int cost = emojiPackCost;
		// Without pack info the default emojiPackCost is used. With pack info the cost string is
		// parsed, and a string that fails to parse gives 0 because TryParse writes 0 on failure.
		// Example: "250" gives 250.
		if (Inventory.Instance.EmojiPackInfo != null) {
			string resultString = Inventory.Instance.EmojiPackInfo[packName]["cost"];
			int.TryParse(resultString, out cost);
		}
		
		return cost;
	}
	
	
}
