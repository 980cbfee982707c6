/*
 * Drives the shop detail panel for one emoji pack. refresh loads the pack's sprite, coin count and
 * store price, then picks one button state from Inventory: upsell or active, activate, more coins,
 * or buy. onBuy and onActivate are button handlers that move the panel between those states
 * without calling refresh again. Update forwards Escape to Shop and hands coinText to
 * Shop.HandleRollup every frame. DisplayUpsellButton is shared by refresh and onActivate to decide
 * between the sponsor link and the "currently active" display.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using Fabric.Answers;
using Prime31;


public class EmojiPurchasePanel : MonoBehaviour {

	public string emoji = "default";

	public int cost = 2;

	public Text coinText;
	public Text buyButtonCoinText;

	public GameObject currentlyActive;
	public SpriteRenderer emojiItemSprite;

	public GameObject buyButton;
	public GameObject activateButton;
	public GameObject moreCoinsButton;
	public GameObject upsellButton;
	public GameObject activeField;

	public ShopManager Shop;



	/// <summary>
	/// Set to true by refresh and by onBuy; onActivate does nothing while it is false.
	/// </summary>
	private bool purchased = false;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {

		if(Input.GetKeyDown(KeyCode.Escape)){
			Shop.goBackToAllEmoji();
		}


		Shop.HandleRollup(coinText);
	}

	/// <summary>
	/// An empty emojiType keeps the current emoji and skips updating the coin label, so the state
	/// is re-evaluated for the same pack.
	/// </summary>
	public void refresh(string emojiType){
		if(emojiType != string.Empty) {
			emoji = emojiType;
			coinText.text = "" + Inventory.Instance.Coins;
		}

		buyButtonCoinText.text = "" + Shop.emojiPackCost;

		string activeEmoji = Inventory.Instance.GetActiveEmoji();
		purchased = true;

		//sets the sprite image
		string emojiDetailSpriteLoc = "" + emoji + "/shopDetail" + emoji;
		// Resources path is built from the pack name, e.g. emoji "Cat" loads "Cat/shopDetailCat".
		emojiItemSprite.sprite = Resources.Load<Sprite>(emojiDetailSpriteLoc);
		// The label sits at CoinsSome/CoinPrice under the button; if ProductInfo holds "error" for
		// the small pack, the label keeps its existing text.
		Text moreCoins = moreCoinsButton.gameObject.transform.FindChild("CoinsSome").FindChild("CoinPrice").GetComponent<Text>();
	
		//Also set the IAP texts
		moreCoins.text = (StoreController.Instance.ProductInfo[StoreController.SMALL_COIN_PACK] != "error") ? StoreController.Instance.ProductInfo[StoreController.SMALL_COIN_PACK] : moreCoins.text;

		//Get rid of all the options
		moreCoinsButton.SetActive(false);
		// Both are hidden first so that only the branch that needs one turns it back on.
		activeField.SetActive(false);

		//if the user has this emoji active
		if(activeEmoji.Equals(emoji, System.StringComparison.OrdinalIgnoreCase)) {
			// For the active pack, DisplayUpsellButton both decides and shows the sponsor button;
			// when it returns true, the other controls are hidden so only the upsell stays
			// visible.
			if(DisplayUpsellButton()) {
				currentlyActive.SetActive(false);
				buyButton.SetActive(false);
				activateButton.SetActive(false);
				activeField.SetActive(false);
			} else {
				upsellButton.SetActive(false);
				currentlyActive.SetActive(true);
				buyButton.SetActive(false);
				activateButton.SetActive(false);
				activeField.SetActive(true);
			}
			//if the user has it, but it's not active
		} else if (Inventory.Instance.HasEmojiPack(emoji) || emoji == "Default") {
			currentlyActive.SetActive(false);
			upsellButton.SetActive(false);
			buyButton.SetActive(false);
			activateButton.SetActive(true);

			//if the user doesn't have enough coins to buy
		} else if(Inventory.Instance.Coins < Shop.GetEmojiPackCost(emoji)) {
			// Not owned and unaffordable, e.g. 1 coin against a cost of 2, so the panel offers
			// more coins instead of buy.
			moreCoinsButton.SetActive(true);
			currentlyActive.SetActive(false);
			upsellButton.SetActive(false);
			buyButton.SetActive(false);
			activateButton.SetActive(false);
		} else {
			currentlyActive.SetActive(false);
			buyButton.SetActive(true);
			upsellButton.SetActive(false);
			activateButton.SetActive(false);
		}
		//if the user hasn't seen this emoji pack yet
		if (!Inventory.Instance.HasSeenPack(emoji)) {
			// Records that the pack has been viewed, so HasSeenPack is true on later refreshes.
			Inventory.Instance.MarkPackSeen(emoji);
		}
	}

	/// <summary>
	/// Reads the metadata of the currently active pack, not this panel's emoji. Returns true only
	/// when that entry has "sponsored" equal to "true" and an "androidURL"; "customCTA" only
	/// replaces the default label text.
	/// </summary>
	private bool DisplayUpsellButton() {
		string currentlyActiveEmojiPack = Inventory.Instance.GetActiveEmoji();

		Text nameOfSponsorLabel = upsellButton.transform.Find("Text").GetComponent<Text>();


		bool showPromotedContent = false;
		string linkLocation = string.Empty;
		string customCTAText = "Play this awesome game!";
				
		if(Inventory.Instance.EmojiPackInfo.ContainsKey(currentlyActiveEmojiPack)) {
			Debug.Log("GameOverPanel::name is recognized " + currentlyActiveEmojiPack);
		
			//set the active pack to a variable
			var activePack = Inventory.Instance.EmojiPackInfo[currentlyActiveEmojiPack];
		
			//are they sponsored?
			if(activePack.ContainsKey("sponsored") && activePack["sponsored"] == "true") {
				Debug.Log("GameOverPanel::content is sponsored! " + currentlyActiveEmojiPack);
				//if they're sponsored, do they include a custom CTA?
				if(activePack.ContainsKey("customCTA")) {
					customCTAText = activePack["customCTA"];
				}
				//if they're sponsored, do they include a store link?
				if(activePack.ContainsKey("androidURL")) {
					showPromotedContent = true;
					linkLocation = activePack["androidURL"];
				}
			}
		}


		if(showPromotedContent) {
			//Log the upsell...
			string eventName = "Upsell Shown";
			Dictionary<string, object> eventAttributes = new Dictionary<string, object>();
			eventAttributes.Add("Page", "EmojiPurchase");
			// The "Game" attribute is this GameObject's name.
			eventAttributes.Add("Game", this.name);
			Answers.LogCustom(eventName, eventAttributes);


			nameOfSponsorLabel.text = customCTAText;

			Button link = upsellButton.GetComponent<Button>();
			// Clearing first keeps listeners from piling up across repeated refreshes, so one tap
			// opens the link once.
			link.onClick.RemoveAllListeners();
			// The lambda captures linkLocation from this call, so the button opens the URL that
			// was read here.
			link.onClick.AddListener(() => {
				Debug.Log("GameOverPanel::opening content link!! " + linkLocation);
				Application.OpenURL(linkLocation);
			});

			// Only turns the button on; refresh hides it in the other branches.
			upsellButton.SetActive(showPromotedContent);
			return true;
		} else {
			Debug.Log("GameOverPanel::content is sponsored! " + this.name);
			return false;
		}
	}

	public void onBuy(){
		// Buying needs at least Shop.emojiPackCost coins; on success the panel switches straight
		// to the activate button.
		if(Inventory.Instance.Coins >= Shop.emojiPackCost){
			Shop.PurchaseEmoji (emoji);
			purchased = true;

			buyButton.SetActive (false);
			activateButton.SetActive(true);
		}
	}

	public void onActivate()
	{
		if (purchased) {
			// Stores the choice under the PlayerPrefs key "activeEmoji".
			PlayerPrefs.SetString ("activeEmoji", emoji);
			activateButton.SetActive (false);
			// Uses the same rule as refresh: a sponsored pack with a link shows the upsell instead
			// of the active marker.
			if(!DisplayUpsellButton()) {
				currentlyActive.SetActive (true);
				activeField.SetActive (true);
			}
		}

	}
}
