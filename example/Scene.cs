/*
 * Builds the game's whole scene in code inside Engine.Load, so every object exists and every field
 * is assigned before any Awake or OnEnable runs. Small helpers create named objects, text labels,
 * buttons with a child label, hidden "NEW" badges and root panels tagged Panel. Load then builds
 * the managers, the two prefabs and each screen's contents, and wires manager fields and button
 * listeners to them. Object names and label texts matter beyond display: Host.Click finds buttons
 * by object name or first label, and Engine.Dump prints paths built from object names.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using AssemblyCSharp;

/// <summary>
/// The game's scene, written out as code: its objects and components, with every field and every
/// button wired as the scene would have them. Managers come first, so each Awake finds what it reads.
/// </summary>
public static class Scene
{
	public static void Build ()
	{
		// Reset comes first, so a rebuilt scene starts from empty roots and cleared prefs, store
		// and notification state rather than the previous run's.
		Engine.Reset ();
		// Load runs the builder with Refresh suppressed, then refreshes each root once, so Awake
		// and OnEnable only ever see fully wired fields.
		Engine.Load (Load);
	}

	static GameObject Obj (string name, GameObject parent, float x = 0, float y = 0)
	{
		GameObject go = new GameObject (name);
		if (parent != null)
			go.transform.SetParent (parent.transform, false);
		// Position is set after parenting, so x and y are relative to the parent; a root takes
		// them as its own coordinates.
		go.transform.localPosition = new Vector3 (x, y);
		return go;
	}

	static Text Label (string name, GameObject parent, string text, float x = 0, float y = 0)
	{
		Text label = Obj (name, parent, x, y).AddComponent<Text> ();
		label.text = text;
		return label;
	}

	static GameObject Button (string name, GameObject parent, string label, UnityAction onClick, float x = 0, float y = 0)
	{
		GameObject go = Obj (name, parent, x, y);
		go.AddComponent<Image> ();
		// The listener belongs to this object only: when Instantiate clones it, CopyFields
		// replaces UnityEvent fields with fresh ones, so the copies carry no listener.
		go.AddComponent<Button> ().onClick.AddListener (onClick);
		// The label becomes the button's first child, ahead of anything a caller adds to it later.
		Label ("Text", go, label);
		return go;
	}

	static GameObject Badge (GameObject parent)
	{
		GameObject badge = Label ("NewBadge", parent, "NEW").gameObject;
		// Badges start hidden and are returned so the caller can store them in a manager field.
		badge.SetActive (false);
		return badge;
	}

	static GameObject Panel (string name, bool active)
	{
		GameObject panel = Obj (name, null);
		// Every screen made here carries the Panel tag; Settings is built without this helper, so
		// it has none.
		panel.tag = "Panel";
		panel.SetActive (active);
		return panel;
	}

	static void Load ()
	{
		Obj ("Main Camera", null).AddComponent<Camera> ();

		GameObject managers = Obj ("Managers", null);
		// Refresh walks components in list order, so this order of AddComponent calls decides
		// which managers have already run Awake when the next one runs.
		managers.AddComponent<Inventory> ();
		FacebookManager facebook = managers.AddComponent<FacebookManager> ();
		ScoreTracker score = managers.AddComponent<ScoreTracker> ();
		SoundManager sound = managers.AddComponent<SoundManager> ();
		ShopManager shop = managers.AddComponent<ShopManager> ();
		managers.AddComponent<StoreController> ();
		GameManager gm = managers.AddComponent<GameManager> ();
		managers.AddComponent<InputManager> ();

		// Only Home starts active; Refresh skips inactive objects, so the other panels get their
		// Awake and OnEnable only when first activated.
		GameObject home = Panel ("Home", true);
		GameObject main = Panel ("Main", false);
		GameObject gameOver = Panel ("GameOver", false);
		GameObject shopPanel = Panel ("Shop", false);
		GameObject allEmoji = Panel ("AllEmoji", false);
		GameObject emoji = Panel ("Emoji", false);
		GameObject allBackground = Panel ("AllBackground", false);
		GameObject background = Panel ("Background", false);
		GameObject settings = Obj ("Settings", null);
		settings.SetActive (false);
		SettingsPanel settingsPanel = settings.AddComponent<SettingsPanel> ();

		// Prefabs: a pack button of the shop lists, and the coin burst.
		GameObject packButton = Button ("PackButton", null, string.Empty, () => {
		});
		// The pack button holds the label, a CurrentlyActive text, a hidden badge and an arrow
		// image, which each clone repeats.
		Label ("CurrentlyActive", packButton, "Active");
		Badge (packButton);
		Obj ("itemArrow", packButton).AddComponent<Image> ();
		// Prefab takes the object out of the roots, so it is never awoken, updated, clicked or
		// dumped; it exists only to be cloned.
		Engine.Prefab (packButton);
		GameObject coinBurst = Obj ("CoinParticles", null);
		ParticleSystem coinParticles = coinBurst.AddComponent<ParticleSystem> ();
		// The burst leaves the roots too, yet its ParticleSystem is handed to both GameManager and
		// ShopManager, so both hold the same component.
		coinBurst.AddComponent<ParticleAttractor> ().speed = 1000;
		Engine.Prefab (coinBurst);

		// Home screen.
		home.AddComponent<HomeScreen> ().gm = gm;
		// Play here and Play again on the game-over screen both call gm.resetValues.
		Button ("Play", home, "Play", gm.resetValues, 0, 100);
		// Home's shop button passes true to openShop, whereas the popup's calls it with no
		// argument.
		shop.NewItemsBadge = Badge (Button ("Shop", home, "Shop", () => shop.openShop (true), 0, 0));
		Button ("Settings", home, "Settings", settingsPanel.onSettingsGearClicked, 0, -100);
		// All three Facebook buttons share the Login tag.
		Button ("Facebook", home, "Log in with Facebook", facebook.FBlogin, 0, -200).tag = "Login";

		// The game.
		gm.MainPanel = main;
		gm.GameOverPanel = gameOver;
		gm.HomePanel = home;
		gm.background = Obj ("Background", main).AddComponent<Image> ();
		score.ScoreText = Label ("Score", main, "0", 0, 300);
		score.ScoreText.gameObject.AddComponent<Animator> ();
		score.HighScoreText = Label ("HighScore", main, "0", 150, 300);
		gm.coinCounter = score.ScoreText.transform;
		gm.coinParticles = coinParticles;
		GameObject board = Obj ("Board", main);
		((RectTransform)board.transform).sizeDelta = new Vector2 (400, 400);
		AutoGridLayout grid = board.AddComponent<AutoGridLayout> ();
		// m_Row is private, so reflection sets the grid to 4 rows to match the 16 tiles below.
		typeof(AutoGridLayout).GetField ("m_Row", BindingFlags.Instance | BindingFlags.NonPublic).SetValue (grid, 4);
		grid.spacing = new Vector2 (10, 10);
		gm.Tiles = new Tile[16];
		for (int i = 0; i < 16; i++) {
			// Row is i / 4 and column i % 4. For i = 6 this gives the name "Tile 1,2" at x = (2 -
			// 1.5) * 100 = 50 and y = (1.5 - 1) * 100 = 50, and row 0 lies at the top, y = 150.
			GameObject cell = Obj ("Tile " + i / 4 + "," + i % 4, board, (i % 4 - 1.5f) * 100, (1.5f - i / 4) * 100);
			Tile tile = cell.AddComponent<Tile> ();
			// Image, Text and Animator share the cell object, so Dump prints a tile as one line,
			// such as "Main/Board/Tile 1,2: 4 [sprite]".
			tile.TileImage = cell.AddComponent<Image> ();
			tile.TileText = cell.AddComponent<Text> ();
			tile.TileAnimator = cell.AddComponent<Animator> ();
			gm.Tiles [i] = tile;
		}
		// Each screen has its own Settings button. Host.Click takes the first active match, so
		// with one screen shown its button is the one pressed.
		Button ("Settings", main, "Settings", settingsPanel.onSettingsGearClicked, 150, -300);

		GameObject tutorial = Obj ("Tutorial", main);
		// Tutorial and Popup start inactive under Main.
		tutorial.SetActive (false);
		gm.tutorial = tutorial.AddComponent<TutorialOverlay> ();
		gm.tutorial.gameManager = gm;
		gm.tutorial.tutorialMessage = Label ("Message", tutorial, string.Empty, 0, -250);
		gm.tutorial.pointerAnim = Obj ("Pointer", tutorial).AddComponent<Animator> ();

		GameObject popup = Obj ("Popup", main);
		popup.SetActive (false);
		gm.popup = popup.AddComponent<InGamePopup> ();
		gm.popup.shop = shop;
		Label ("Title", popup, "Paused");
		// Resume only hides the popup; Main stays as it was.
		Button ("Resume", popup, "Resume", () => popup.SetActive (false));
		gm.popup.newItemStoreBadge = Badge (Button ("Shop", popup, "Shop", () => {
			// The popup's Shop hides both the popup and Main before opening the shop.
			popup.SetActive (false);
			main.SetActive (false);
			shop.openShop ();
		}));

		// Game over.
		GameOverPanel over = gameOver.AddComponent<GameOverPanel> ();
		over.gameManager = gm;
		over.shop = shop;
		// The title is kept as a GameObject and given an Animator of its own.
		over.gameOverText = Label ("Title", gameOver, "Game over", 0, 300).gameObject;
		over.gameOverText.AddComponent<Animator> ();
		over.scoreText = Label ("Score", gameOver, "0", 0, 200);
		// The score line starts hidden.
		over.scoreText.gameObject.SetActive (false);
		over.highScore = Label ("HighScore", gameOver, "New high score!", 0, 150).gameObject;
		over.coinsCollectObj = Obj ("CoinsCollected", gameOver, 0, 100);
		Label ("Label", over.coinsCollectObj, "Coins collected");
		over.coinsCollectedText = Label ("Count", over.coinsCollectObj, "0");
		over.coinText = Label ("Coins", gameOver, "0", 150, 300);
		Button ("Play again", gameOver, "Play again", gm.resetValues, 0, 0);
		over.newItemStoreBadge = Badge (Button ("Shop", gameOver, "Shop", over.openShop, 0, -100));
		Button ("Settings", gameOver, "Settings", settingsPanel.onSettingsGearClicked, 150, -300);
		Button ("Facebook", gameOver, "Log in with Facebook", facebook.FBlogin, 0, -200).tag = "Login";
		over.upsellButton = Button ("Upsell", gameOver, string.Empty, () => {
		}, 0, -250);
		// The upsell button has an empty listener and starts hidden.
		over.upsellButton.SetActive (false);

		// The shop.
		shop.ShopPanel = shopPanel;
		shop.HomePanel = home;
		shop.AllEmojiPanel = allEmoji;
		shop.EmojiPanel = emoji;
		shop.AllBackgroundPanel = allBackground;
		shop.BackgroundPanel = background;
		shop.coinParticles = coinParticles;
		shop.ShopCoins = Label ("Coins", shopPanel, "0", 0, 300);
		// Each coin pack passes its own amount to PurchaseCoins (10, 30 and 100); the label texts
		// are set separately from that argument.
		shop.SmallSkuButton = Button ("Small", shopPanel, "100 coins", () => shop.PurchaseCoins (10), 0, 150);
		// Price labels are children of their button, made after its own label, and start empty.
		shop.SmallSkuPrice = Label ("Price", shop.SmallSkuButton, string.Empty);
		shop.LargeSkuButton = Button ("Large", shopPanel, "300 coins", () => shop.PurchaseCoins (30), 0, 50);
		shop.LargeSkuPrice = Label ("Price", shop.LargeSkuButton, string.Empty);
		shop.HugeSkuButton = Button ("Huge", shopPanel, "500 coins", () => shop.PurchaseCoins (100), 0, -50);
		shop.HugeSkuPrice = Label ("Price", shop.HugeSkuButton, string.Empty);
		shop.NewEmojiItemBadge = Badge (Button ("Emojis", shopPanel, "Emojis", shop.openAllEmoji, 0, -150));
		shop.NewBackgroundItemBadge = Badge (Button ("Backgrounds", shopPanel, "Backgrounds", shop.openAllBackgrounds, 0, -200));
		Button ("Settings", shopPanel, "Settings", settingsPanel.onSettingsGearClicked, 150, -300);
		Button ("Close", shopPanel, "Close", shop.closeShop, 150, 300);

		EmojiShopManager emojiList = allEmoji.AddComponent<EmojiShopManager> ();
		emojiList.Shop = shop;
		// Both list managers clone the same pack-button prefab into their own List object.
		emojiList.ButtonPrefab = packButton;
		shop.Shop2Coins = Label ("Coins", allEmoji, "0", 0, 300);
		emojiList.ButtonPanel = Obj ("List", allEmoji);
		Button ("Back", allEmoji, "Back", shop.goBackToShop, -150, 300);

		EmojiPurchasePanel emojiDetail = emoji.AddComponent<EmojiPurchasePanel> ();
		emojiDetail.Shop = shop;
		// The chained assignment makes one Text both the detail panel's coinText and
		// shop.Shop4Coins; the background detail's coinText is not given to the shop.
		emojiDetail.coinText = shop.Shop4Coins = Label ("Coins", emoji, "0", 0, 300);
		emojiDetail.emojiItemSprite = Obj ("Detail", emoji, 0, 150).AddComponent<SpriteRenderer> ();
		emojiDetail.currentlyActive = Label ("CurrentlyActive", emoji, "Currently active", 0, 50).gameObject;
		emojiDetail.activeField = Label ("Active", emoji, "Active", 0, 0).gameObject;
		emojiDetail.buyButton = Button ("Buy", emoji, "Buy", emojiDetail.onBuy, 0, -50);
		emojiDetail.buyButtonCoinText = Label ("Cost", emojiDetail.buyButton, string.Empty);
		emojiDetail.activateButton = Button ("Activate", emoji, "Activate", emojiDetail.onActivate, 0, -100);
		emojiDetail.moreCoinsButton = Button ("MoreCoins", emoji, "Get more coins", () => shop.PurchaseCoins (10), 0, -150);
		// CoinPrice sits one level deeper, under a CoinsSome object inside the button.
		Label ("CoinPrice", Obj ("CoinsSome", emojiDetail.moreCoinsButton), string.Empty);
		emojiDetail.upsellButton = Button ("Upsell", emoji, string.Empty, () => {
		}, 0, -200);
		Button ("Back", emoji, "Back", shop.goBackToAllEmoji, -150, 300);

		BackgroundShopManager backgroundList = allBackground.AddComponent<BackgroundShopManager> ();
		backgroundList.Shop = shop;
		backgroundList.ButtonPrefab = packButton;
		shop.Shop3Coins = Label ("Coins", allBackground, "0", 0, 300);
		backgroundList.ButtonPanel = Obj ("List", allBackground);
		Button ("Back", allBackground, "Back", shop.goBackToShop, -150, 300);

		BackgroundPurchasePanel backgroundDetail = background.AddComponent<BackgroundPurchasePanel> ();
		backgroundDetail.Shop = shop;
		backgroundDetail.coinText = Label ("Coins", background, "0", 0, 300);
		// Unlike the emoji detail, the background detail keeps the Detail object itself as well as
		// its SpriteRenderer.
		backgroundDetail.emojiItem = Obj ("Detail", background, 0, 150);
		backgroundDetail.emojiItemSprite = backgroundDetail.emojiItem.AddComponent<SpriteRenderer> ();
		backgroundDetail.currentlyActive = Label ("CurrentlyActive", background, "Currently active", 0, 50).gameObject;
		backgroundDetail.activeField = Label ("Active", background, "Active", 0, 0).gameObject;
		backgroundDetail.buyButton = Button ("Buy", background, "Buy", backgroundDetail.onBuy, 0, -50);
		backgroundDetail.buyButtonCoinText = Label ("Cost", backgroundDetail.buyButton, string.Empty);
		backgroundDetail.activateButton = Button ("Activate", background, "Activate", backgroundDetail.onActivate, 0, -100);
		backgroundDetail.moreCoinsButton = Button ("MoreCoins", background, "Get more coins", () => shop.PurchaseCoins (10), 0, -150);
		Label ("CoinPrice", Obj ("CoinsSome", backgroundDetail.moreCoinsButton), string.Empty);
		backgroundDetail.upsellButton = Button ("Upsell", background, string.Empty, () => {
		}, 0, -200);
		Button ("Back", background, "Back", shop.goBackToAllBackground, -150, 300);

		// Settings.
		settingsPanel.settingsPanel = settings;
		settingsPanel.mainPanel = main;
		settingsPanel.shopPanel = shopPanel;
		settingsPanel.gameOverPanel = gameOver;
		settingsPanel.MainPanelExtended = home;
		Label ("Title", settings, "Settings", 0, 300);
		settingsPanel.coinDisplay = Label ("Coins", settings, "0", 0, 200);
		settingsPanel.FBButton = Button ("Facebook", settings, "Log in with Facebook", facebook.FBlogin, 0, 100);
		settingsPanel.FBButton.tag = "Login";
		settingsPanel.playerID = Label ("PlayerID", settings, string.Empty, 0, 50).gameObject;
		GameObject toggle = Obj ("Sound", settings, 0, 0);
		sound.musicToggle = toggle.AddComponent<Toggle> ();
		// The listener ignores the new value and simply calls toggleSound. Host.Click flips isOn
		// on this object because it has a Toggle but no Button.
		sound.musicToggle.onValueChanged.AddListener (on => sound.toggleSound ());
		// On is added before Off, so it is the toggle's first Text.
		sound.soundOn = Label ("On", toggle, "Sound on").gameObject;
		sound.soundOff = Label ("Off", toggle, "Sound off").gameObject;
		Button ("Back", settings, "Back", settingsPanel.backButton, -150, 300);

		// The AudioSource joins the managers object after every other manager component, still
		// inside the build, so it is already in place when any Awake runs.
		sound.musicSource = managers.AddComponent<AudioSource> ();
		// Each clip is built with only its name set; field x holds the one named clumpAppear.
		sound.merge = new AudioClip { name = "merge" };
		sound.moveLeft = new AudioClip { name = "moveLeft" };
		sound.moveRight = new AudioClip { name = "moveRight" };
		sound.moveUp = new AudioClip { name = "moveUp" };
		sound.moveDown = new AudioClip { name = "moveDown" };
		sound.x = new AudioClip { name = "clumpAppear" };
		sound.successJoy = new AudioClip { name = "successJoy" };
		sound.poof = new AudioClip { name = "poof" };
	}
}
