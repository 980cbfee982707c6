/*
 * Builds the scrolling list of background packs each time the object is enabled, and destroys the
 * buttons when it is disabled, so every visit starts from a fresh list. refresh sizes the panel
 * from the button count, creates one prefab per name from getButtons, and adds active, new and
 * promo styling; each button's click hands its name to ShopManager.openSpecificBackground. Escape
 * returns to the main shop.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

namespace AssemblyCSharp
{
	public class BackgroundShopManager : MonoBehaviour
	{
		public GameObject ButtonPanel;
		public GameObject ButtonPrefab;
		public ShopManager Shop;

		/// <summary>
		/// Offset is the row height and Start shifts the first row; both feed the panel height and
		/// each row's position.
		/// </summary>
		public int verticalPosStart = 450;
		public int verticalPosOffset = 190;

		void Awake ()
		{
	
		}

		// Update is called once per frame
		void Update ()
		{
			if (Input.GetKeyDown (KeyCode.Escape)) {
				Shop.goBackToShop ();
			}
		}


		void OnEnable ()
		{
			refresh ();
		}

		void OnDisable ()
		{
			foreach (Transform child in ButtonPanel.transform) {
				Destroy (child.gameObject, 0);
			}
		}

		public void refresh ()
		{		
			Shop.refreshCoins ();

			String currentBackground = Inventory.Instance.GetActiveBackground ();

			string[] buttons = getButtons ();
			int buttonCount = buttons.Length;

			// For example, 5 packs at 190 give a height of 950, and the panel is moved down by the
			// same amount.
			float panelHeight = buttonCount * verticalPosOffset;

			RectTransform panelTransform = ButtonPanel.GetComponent<RectTransform> ();
			panelTransform.sizeDelta = new Vector2 (0, panelHeight);
		
			panelTransform.position = new Vector3 (0, -1 * panelHeight, panelTransform.position.z);

			int buttonIndex = 0;
			foreach (string button in buttons) {
				GameObject newPopupButton = Instantiate (ButtonPrefab, ButtonPrefab.transform.position, Quaternion.identity) as GameObject;

				newPopupButton.transform.SetParent (ButtonPanel.transform, false);
				// Rows count down from the top: with height 950 and start 450, index 0 sits at
				// 1400 and index 1 at 1210.
				newPopupButton.transform.localPosition = new Vector3 (0, panelHeight + verticalPosStart - verticalPosOffset * buttonIndex, 0);

				GameObject activeBadge = newPopupButton.transform.FindChild ("CurrentlyActive").gameObject;

				activeBadge.SetActive (false);

				Text buttonText = newPopupButton.GetComponentsInChildren<Text> () [0];
				buttonText.text = button;

				Button buttonLink = newPopupButton.GetComponent<Button> ();
				// A local copy so each listener keeps its own name.
				string localButtonName = button;
				buttonLink.onClick.AddListener (() => {
					Shop.openSpecificBackground (localButtonName);
				});

				// && binds tighter than ||, so this matches either the built-in "background" key
				// against the "Default" button, or a case-insensitive match of "background" plus
				// the name, e.g. "backgroundOcean" for "Ocean".
				if (currentBackground == "background" && button == "Default" || currentBackground.ToLower () == ("background" + button).ToLower ()) {
					activeBadge.SetActive (true);
				}

				// Background seen state is kept apart from emoji pack seen state; the detail
				// panel's refresh sets it.
				if (!Inventory.Instance.HasSeenBackground (button)) {
					GameObject newPackAlert = newPopupButton.transform.FindChild ("NewBadge").gameObject;
					newPackAlert.SetActive (true);
				}

				if (Inventory.Instance.isPromoItem (button)) {
					newPopupButton.GetComponent<Image> ().color = new Color32 (46, 167, 231, 255);
					buttonText.color = new Color (1f, 1f, 1f, 1f);
					newPopupButton.transform.FindChild ("itemArrow").gameObject.GetComponent<Image> ().sprite = Resources.Load <Sprite> ("UI/promoButton");
				}
				buttonIndex++;
			}
		}

		/// <summary>
		/// Takes pack names from the EmojiPackInfo keys in dictionary order and replaces any key
		/// equal to "blast", ignoring case, with a fixed display name. The click then passes that
		/// display name, not the key.
		/// </summary>
		public static string[] getButtons ()
		{
			string[] buttons = new string[Inventory.Instance.EmojiPackInfo.Keys.Count];
			Inventory.Instance.EmojiPackInfo.Keys.CopyTo (buttons, 0);

			for (int i = 0; i < buttons.Length; i++) {
				if (buttons [i].Equals ("blast", System.StringComparison.InvariantCultureIgnoreCase)) {
					buttons [i] = "Fairway Solitare";
				}
			}
			return buttons;
		}

	}
}
