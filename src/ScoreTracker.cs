/*
 * Tracks the current score, the best score saved in PlayerPrefs under "HighScore", and an
 * on-screen score that counts up toward the real one. Setting Score records and flags a new best
 * and computes the count-up speed. TriggerRollup then lets Update move the displayed value each
 * frame until it reaches the score. Awake publishes the component through Instance and seeds the
 * saved best with 0 when none exists.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Fabric.Answers;

public class ScoreTracker : MonoBehaviour {
		
		private int score;
		public class HighScore {
			public string Name;
			public string Score;
			public HighScore(string name, string score){
				Name = name;
				Score = score;
			}
		}
		
		private float displayScore;
		private bool displayScoreRollup = false;
		private bool newHighScore = false;
		public static ScoreTracker Instance;
		public Text ScoreText;
		public Text HighScoreText;
		private int coinsCollected;
		private float scoreSpeed = 1.0f;
		private float timeScale = 0.75f;
		
		public List<HighScore> highScoreBoard = new List<HighScore>();
		public int Score {
				get {
						return score;
				}
				set {
						score = value;
					
						if (PlayerPrefs.GetInt ("HighScore") < score) {
								PlayerPrefs.SetInt ("HighScore", score);
								HighScoreText.text = score.ToString ("n0");
								newHighScore = true;
								
						}
						// The gap closes in timeScale seconds: score 150 from a displayed 0 gives
						// 150 / 0.75 = 200 per second, reaching 150 after 0.75 s.
						scoreSpeed = (score - displayScore) / timeScale;
						
				}
		}

		public float DisplayScore {
				get {
						return displayScore;
				}
				set {
						displayScore = value;
				}
		}
		
		public int Coins {
				get {
						return coinsCollected;
				}
				set {
						coinsCollected = value;
				}
		}
		
		void Awake ()
		{
		
				Instance = this;
				newHighScore = false;
				if(!PlayerPrefs.HasKey("HighScore")){
						PlayerPrefs.SetInt("HighScore", 0);
				}
				ScoreText.text = "0";
				HighScoreText.text = PlayerPrefs.GetInt("HighScore").ToString("n0");
				displayScoreRollup = false;

		}

	void Update(){
		// Compares the truncated display value, so the rollup stops once the whole-number part
		// matches and the flag is cleared.
		if ((int)displayScore != score  && displayScoreRollup){

			displayScore += scoreSpeed * Time.deltaTime;
			// Clamps the last frame's step so the count never passes the real score.
			if(displayScore > score){
				displayScore = score;
			}
			ScoreText.text = displayScore.ToString ("n0");
		} else if (displayScoreRollup){
			displayScoreRollup = false;
		}
	}
	public void ResetHighScoreFlag(){
		newHighScore = false;
	}
	public bool GotNewHighScore(){
		return newHighScore;
	}
    public void TriggerRollup() {

        displayScoreRollup = true;
    }


}
