/*
 * Starts the Facebook SDK on Awake. Once a login exists, either restored at init or begun through
 * FBlogin, it records the user id, hides every object tagged "Login" and posts the inventory to a
 * server. UpdateServer sends JSON with the inventory payload, the id and a coin count, then hands
 * the reply's coins and items back to Inventory. Only a login begun through FBlogin sends the
 * local coin balance; a restored session sends 0.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Facebook;
using Facebook.Unity;
using Facebook.MiniJSON;
using System.Text;

public class FacebookManager : MonoBehaviour
{
	private const string ServerURL = "http://f2p.example/games/2048ish/server/app/webroot/index.php/facebook/registerLogin";
	GameObject MainLoginButton;

	public static FacebookManager Instance;
	public bool isLoggedIn;

	private GameObject[] AllFBButton;

	public string FBUserID = string.Empty;

	public void Awake ()
	{
		// FindGameObjectsWithTag returns only active objects, so buttons hidden at this point are
		// never collected or hidden later.
		AllFBButton = GameObject.FindGameObjectsWithTag ("Login");
		Instance = this;
		// SetInit runs once the SDK is ready; OnHideUnity runs when the SDK shows or hides the
		// game.
		FB.Init (this.SetInit, this.OnHideUnity);
	}

	private void SetInit ()
	{
		FB.ActivateApp ();
		if (FB.IsLoggedIn) {
			Debug.Log ("FB is logged in");
			FBLoggedIn ();
		} else {
			Debug.Log ("FB is not logged in");
		}
	}

	/// <summary>
	/// first only changes the coin value sent to the server.
	/// </summary>
	void FBLoggedIn (bool first = false)
	{
		AccessToken token = AccessToken.CurrentAccessToken;
		Debug.Log ("FacebookManager::Facebook id is " + token.UserId);
		FBUserID = token.UserId;
		foreach (var perm in token.Permissions) {
			Debug.Log (perm);
		}
	
		isLoggedIn = true;
		StartCoroutine (UpdateServer (first));
		for (int i = 0; i < AllFBButton.Length; i++) {
			AllFBButton [i].SetActive (false);
		}
	}

	void FBLoggedInFirst ()
	{
		FBLoggedIn (true);
	}

	IEnumerator UpdateServer (bool first)
	{
		// isLoggedIn is set just before this coroutine starts, so the check passes on every call
		// from FBLoggedIn.
		if (Instance.isLoggedIn == false)
			yield break;

		Dictionary<string, object> request = new Dictionary<string, object> ();
		request.Add ("inventory", Inventory.Instance.createInventoryPayload ());
		request.Add ("id", Instance.FBUserID);
		if (first)
			request.Add ("coins", Inventory.Instance.Coins);
		else
			request.Add ("coins", 0);
		string rq = Json.Serialize (request);
		byte[] toBytes = System.Text.Encoding.ASCII.GetBytes (rq);
				
		Dictionary<string, string> headers = new Dictionary<string, string> ();
		headers.Add ("Content-Type", "application/json");      
				
		WWW w = new WWW (ServerURL, toBytes, headers);
		// Suspends until the request finishes, then reads either the error or the reply body.
		yield return w;
		if (!string.IsNullOrEmpty (w.error)) {
			print ("FacebookManager:: " + w.error);
		} else {
			print ("FacebookManager:: registered id");
			string jsonData = w.text;
			var dict = Json.Deserialize (jsonData) as Dictionary<string, object>;
			// Expects a JSON object with a numeric "coins" and a list under "items".
			int coins = System.Convert.ToInt32 (dict ["coins"]);
			Inventory.Instance.ServerUpdateCoins (coins);
			var inventory = (System.Collections.Generic.List<object>) dict ["items"];
			Inventory.Instance.ServerUpdateInventory (inventory);
		}
	}

	private void OnHideUnity (bool isGameShown)
	{
		if (!isGameShown) {
			// Pauses game time while the SDK view covers the game and restores normal speed when
			// it comes back.
			Time.timeScale = 0;
		} else {
			Time.timeScale = 1;
		}
	}

	public void FBlogin ()
	{
		// Ignored once logged in, so repeated taps start no second login; only the public_profile
		// read permission is asked for.
		if (!isLoggedIn) {
			var perms = new List<string> (){ "public_profile" };
			FB.LogInWithReadPermissions (perms, this.AuthCallback);
		}
	}

	private void AuthCallback (IResult result)
	{
		// Errors are only logged; a cancelled login with no error falls through to the IsLoggedIn
		// check.
		if (result.Error != null) {
			Debug.Log (result.Error);
		} else {
			if (FB.IsLoggedIn) {
				Debug.Log ("FB is logged in");
				FBLoggedInFirst ();
			} else {
				Debug.Log ("FB is not logged in");
			}
		}
	}

}
