/*
 * Shows the detail view for one background pack and switches its buy, activate, more-coins, upsell
 * and active-badge controls to match what the inventory says about that pack. refresh picks the
 * pack, loads its preview sprite, and chooses exactly one state: already active, owned or
 * built-in, too few coins, or buyable. onBuy and onActivate then move the panel through the
 * purchase flow. DisplayUpsellButton decides whether a sponsored link replaces the active badge.
 * Update passes Escape to the shared ShopManager and lets it animate the coin label every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace AssemblyCSharp
{
	public class BackgroundPurchasePanel : MonoBehaviour
	{
		public Text coinText;
		public Text buyButtonCoinText;
		public GameObject currentlyActive;
		public GameObject emojiItem;
		public SpriteRenderer emojiItemSprite;

		public GameObject buyButton;
		public GameObject activateButton;
		public GameObject moreCoinsButton;
		public GameObject upsellButton;

		public ShopManager Shop;
		/// <summary>
		/// Set true by refresh and onBuy; onActivate acts only when it is true.
		/// </summary>
		private bool purchased;

		/// <summary>
		/// Name of the pack on show; the literal "background" stands for the built-in default, and
		/// refresh rewrites "Default" to it.
		/// </summary>
		[SerializeField]
		public string
			background = "background";

		[SerializeField]
		public int
			cost = 2;

		public GameObject activeField;

		void Start ()
		{
	
		}

		void Update ()
		{
			if (Input.GetKeyDown (KeyCode.Escape)) {
				Shop.goBackToAllBackground ();
			}
			// Called every frame, so HandleRollup can keep updating the coin label.
			Shop.HandleRollup (coinText);
		}

		/// <summary>
		/// Maps a pack name to the key stored as the active background: "background" stays as it is
		/// and any other name gets the prefix, e.g. "Ocean" becomes "backgroundOcean". Used both to
		/// compare with GetActiveBackground and to write the key in onActivate.
		/// </summary>
		public string getAdjustedBackgroundString (string background)
		{
			if (background == "background") {
				return background;
			} else {
				return "background" + background;
			}
		}

		public void refresh (string backgroundName)
		{
			// An empty name keeps the current pack, so the panel can redraw without switching; the
			// coin label is only refreshed when a new name arrives.
			if (backgroundName != string.Empty) {
				background = backgroundName;
				coinText.text = string.Empty + Inventory.Instance.Coins.ToString ("n0");
			}

			// Built before "Default" is remapped, so "Default" loads "Default/shopDetailDefaultBG"
			// from Resources.
			string iconPath = string.Empty + background + "/shopDetail" + background + "BG";

			emojiItemSprite.sprite = Resources.Load<Sprite> (iconPath);

			if (background == "Default") {
				background = "background";
			}

			Text moreCoinsText = moreCoinsButton.gameObject.transform.FindChild ("CoinsSome").FindChild ("CoinPrice").GetComponent<Text> ();

			// The existing price text is kept when the store reports "error" for the small coin
			// pack.
			moreCoinsText.text = StoreController.Instance.ProductInfo [StoreController.SMALL_COIN_PACK] != "error" ? StoreController.Instance.ProductInfo [StoreController.SMALL_COIN_PACK] : moreCoinsText.text; 
			// The shown price comes from ShopManager's shared backgroundPackCost, not from this
			// panel's cost field.
			buyButtonCoinText.text = string.Empty + Shop.backgroundPackCost;

			string currentlyActiveBackground = Inventory.Instance.GetActiveBackground ();
			purchased = true;

			moreCoinsButton.SetActive (false); //by default right now
			activeField.SetActive (false);
			// Branch order matters: active first, then owned or built-in, then coin shortfall,
			// then buyable, so a pack that is both active and owned only shows the active state.
			if (currentlyActiveBackground == getAdjustedBackgroundString (background)) {
				buyButton.SetActive (false);
				activateButton.SetActive (false);
				// When the active pack has a sponsored link, the upsell button takes the place of
				// the active badge.
				if (!DisplayUpsellButton ()) {
					currentlyActive.SetActive (true);
					activeField.SetActive (true);
				}
			} else if (Inventory.Instance.HasBackgroundPack (background) || background == "background") {
				currentlyActive.SetActive (false);
				buyButton.SetActive (false);
				activateButton.SetActive (true);
				upsellButton.SetActive (false);
			} else if (Inventory.Instance.Coins < Shop.backgroundPackCost) {
				moreCoinsButton.SetActive (true);
				currentlyActive.SetActive (false);
				buyButton.SetActive (false);
				upsellButton.SetActive (false);
				activateButton.SetActive (false);
			} else {
				currentlyActive.SetActive (false);
				buyButton.SetActive (true);
				upsellButton.SetActive (false);
				activateButton.SetActive (false);
			}
			// Opening the detail view marks the pack seen, which clears its new badge the next
			// time the list is rebuilt.
			if (!Inventory.Instance.HasSeenBackground (background)) {
				Inventory.Instance.MarkBackgroundSeen (background);
			}

		}

		public void onBuy ()
		{
			// The balance is checked again at tap time; with too few coins the tap does nothing.
			if (Inventory.Instance.Coins >= Shop.backgroundPackCost) {
				Shop.PurchaseBackground (background);
				purchased = true;
				buyButton.SetActive (false);
				activateButton.SetActive (true);
			}
		}

		public void onActivate ()
		{
			if (purchased) {
				// Stores the prefixed key under "activeBackground" in PlayerPrefs.
				PlayerPrefs.SetString ("activeBackground", getAdjustedBackgroundString (background));
				activateButton.SetActive (false);
				if (!DisplayUpsellButton ()) {
					currentlyActive.SetActive (true);
					activeField.SetActive (true);
				}
			}
		}

		/// <summary>
		/// Looks up the currently active background, not necessarily the one on show, in
		/// EmojiPackInfo after stripping "background" from its name. Returns true only when that
		/// entry has "sponsored" set to "true" and an "androidURL". In that case it logs an
		/// analytics event, shows customCTA or the default call to action, and rebinds the click to
		/// open the URL.
		/// </summary>
		bool DisplayUpsellButton ()
		{
			Text upsellText = upsellButton.transform.Find ("Text").GetComponent<Text> ();

			string nameString = Inventory.Instance.GetActiveBackground ();
			if (nameString.Contains ("background")) {
				nameString = nameString.Replace ("background", string.Empty);
			}
			bool hasSponsoredURL = false;
			string linkLocation = string.Empty;
			string CTA = "Play this awesome game!";
			if (Inventory.Instance.EmojiPackInfo.ContainsKey (nameString)) {
				Debug.Log ("GameOverPanel::name is recognized " + nameString);
				Dictionary<string, string> currentInfo = Inventory.Instance.EmojiPackInfo [nameString];
				if (currentInfo.ContainsKey ("sponsored") && currentInfo ["sponsored"] == "true") {
					Debug.Log ("GameOverPanel::content is sponsored! " + nameString);
					if (currentInfo.ContainsKey ("customCTA")) {
						CTA = currentInfo ["customCTA"];
					}
					if (currentInfo.ContainsKey ("androidURL")) {
						hasSponsoredURL = true;
						linkLocation = currentInfo ["androidURL"];
					}
				}
			}
			if (hasSponsoredURL) {
				string eventName = "Upsell Shown";
				Dictionary<string, object> values = new Dictionary<string, object> ();
				values.Add ("Page", "Background Purchase Page");
				values.Add ("Game", this.name);
				Fabric.Answers.Answers.LogCustom (eventName, values);

				upsellText.text = CTA;
				Button link = upsellButton.GetComponent<Button> ();
				// Clearing first stops repeated refreshes from stacking several open-URL handlers
				// on the one button.
				link.onClick.RemoveAllListeners ();
				link.onClick.AddListener (() => {
					Debug.Log ("GameOverPanel::opening content link!! " + linkLocation);
					Application.OpenURL (linkLocation);
				});
				upsellButton.SetActive (hasSponsoredURL);
				return true;
			} else {
				Debug.Log ("GameOverPanel::content is sponsored! " + this.name);
				return false;
			}
		}
	}
}
