/*
 * Keeps a 4x4 board of Tile components in one row-major array and applies slides to it through
 * MakeMove, which walks each line from the edge the tiles move toward. Move is the input entry
 * point. While the tutorial overlay is active, Move hands the slide to TutorialOverlay, which
 * calls MakeMove back and hears results through the Merged event. Otherwise MakeMove runs directly
 * and also adds a random tile and checks for game over. TileStyles maps each tile value to its
 * look, and values here are written through SetNumber.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using AssemblyCSharp;

public enum GameState { PLAYING, GAMEOVER, MOVEIP };

/// <summary>
/// The argument tells whether the move merged at least one pair.
/// </summary>
public delegate void MergedEventHandler(bool didMerge);

public enum MoveDirection { Left, Right, Up, Down };

/// <summary>
/// Runs the 4x4 board: slides and merges tiles, scores, bursts two top emojis into coins, counts
/// blockers down, and ends the game when no move is left. Moves go to the tutorial while it runs.
/// </summary>
public class GameManager : MonoBehaviour
{
	const int Size = 4;

	public GameObject MainPanel;
	public GameObject GameOverPanel;
	public GameObject HomePanel;
	public InGamePopup popup;
	public TutorialOverlay tutorial;
	/// <summary>The board's tiles, row by row.</summary>
	public Tile[] Tiles;
	public Image background;
	public ParticleSystem coinParticles;
	public Transform coinCounter;
	public int coinsPerBurst = 10;

	/// <summary>
	/// From the first emoji to the top one, whose merge bursts into coins. Blockers have negative
	/// numbers, the count of moves they stay.
	/// </summary>
	public List<TileStyle> TileStyles = new List<TileStyle> {
		new TileStyle { Number = 2, nameOfEmoji = "noface", TileColor = new Color32 (238, 228, 218, 255), TextColor = new Color32 (119, 110, 101, 255), scale = 1f, canMove = true },
		new TileStyle { Number = 4, nameOfEmoji = "blankface", TileColor = new Color32 (237, 224, 200, 255), TextColor = new Color32 (119, 110, 101, 255), scale = 1f, canMove = true },
		new TileStyle { Number = 8, nameOfEmoji = "neutralface", TileColor = new Color32 (242, 177, 121, 255), TextColor = new Color32 (249, 246, 242, 255), scale = 1f, canMove = true },
		new TileStyle { Number = 16, nameOfEmoji = "smileyface", TileColor = new Color32 (245, 149, 99, 255), TextColor = new Color32 (249, 246, 242, 255), scale = 1f, canMove = true },
		new TileStyle { Number = 32, nameOfEmoji = "bigsmileface", TileColor = new Color32 (246, 124, 95, 255), TextColor = new Color32 (249, 246, 242, 255), scale = 1.05f, canMove = true },
		new TileStyle { Number = 64, nameOfEmoji = "sweatysmile", TileColor = new Color32 (246, 94, 59, 255), TextColor = new Color32 (249, 246, 242, 255), scale = 1.05f, canMove = true },
		new TileStyle { Number = 128, nameOfEmoji = "joyface", TileColor = new Color32 (237, 207, 114, 255), TextColor = new Color32 (249, 246, 242, 255), scale = 1.1f, canMove = true },
		new TileStyle { Number = -1, nameOfEmoji = "blocker", TileColor = new Color32 (120, 120, 120, 255), TextColor = new Color32 (255, 255, 255, 255), scale = 1f, canMove = false },
		new TileStyle { Number = -2, nameOfEmoji = "blocker", TileColor = new Color32 (120, 120, 120, 255), TextColor = new Color32 (255, 255, 255, 255), scale = 1f, canMove = false },
		new TileStyle { Number = -3, nameOfEmoji = "blocker", TileColor = new Color32 (120, 120, 120, 255), TextColor = new Color32 (255, 255, 255, 255), scale = 1f, canMove = false }
	};

	/// <summary>
	/// Raised at the end of every MakeMove, even when nothing merged.
	/// </summary>
	public event MergedEventHandler Merged;

	GameState state;
	string emojiPack;
	string backgroundName;

	void Update ()
	{
		// Shows the pack and background chosen in the shop as soon as they are activated.
		if (emojiPack != Inventory.Instance.GetActiveEmoji () || backgroundName != Inventory.Instance.GetActiveBackground ()) {
			emojiPack = Inventory.Instance.GetActiveEmoji ();
			backgroundName = Inventory.Instance.GetActiveBackground ();
			background.sprite = Resources.Load<Sprite> (backgroundName);
			foreach (Tile tile in Tiles) {
				tile.ApplyStyle ();
			}
		}
	}

	public void resetValues ()
	{
		state = GameState.PLAYING;
		HomePanel.SetActive (false);
		GameOverPanel.SetActive (false);
		MainPanel.SetActive (true);
		foreach (Tile tile in Tiles) {
			SetNumber (tile, 0);
		}
		ScoreTracker.Instance.Score = 0;
		ScoreTracker.Instance.DisplayScore = 0;
		ScoreTracker.Instance.ScoreText.text = "0";
		ScoreTracker.Instance.Coins = 0;
		ScoreTracker.Instance.ResetHighScoreFlag ();

		// Removing first keeps postMerge subscribed at most once across restarts. Removing a
		// handler that is not subscribed does nothing.
		Merged -= tutorial.postMerge;
		tutorial.reset ();
		if (!tutorial.HasCompletedTutorial ()) {
			tutorial.gameObject.SetActive (true);
			Merged += tutorial.postMerge;
			tutorial.StartTutorial ();
		} else {
			// Two random tiles start a normal game. The tutorial places its own tiles instead.
			AddRandomTile ();
			AddRandomTile ();
		}
	}

	public void Move (MoveDirection md)
	{
		if (state != GameState.PLAYING)
			return;
		if (tutorial.gameObject.activeSelf) {
			tutorial.HandleMove (md);
		} else {
			// Drops the tutorial's handler once it has finished, so postMerge no longer runs on
			// free-play merges.
			Merged -= tutorial.postMerge;
			MakeMove (md);
		}
	}

	public void HandleBackButton ()
	{
		popup.gameObject.SetActive (true);
	}

	public void exitApplication ()
	{
		Application.Quit ();
	}

	Tile TileAt (int row, int col)
	{
		// Returns null outside the board. SetTileNearEmoji and CanMove rely on this for edge
		// cells.
		if (row < 0 || row >= Size || col < 0 || col >= Size)
			return null;
		return Tiles [row * Size + col];
	}

	/// <summary>
	/// The tile at step i of a line, counted from the edge that the tiles slide toward.
	/// </summary>
	Tile LineTile (MoveDirection md, int line, int i)
	{
		switch (md) {
		case MoveDirection.Left:
			return TileAt (line, i);
		case MoveDirection.Right:
			return TileAt (line, Size - 1 - i);
		case MoveDirection.Up:
			return TileAt (i, line);
		default:
			return TileAt (Size - 1 - i, line);
		}
	}

	void SetNumber (Tile tile, int value)
	{
		// Find returns null for 0 or any value without a style.
		tile.SetStyle (value, TileStyles.Find (s => s.Number == value));
	}

	public Tile SetTileAtIndex (int value, int row, int col)
	{
		Tile tile = TileAt (row, col);
		SetNumber (tile, value);
		return tile;
	}

	public Tile SetBlockerAtIndex (int count, int row, int col)
	{
		Tile tile = SetTileAtIndex (-count, row, col);
		SoundManager.Instance.playClumpAppear (tile.transform.position);
		return tile;
	}

	/// <summary>
	/// Puts a new tile in an empty cell beside the tile of the same value (above, below, left,
	/// then right), so that one slide merges them.
	/// </summary>
	public Tile SetTileNearEmoji (int value)
	{
		int[] rowSteps = { -1, 1, 0, 0 };
		int[] colSteps = { 0, 0, -1, 1 };
		for (int i = 0; i < Tiles.Length; i++) {
			if (Tiles [i].Number != value)
				continue;
			for (int side = 0; side < 4; side++) {
				// Row and column come from the flat index. Index 7 is row 1, column 3, and its
				// right neighbour at column 4 gives null from TileAt instead of wrapping into row
				// 2.
				Tile near = TileAt (i / Size + rowSteps [side], i % Size + colSteps [side]);
				if (near != null && near.Number == 0) {
					SetNumber (near, value);
					return near;
				}
			}
		}
		return null;
	}

	public void MakeMove (MoveDirection md)
	{
		bool moved = false;
		bool merged = false;
		foreach (Tile tile in Tiles) {
			tile.mergedThisTurn = false;
		}
		for (int line = 0; line < Size; line++) {
			// Step 0 starts at 1 because the tile at step 0 is already against the edge and cannot
			// move further.
			for (int i = 1; i < Size; i++) {
				Tile tile = LineTile (md, line, i);
				// Blockers never slide, but their non-zero number still stops tiles behind them.
				if (tile.Number == 0 || !tile.Style.canMove)
					continue;
				int j = i;
				// j ends at the farthest empty step toward the edge.
				while (j > 0 && LineTile (md, line, j - 1).Number == 0)
					j--;
				Tile next = j > 0 ? LineTile (md, line, j - 1) : null;
				// Example: line [2,2,4,0] sliding Left. The second 2 merges into the first, giving
				// [4,0,4,0] with step 0 marked. The 4 at step 2 then stops beside it instead of
				// merging again, giving [4,4,0,0].
				if (next != null && next.Number == tile.Number && !next.mergedThisTurn) {
					Merge (tile, next);
					merged = true;
				} else if (j != i) {
					SetNumber (LineTile (md, line, j), tile.Number);
					SetNumber (tile, 0);
					moved = true;
				}
			}
		}
		// Blockers count down on every move, even one that changed nothing: -3 becomes -2, then
		// -1, then 0, which clears the tile.
		foreach (Tile tile in Tiles) {
			if (tile.Number < 0) {
				SetNumber (tile, tile.Number + 1);
				if (tile.Number == 0)
					SoundManager.Instance.playPoof (tile.transform.position);
			}
		}
		if (moved || merged)
			PlayMoveSound (md);

		if (Merged != null)
			Merged (merged);
		// During the tutorial no random tile is added and game over is not checked.
		if (tutorial.gameObject.activeSelf)
			return;
		if (moved || merged)
			AddRandomTile ();
		if (!CanMove ()) {
			state = GameState.GAMEOVER;
			MainPanel.SetActive (false);
			GameOverPanel.SetActive (true);
		}
	}

	void AddRandomTile ()
	{
		List<Tile> empty = new List<Tile> ();
		foreach (Tile tile in Tiles) {
			if (tile.Number == 0)
				empty.Add (tile);
		}
		if (empty.Count == 0)
			return;
		Tile chosen = empty [Random.Range (0, empty.Count)];
		// A new tile is 2 with probability 0.9, otherwise 4.
		SetNumber (chosen, Random.value < 0.9f ? 2 : 4);
		chosen.PlayAwakeAnimation ();
	}

	void Merge (Tile from, Tile into)
	{
		int value = from.Number;
		SetNumber (from, 0);
		// The top value is the last style with canMove, 128 in the list above. Merging two of them
		// clears both and gives coins but no score.
		if (value == TileStyles.FindLast (s => s.canMove).Number) {
			SetNumber (into, 0);
			BurstIntoCoins (into.transform.position);
			return;
		}
		SetNumber (into, value * 2);
		// The flag blocks a second merge into this tile during the same move.
		into.mergedThisTurn = true;
		ScoreTracker.Instance.Score += value * 2;
		ScoreTracker.Instance.TriggerRollup ();
		SoundManager.Instance.playMergeSound (into.transform.position);
	}

	void BurstIntoCoins (Vector3 position)
	{
		ScoreTracker.Instance.Coins += coinsPerBurst;
		Inventory.Instance.AddCoins (coinsPerBurst);
		ParticleSystem coins = (ParticleSystem)Instantiate (coinParticles, position, Quaternion.identity);
		ParticleAttractor attractor = coins.GetComponent<ParticleAttractor> ();
		attractor.destinationTarget = coinCounter;
		attractor.scoreAnimator = coinCounter.GetComponent<Animator> ();
		coins.Play ();
		// The particle instance is destroyed after 3 seconds.
		Destroy (coins.gameObject, 3);
		SoundManager.Instance.playJoyMatch (position);
	}

	void PlayMoveSound (MoveDirection md)
	{
		Vector3 location = new Vector3 (0, 0);
		switch (md) {
		case MoveDirection.Left:
			SoundManager.Instance.playMoveLeftSound (location);
			break;
		case MoveDirection.Right:
			SoundManager.Instance.playMoveRightSound (location);
			break;
		case MoveDirection.Up:
			SoundManager.Instance.playMoveUpSound (location);
			break;
		case MoveDirection.Down:
			SoundManager.Instance.playMoveDownSound (location);
			break;
		}
	}

	bool CanMove ()
	{
		for (int row = 0; row < Size; row++) {
			for (int col = 0; col < Size; col++) {
				Tile tile = TileAt (row, col);
				if (tile.Number == 0)
					return true;
				// Only the right and lower neighbours are checked. An adjacent pair is the same
				// from either side, so this still covers every pair once. Blockers, with canMove
				// false, never count as a possible merge.
				if (tile.Style.canMove && (SameNumber (tile, TileAt (row + 1, col)) || SameNumber (tile, TileAt (row, col + 1))))
					return true;
			}
		}
		return false;
	}

	bool SameNumber (Tile tile, Tile other)
	{
		return other != null && other.Number == tile.Number;
	}
}
