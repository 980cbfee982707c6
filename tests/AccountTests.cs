/*
 * Runs the game end to end against the stubs through Play. Each test sets up the in-memory
 * GameServer and the sign-in setting, starts the game with a JSON string, and acts through clicks
 * and keys. It then checks the text Play returns, the log, the server's player or the game's
 * singletons. AccountTests cover login, purchase, returning from a panel and sound; SdkTests check
 * the settings getters and that the device id survives a restart.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class AccountTests
{
	/// <summary>
	/// GameServer.Players is static and shared by every test in the process, so callers pass a
	/// fresh Guid id to keep their player apart from other tests.
	/// </summary>
	static GameServer.Player Player (string id, long coins, params string[] emojiPacks)
	{
		GameServer.Player player = new GameServer.Player { coins = coins };
		foreach (string pack in emojiPacks)
			player.items.Add (new KeyValuePair<string, string> ("emoji", pack));
		GameServer.Players [id] = player;
		return player;
	}

	static string LogIn (string id)
	{
		// The setting is process-wide; null removes it, and the Facebook stub then answers the
		// login as cancelled.
		Environment.SetEnvironmentVariable ("FB_USER_ID", id);
		return Play.Do ("click Log in with Facebook");
	}

	[Fact]
	public void LoginTakesTheServersCoinsAndPacksAndSendsTheLocalOnes ()
	{
		string id = Guid.NewGuid ().ToString ("N");
		GameServer.Player player = Player (id, 900, "Dogs");
		// After login the server holds 900 + 100 = 1000 coins, because registerLogin adds the
		// coins sent to its own, and the client is expected to take that total.
		Play.Start ("{\"Coins\":100,\"EmojiPacks3\":\"Cats\"}");
		Assert.DoesNotContain ("Home/Facebook", LogIn (id));
		Assert.Equal (1000, Inventory.Instance.Coins);
		Assert.True (Inventory.Instance.HasEmojiPack ("Dogs"));
		// Cats existed only locally, so finding it on the server shows that the login sent the
		// local packs.
		Assert.Contains (new KeyValuePair<string, string> ("emoji", "Cats"), player.items);
		string dump = Play.Do ("click Settings");
		Assert.Contains ("Settings/PlayerID: player id : " + id, dump);
		Assert.DoesNotContain ("Settings/Facebook", dump);
	}

	[Fact]
	public void CancelledLoginChangesNothing ()
	{
		Play.Start ("{\"Coins\":100}");
		Assert.Contains ("Home/Facebook", LogIn (null));
		Assert.False (FacebookManager.Instance.isLoggedIn);
		Assert.Equal (100, Inventory.Instance.Coins);
		Assert.Contains ("Settings/Facebook", Play.Do ("click Settings"));
	}

	[Fact]
	public void PackBoughtWhileLoggedInReachesTheServerAndAHigherAmountIsTaken ()
	{
		string id = Guid.NewGuid ().ToString ("N");
		GameServer.Player player = Player (id, 0);
		Play.Start ("{\"Coins\":500}");
		LogIn (id);
		Assert.Equal (500, player.coins);
		// Raising the server's coins above the client's 500 checks that the client takes the
		// server's answer: 2000 less 100 for the pack gives the expected 1900.
		player.coins = 2000;
		string log = Play.Log ("click Shop", "click Emojis", "click Fish", "click Buy", "wait 1");
		Assert.Contains ("GameServer answers: {\"newAmount\":1900}", log);
		Assert.Contains (new KeyValuePair<string, string> ("emoji", "Fish"), player.items);
		Assert.Equal (1900, Inventory.Instance.Coins);
		Assert.Contains ("Emoji/Coins: 1,900", Play.Do ("wait 1"));
	}

	[Fact]
	public void SettingsBackReturnsToThePanelItCameFrom ()
	{
		Play.Start ();
		Play.Do ("click Play");
		Play.EndGame ();
		string dump = Play.Do ("click Settings");
		Assert.Contains ("Settings/Title", dump);
		Assert.DoesNotContain ("GameOver/", dump);
		Assert.Contains ("GameOver/Title: Game over", Play.Do ("click Back"));
		Assert.Contains ("Shop/Close", Play.Do ("click Shop", "click Settings", "back"));
	}

	[Fact]
	public void SoundOffMutesEffectsAndIsKeptAcrossARestart ()
	{
		Play.Start ();
		Assert.Contains ("PlayClipAtPoint: merge", Play.Log ("click Settings"));
		Assert.Contains ("Settings/Sound/Off: Sound off", Play.Do ("click Sound"));
		Assert.DoesNotContain ("PlayClipAtPoint", Play.Log ("click Back", "click Shop"));
		Play.Restart ();
		Assert.True (SoundManager.Instance.musicSource.mute);
		Assert.Contains ("Settings/Sound/Off: Sound off", Play.Do ("click Settings"));
		// After the restart the muted setting must still hold, so no effect sound may be logged
		// during play either.
		Assert.DoesNotContain ("PlayClipAtPoint", Play.Log ("click Back", "click Play", "left", "right", "up", "down"));
	}
}

public class SdkTests
{
	[Fact]
	public void SettingsAreReadFromTheFileWithDefaultsForAbsentKeys ()
	{
		string file = Path.GetTempFileName ();
		File.WriteAllText (file, "{\"on\":true,\"ratio\":0.25,\"count\":7,\"big\":9000000000,\"name\":\"local\"}");
		// lorvozaSettings reads the temp file named by this setting, which holds one key of each
		// type; the absent key checks that each getter falls back to the caller's default.
		Environment.SetEnvironmentVariable ("LORVOZA_SETTINGS", file);
		Assert.True (lorvozaSettings.getBoolean ("on", false));
		Assert.Equal (0.25, lorvozaSettings.getDouble ("ratio", 1.0));
		Assert.Equal (7, lorvozaSettings.getInteger ("count", 1));
		Assert.Equal (9000000000L, lorvozaSettings.getLong ("big", 1));
		Assert.Equal ("local", lorvozaSettings.getString ("name", "none"));
		Assert.False (lorvozaSettings.getBoolean ("absent", false));
		Assert.Equal (1.5, lorvozaSettings.getDouble ("absent", 1.5));
		Assert.Equal (3, lorvozaSettings.getInteger ("absent", 3));
		Assert.Equal (4L, lorvozaSettings.getLong ("absent", 4));
		Assert.Equal ("none", lorvozaSettings.getString ("absent", "none"));
	}

	[Fact]
	public void DeviceIdStaysTheSame ()
	{
		Play.Start ();
		string id = lorvozaUtils.lorvozaUDID ();
		Assert.False (string.IsNullOrEmpty (id));
		Assert.Equal (id, lorvozaUtils.lorvozaUDID ());
		Play.Restart ();
		Assert.Equal (id, lorvozaUtils.lorvozaUDID ());
	}
}
