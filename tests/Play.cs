using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>Runs the program as the example does: its scene, its commands, its screen dump.</summary>
public static class Play
{
	public const string Done = "{\"completedTutorial\":1}";

	/// <summary>Starts the program on a fresh data folder whose PlayerPrefs are the given JSON.</summary>
	public static string Start (string prefs = Done)
	{
		string folder = Path.Combine (Path.GetTempPath (), "game-tests", Guid.NewGuid ().ToString ("N"));
		Directory.CreateDirectory (folder);
		File.WriteAllText (Path.Combine (folder, "PlayerPrefs.json"), prefs);
		Environment.SetEnvironmentVariable ("GAME_DATA_DIR", folder);
		Environment.SetEnvironmentVariable ("FB_USER_ID", null);
		return Restart ();
	}

	/// <summary>Starts the program again on the same data folder.</summary>
	public static string Restart ()
	{
		return Host.Start ();
	}

	public static string Do (params string[] commands)
	{
		string dump = null;
		foreach (string command in commands)
			dump = Host.Do (command);
		return dump;
	}

	/// <summary>What the commands write to the log.</summary>
	public static string Log (params string[] commands)
	{
		TextWriter error = Console.Error;
		StringWriter log = new StringWriter ();
		Console.SetError (log);
		try {
			Do (commands);
		} finally {
			Console.SetError (error);
		}
		return log.ToString ();
	}

	public static GameManager Game {
		get { return UnityEngine.Object.FindObjectOfType<GameManager> (); }
	}

	public static void SetBoard (params int[] numbers)
	{
		for (int i = 0; i < 16; i++)
			Game.SetTileAtIndex (i < numbers.Length ? numbers [i] : 0, i / 4, i % 4);
	}

	/// <summary>Fills the board so that no move is left, and slides: the game ends.</summary>
	public static string EndGame ()
	{
		SetBoard (2, 4, 2, 4, 4, 2, 4, 2, 2, 4, 2, 4, 4, 2, 4, 2);
		return Do ("left");
	}

	public static string Board (string dump)
	{
		return string.Join ("\n", dump.Split ('\n').Where (line => line.StartsWith ("Main/Board/")));
	}
}
