/*
 * Drives the game through Play's command strings and checks the text dump each returns, plus a few
 * live objects, for moves, scoring, game over, swipes, grid layout, the back key and the tutorial.
 * Each test calls Play.Start first, so prefs written in one test don't carry into the next, while
 * Restart reuses the same folder to show what was saved. TutorialTests starts with empty prefs so
 * the tutorial runs; the other tests begin with it marked complete.
 */
using System.Linq;
using AssemblyCSharp;
using UnityEngine;
using Xunit;

public class GameTests
{
	[Fact]
	public void MoveMergesEachTileOnceAndScores ()
	{
		Play.Start ();
		Play.Do ("click Play");
		// Four 2s on row 0: sliding left must give 4 and 4 rather than 8, because a tile made by a
		// merge can't merge again in the same move; the score adds each new tile, 4 + 4 = 8.
		Play.SetBoard (2, 2, 2, 2);
		string dump = Play.Do ("left", "wait 1");
		Assert.Contains ("Main/Board/Tile 0,0: 4 [Default/blankface]", dump);
		Assert.Contains ("Main/Board/Tile 0,1: 4 [Default/blankface]", dump);
		Assert.Contains ("Main/Score: 8", dump);
		Assert.Contains ("Main/HighScore: 8", dump);
		// Three board lines means the two 4s plus one more tile that the move is expected to add.
		Assert.Equal (3, Play.Board (dump).Split ('\n').Length);
	}

	[Fact]
	public void HighScoreIsKeptAcrossNewGames ()
	{
		Play.Start ();
		Play.Do ("click Play");
		Play.SetBoard (4, 4);
		Play.Do ("right");
		// Ending the game and starting over must reset the score to 0 while the best of 8 from the
		// 4 + 4 merge stays; the restart on the same folder checks that it was saved.
		Play.EndGame ();
		string dump = Play.Do ("click Play again");
		Assert.Contains ("Main/Score: 0", dump);
		Assert.Contains ("Main/HighScore: 8", dump);
		Assert.Contains ("Main/HighScore: 8", Play.Restart () + Play.Do ("click Play"));
	}

	[Fact]
	public void GameEndsWhenNoMoveIsLeft ()
	{
		Play.Start ();
		Play.Do ("click Play");
		// Here 128 + 128 and 2 + 2 merge, and the test expects this move alone to leave 10 coins.
		Play.SetBoard (128, 128, 2, 2);
		Play.Do ("left");
		Assert.Equal (10, Inventory.Instance.Coins);
		string dump = Play.EndGame ();
		Assert.Contains ("GameOver/Title: Game over", dump);
		// Once no move is left, the game over screen replaces the main screen; its counts are read
		// only after a three second wait.
		Assert.DoesNotContain ("Main/", dump);
		dump = Play.Do ("wait 3");
		Assert.Contains ("GameOver/Score: 4", dump);
		Assert.Contains ("GameOver/CoinsCollected/Count: 10", dump);
		Assert.Contains ("GameOver/Coins: 10", dump);
		Play.Do ("click Play again");
		// A second game scoring 8 + 8 = 16 must show 16, so the game over score belongs to the
		// game just ended.
		Play.SetBoard (8, 8);
		Play.Do ("left");
		Play.EndGame ();
		Assert.Contains ("GameOver/Score: 16", Play.Do ("wait 3"));
	}

	[Fact]
	public void TouchSwipeMovesTheBoardAndADiagonalOneDoesNot ()
	{
		Play.Start ();
		Play.Do ("click Play");
		// A single 2 sits in column 3 of row 0; a 200-pixel leftward swipe must carry it to column
		// 0, and a second board line means a new tile was added.
		Play.SetBoard (0, 0, 0, 2);
		string dump = Play.Do ("swipe 300 0 100 0");
		Assert.Contains ("Main/Board/Tile 0,0: 2", dump);
		Assert.Equal (2, Play.Board (dump).Split ('\n').Length);
		// Equal horizontal and vertical travel picks no direction, so the board must not change.
		Assert.Equal (Play.Board (dump), Play.Board (Play.Do ("swipe 100 100 300 300")));
	}

	[Fact]
	public void AutoGridLayoutMakesSquareCellsFromBoardSizeAndChildCount ()
	{
		Play.Start ();
		Play.Do ("click Play");
		AutoGridLayout grid = Play.Game.Tiles [0].transform.parent.GetComponent<AutoGridLayout> ();
		Assert.Equal (92.5f, grid.cellSize.x);
		Assert.Equal (92.5f, grid.cellSize.y);
		// A board twice as wide as tall must still give equal x and y; the short wait lets the
		// layout recompute before the size is read.
		grid.rectTransform.sizeDelta = new Vector2 (400, 200);
		Play.Do ("wait 0.1");
		Assert.Equal (42.5f, grid.cellSize.x);
		Assert.Equal (42.5f, grid.cellSize.y);
	}

	[Fact]
	public void BackOpensThePopupInGameAndQuitsOnTheHomeScreen ()
	{
		Play.Start ();
		Play.Do ("click Play");
		Assert.Contains ("Main/Popup/Title: Paused", Play.Do ("back"));
		// Resume, Settings and Back inside a game must not quit; only back on the home screen
		// after a restart does.
		Play.Do ("click Resume", "click Settings", "click Back");
		Assert.False (Engine.Quit);
		Play.Restart ();
		Play.Do ("back");
		Assert.True (Engine.Quit);
	}
}

public class TutorialTests
{
	static string Message (string dump)
	{
		// Cuts the 23-character prefix "Main/Tutorial/Message: " from the first matching line, and
		// gives null when no tutorial message is on screen.
		return dump.Split ('\n').Where (line => line.StartsWith ("Main/Tutorial/Message: ")).Select (line => line.Substring (23)).FirstOrDefault ();
	}

	[Fact]
	public void WalkthroughIsDrivenByInputToNormalPlay ()
	{
		// Empty prefs leave the tutorial unfinished, so it starts when Play is clicked.
		Play.Start ("{}");
		string[] steps = {
			"click Play", "Welcome!",
			"wait 3", "Let's make some emojis!",
			"wait 3", "Wait, that's not right. Uh...",
			"wait 3", "Could you slide those together?",
			"right", "Oh, there we go. Nice job.",
			"wait 3", "You mind doing that again?",
			"down", "Oh, its.... kinda happy to see us?",
			"wait 3", "Let's try to make something happy!",
			"up", "There we go! A smile!",
			"wait 3", "Let's keep it going!",
			"down", "Alright! The happy train is rolling!",
			"wait 3", "This is going to be great! Go go!",
			"up", "Wow! Check that out!",
			"wait 3", "Let's, uh oh...what's that?",
			"wait 3", "Try moving around a bit.",
			"left", "Oh, its counting down. Move again!",
			"down", "The anticipation is killing me!",
			"right", "Uh, I wonder what happens next...",
			"up", "Oh its gone and you made JOY!",
			"wait 3", "Almost done! Make it rain!",
			"down", "Yes!",
			"wait 3", "Now let's play!",
		};
		// Steps come in pairs: a command, then the message expected right after it; waits advance
		// the timed lines, and moves advance the lines that wait for input.
		for (int i = 0; i < steps.Length; i += 2)
			Assert.Equal (steps [i + 1], Message (Play.Do (steps [i])));
		Assert.Equal (10, Inventory.Instance.Coins);
		string dump = Play.Do ("wait 3");
		Assert.Null (Message (dump));
		// After the last line the tutorial is gone and the board holds a single plain 2, which
		// then plays normally.
		Assert.Equal ("Main/Board/Tile 1,1: 2 [Default/noface]", Play.Board (dump));
		Assert.Equal (2, Play.Board (Play.Do ("left")).Split ('\n').Length);
	}

	[Fact]
	public void SlideWithoutMergeKeepsTheState ()
	{
		Play.Start ("{}");
		Play.Do ("click Play", "wait 9");
		// Three waits reach the request to slide; an "up" that merges nothing must leave that
		// message in place, and only the merging "right" moves on.
		Assert.Equal ("Could you slide those together?", Message (Play.Do ("up", "wait 4")));
		Assert.Equal ("Oh, there we go. Nice job.", Message (Play.Do ("right")));
	}

	[Fact]
	public void CompletedTutorialDoesNotStartAgain ()
	{
		Play.Start ("{}");
		Assert.Equal ("Welcome!", Message (Play.Do ("click Play")));
		Play.Restart ();
		// Having seen only the first message is expected to be enough: after a restart, Play
		// starts a normal game with two tiles.
		string dump = Play.Do ("click Play", "wait 4");
		Assert.Null (Message (dump));
		Assert.Equal (2, Play.Board (dump).Split ('\n').Length);
	}
}
