/*
 * Runs the game-over screen as a short timed sequence. refresh resets the panel and steps into
 * SCORE, and Update then counts the shown score up to the final score. NextState next shows the
 * high-score banner, only on a new high score, and then the collected coins, each followed by a
 * half-second pause, before stopping at END. Start also logs the level end and sets up the upsell
 * and login buttons.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class GameOverPanel : MonoBehaviour
{
	enum GameOverState
	{
		START,
		SCORE,
		HIGHSCORE,
		COLLECTEDCOINS,
		END
	};

	/// <summary>
	/// Only NextState changes this, through state++, so the enum order is the order the screen
	/// plays. Update reads it to know when to count.
	/// </summary>
	GameOverState state;

	public Text scoreText;
	public Text coinText;
	public Text coinsCollectedText;

	public GameObject highScore;

	public ShopManager shop;

	public GameManager gameManager;

	public GameObject gameOverText;
	public GameObject coinsCollectObj;

	public GameObject newItemStoreBadge;

	public GameObject upsellButton;

	/// <summary>
	/// Kept as a float so that small steps from each frame add up; it is truncated for comparison
	/// and shown with no decimals.
	/// </summary>
	private float displayScore;
	private float displayScoreSpeed = 1f;

	void Start ()
	{
		refresh ();
		Fabric.Answers.Answers.LogLevelEnd (null, ScoreTracker.Instance.Score);
		Debug.Log ("GameOverPanel::calling upsell method");
		DisplayUpsellButton ();

		DisplayFacebookButton ();
	}

	void DisplayFacebookButton ()
	{
		GameObject[] FacebookButtons = GameObject.FindGameObjectsWithTag ("Login");
		if (FacebookManager.Instance.isLoggedIn) {
			for (int i = 0; i < FacebookButtons.Length; i++) {
				FacebookButtons [i].SetActive (false);
			}
		} else {
			for (int i = 0; i < FacebookButtons.Length; i++) {
				FacebookButtons [i].SetActive (true);
			}
		}
	}

	void NextState ()
	{
		// From START this moves to SCORE, which shows the score text and lets Update begin
		// counting.
		state++;

		switch (state) {
		case GameOverState.SCORE:
			scoreText.gameObject.SetActive (true);
			break;
		case GameOverState.HIGHSCORE:
			if (ScoreTracker.Instance.GotNewHighScore ()) {
				DisplayHighScoreText ();
				StartCoroutine (DelayChangeState (.5f));
			} else {
				// With no new high score the step is skipped, so COLLECTEDCOINS is reached in the
				// same frame.
				NextState ();
			}
			break;
		case GameOverState.COLLECTEDCOINS:
			DisplayCollectedCoins ();
			// After the pause NextState moves to END, which has no case, so the sequence stops
			// there.
			StartCoroutine (DelayChangeState (.5f));                                         
			break;
		}
	}

	IEnumerator DelayChangeState (float waitTime)
	{

		yield return new WaitForSeconds (waitTime);
		NextState ();
	}


	void Update ()
	{
		switch (state) {
		case GameOverState.SCORE:
			// The cast truncates, so counting goes on until the value reaches the final score. A
			// score of 0 matches at once and moves on immediately.
			if ((int)displayScore != ScoreTracker.Instance.Score) {
				displayScore += displayScoreSpeed * Time.deltaTime;
				// A large frame step can overshoot, so the value is clamped. That lets the integer
				// comparison above match on the next frame.
				if (displayScore > ScoreTracker.Instance.Score) {
					displayScore = ScoreTracker.Instance.Score;
				}
				scoreText.text = displayScore.ToString ("n0");

			} else {
				NextState ();
			}
			break;
		}
	}

	void OnEnable ()
	{
		refresh ();
	}


	public void refresh ()
	{
		gameOverText.GetComponent<Animator> ().Play ("UI-introAnimation");
		state = GameOverState.START;
		coinText.text = Inventory.Instance.Coins.ToString ("n0");
		highScore.SetActive (false);
		coinsCollectObj.SetActive (false);
		scoreText.text = "0";
		displayScore = 0;
		// Sets the rate so that counting takes about two seconds whatever the score. For example,
		// a score of 300 counts at 150 per second.
		displayScoreSpeed = ScoreTracker.Instance.Score / 2f;

		newItemStoreBadge.SetActive (false);
		if (shop.hasNewContent ()) {
			newItemStoreBadge.SetActive (true);
		}

		NextState ();
	}

	public void openShop ()
	{
		string eventName = "Shop Opened";
		Dictionary<string, object> values = new Dictionary<string, object> ();
		values.Add ("Location", "GameOver");
		Fabric.Answers.Answers.LogCustom (eventName, values);
		// Hides this panel and the main panel and resets the game values before handing control to
		// the shop.
		gameObject.SetActive (false);
		gameManager.resetValues ();
		gameManager.MainPanel.SetActive (false);
		shop.openShop ();
	}

	void DisplayScoreText ()
	{
		scoreText.gameObject.SetActive (true);
	}

	void DisplayHighScoreText ()
	{
		highScore.SetActive (true);
	}

	void DisplayUpsellButton ()
	{
		Text upsellText = upsellButton.transform.Find ("Text").GetComponent<Text> ();

		string nameString = Inventory.Instance.GetActiveEmoji ();
		bool hasSponsoredURL = false;
		string linkLocation = string.Empty;
		string CTA = "Play this awesome game!";
		// The upsell appears only when the active emoji's pack info has "sponsored" set to the
		// exact string "true" and also has an androidURL. If "customCTA" is present, it replaces
		// the default label.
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
			values.Add ("Page", "GameOver");
			values.Add ("Game", this.name);
			Fabric.Answers.Answers.LogCustom (eventName, values);

			upsellText.text = CTA;
			Button link = upsellButton.GetComponent<Button> ();
			// The lambda captures linkLocation, so the click opens the URL read from the pack info
			// at this call.
			link.onClick.AddListener (() => {
				Debug.Log ("GameOverPanel::opening content link!! " + linkLocation);
				Application.OpenURL (linkLocation);
			});
			upsellButton.SetActive (true);
		} else {
			upsellButton.SetActive (false);
			Debug.Log ("GameOverPanel::content is sponsored! " + this.name);
		}

	}

	void DisplayCollectedCoins ()
	{
		coinsCollectObj.SetActive (true);
		coinsCollectedText.text = ScoreTracker.Instance.Coins.ToString ("n0");
	}
}
