/*
 * Checks the shop through the same command dumps: coin pack prices and purchases, buying and
 * activating emoji and background packs, the new badges, and the sponsored upsell. Coin purchases
 * are credited only when lorvozaPurchaseAndroid.approvePurchases is set; otherwise the log records
 * a failed purchase and coins stay put. Play.Log captures what commands write to the error stream,
 * which is how store calls and opened links are seen. Restart on the same folder shows what was
 * saved.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CoinPackTests
{
	[Fact]
	public void StorePricesReachTheShop ()
	{
		Play.Start ();
		string dump = Play.Do ("click Shop");
		Assert.Contains ("Shop/Small/Price: $0.99", dump);
		Assert.Contains ("Shop/Large/Price: $2.99", dump);
		Assert.Contains ("Shop/Huge/Price: $4.99", dump);
		// Both Close and the back key return from the shop to the home screen.
		Assert.Contains ("Home/Play", Play.Do ("click Close"));
		Assert.Contains ("Home/Play", Play.Do ("click Shop", "back"));
	}

	[Fact]
	public void UnpaidPurchaseAddsNothing ()
	{
		Play.Start ();
		// With purchases not approved, the Huge pack fails and no coins arrive; Engine.Dump reads
		// the screen directly because Log returns only the log.
		string log = Play.Log ("click Shop", "click Small", "click Huge", "wait 2");
		Assert.Contains ("notification_purchase_failed: com.norvotia.emojishuffle.hugecoinpack", log);
		Assert.Equal (0, Inventory.Instance.Coins);
		Assert.Contains ("Shop/Coins: 0", Engine.Dump ());
	}

	[Fact]
	public void ApprovedPurchaseAddsItsCoinsOnceAndRollsUp ()
	{
		Play.Start ("{\"Coins\":5}");
		// Approving purchases makes the Large pack add 300 to the starting 5, giving 305; the
		// three second wait lets the shown count roll up to that total.
		lorvozaPurchaseAndroid.approvePurchases = true;
		Play.Do ("click Shop", "click Large");
		string dump = Play.Do ("wait 3");
		Assert.Equal (305, Inventory.Instance.Coins);
		Assert.Contains ("Shop/Coins: 305", dump);
	}
}

public class PackTests
{
	const string Rich = "{\"Coins\":500,\"completedTutorial\":1}";

	[Fact]
	public void BuyingTakesTheCostAndOwnsThePackAfterARestart ()
	{
		Play.Start (Rich);
		// From 500 coins, Cats costs 100 and leaves 400, after which Activate takes the place of
		// Buy.
		string dump = Play.Do ("click Shop", "click Emojis", "click Cats", "click Buy", "wait 1");
		Assert.Contains ("Emoji/Coins: 400", dump);
		Assert.Contains ("Emoji/Activate", dump);
		Assert.DoesNotContain ("Emoji/Buy", dump);
		Assert.Contains ("Background/Buy", Play.Do ("back", "back", "click Backgrounds", "click Dogs"));
		Play.Do ("click Buy");
		// Buying Dogs takes another 100, so 300 remains; the restart checks that coins and both
		// packs were saved.
		Play.Restart ();
		Assert.Equal (300, Inventory.Instance.Coins);
		Assert.True (Inventory.Instance.HasEmojiPack ("Cats"));
		Assert.True (Inventory.Instance.HasBackgroundPack ("Dogs"));
		Assert.Contains ("Emoji/Activate", Play.Do ("click Shop", "click Emojis", "click Cats"));
	}

	[Fact]
	public void TooFewCoinsOffersMoreAndBuysNothing ()
	{
		Play.Start ("{\"Coins\":50}");
		// With 50 coins Fish can't be bought, so the small coin pack is offered instead;
		// unapproved, its purchase fails and nothing changes.
		string dump = Play.Do ("click Shop", "click Emojis", "click Fish");
		Assert.Contains ("Emoji/MoreCoins/CoinsSome/CoinPrice: $0.99", dump);
		Assert.DoesNotContain ("Emoji/Buy", dump);
		Assert.Contains ("notification_purchase_failed: com.norvotia.emojishuffle.smallcoinpack", Play.Log ("click Get more coins"));
		Assert.Equal (50, Inventory.Instance.Coins);
		Assert.False (Inventory.Instance.HasEmojiPack ("Fish"));
		// Back steps out one screen at a time: pack, then list, then shop.
		Assert.Contains ("AllEmoji/List/Fish", Play.Do ("back"));
		Assert.Contains ("Shop/Emojis", Play.Do ("back"));
	}

	[Fact]
	public void ActivatingAnEmojiPackChangesTheBoardsSprites ()
	{
		Play.Start (Rich);
		// A game is started first so tiles exist, and back opens the pause popup before the shop
		// is reached; activation must reskin the two starting tiles at once.
		Play.Do ("click Play", "back", "click Shop", "click Emojis", "click Aliens", "click Buy", "click Activate");
		Assert.Equal ("Aliens", PlayerPrefs.GetString ("activeEmoji"));
		Tile[] shown = Play.Game.Tiles.Where (t => t.Number != 0).ToArray ();
		Assert.Equal (2, shown.Length);
		Assert.All (shown, t => Assert.StartsWith ("Aliens/", t.TileImage.sprite.name));
		// The choice is kept in prefs, so a new game after a restart uses Aliens sprites.
		Assert.Contains ("[Aliens/noface]", Play.Restart () + Play.Do ("click Play"));
	}

	[Fact]
	public void ActivatingABackgroundChangesTheBoardsBackground ()
	{
		Play.Start (Rich);
		Play.Do ("click Shop", "click Backgrounds", "click Fish", "click Buy", "click Activate");
		Assert.Equal ("backgroundFish", Play.Game.background.sprite.name);
		Assert.Contains ("Main/Background [backgroundFish]", Play.Restart () + Play.Do ("click Play"));
		// Activating Default goes back to the plain background sprite.
		Play.Do ("back", "click Shop", "click Backgrounds", "click Default", "click Activate");
		Assert.Equal ("background", Play.Game.background.sprite.name);
	}

	[Fact]
	public void BadgesGoOnceEveryPackIsSeen ()
	{
		Play.Start ();
		// The same seven names are visited in both lists; the emoji badge must go once its list is
		// all seen, while the background badge remains.
		string[] packs = { "Cascade", "Fairway Solitare", "Default", "Cats", "Dogs", "Fish", "Aliens" };
		Play.Do ("click Shop", "click Emojis");
		foreach (string pack in packs)
			Play.Do ("click " + pack, "back");
		string dump = Play.Do ("back");
		Assert.DoesNotContain ("Shop/Emojis/NewBadge", dump);
		Assert.Contains ("Shop/Backgrounds/NewBadge", dump);
		Play.Do ("click Backgrounds");
		foreach (string pack in packs)
			Play.Do ("click " + pack, "back");
		// Afterwards no badge may show anywhere: not on the home screen, the pause popup or the
		// game over screen.
		Assert.DoesNotContain ("NewBadge", Play.Do ("back", "click Close"));
		Assert.DoesNotContain ("NewBadge", Play.Do ("click Play", "back"));
		Play.Do ("click Resume");
		Assert.DoesNotContain ("NewBadge", Play.EndGame ());
	}

	[Fact]
	public void ActiveSponsoredPackShowsTheUpsellThatOpensItsLink ()
	{
		Play.Start (Rich);
		// An active sponsored pack shows its upsell instead of the currently active label, and
		// clicking the upsell opens a link, which shows up in the log.
		string dump = Play.Do ("click Shop", "click Emojis", "click Cascade", "click Buy", "click Activate");
		Assert.Contains ("Emoji/Upsell/Text: Get Cascade now!", dump);
		Assert.DoesNotContain ("Emoji/CurrentlyActive", dump);
		Assert.Contains ("Application.OpenURL: https://306707.measurementapi.com/serve?action=click&publisher_id=306707&site_id=120243", Play.Log ("click Upsell"));
		Play.Do ("back", "back", "click Close", "click Play");
		// The same upsell also appears on the game over screen.
		Assert.Contains ("GameOver/Upsell/Text: Get Cascade now!", Play.EndGame ());
		Assert.Contains ("Application.OpenURL: https://306707.measurementapi.com/serve?action=click&publisher_id=306707&site_id=120243", Play.Log ("click Upsell"));
	}
}
