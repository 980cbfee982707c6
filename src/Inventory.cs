/*
 * Tracks the player's coins and owned emoji and background packs, keeping each in PlayerPrefs and
 * reporting changes to a remote server. Awake loads the catalogue and the saved state, and sets
 * the static Instance that the server coroutines call back into. Coins are stored as a plain int.
 * Each pack list is stored as one string joined with "|", and every change rewrites the whole
 * string. Purchases update local state at once, while server replies can only raise the coin count
 * and reload the shop display.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Facebook.MiniJSON;

public class Inventory : MonoBehaviour {
	
	const string EmojiPacksPref = "EmojiPacks3";
	const string CoinsPref = "Coins";
	const string BackgroundPacksPref = "BackgroundPacks";
	const string PacksSeenPref = "PacksSeen";
	const string BackgroundsSeenPref = "BackgroundsSeen";
	
	const string ServerCoinURL = "http://f2p.dalrivel.com/3MinGames/2048ish/server/app/webroot/index.php/coins/adjust";

	const string ServerInventoryURL = "http://f2p.dalrivel.com/3MinGames/2048ish/server/app/webroot/index.php/inventory/addItems";

	/// <summary>
	/// Catalogue keyed by pack name; each entry is a flat string map holding "name", "cost",
	/// "sponsored" and, for sponsored packs, a call-to-action and store links.
	/// </summary>
	public Dictionary<string, Dictionary<string, string>> EmojiPackInfo; 
	private int coins;

	public int Coins {
		get {
			return coins;
		}
		// Every assignment also writes to PlayerPrefs, so the stored value always matches the
		// property.
		private set {
			coins = value;
			PlayerPrefs.SetInt (CoinsPref, coins);
		}

	}

	public static Inventory Instance;

	public List<string> EmojiPacks;
	public List<string> BackgroundPacks;
	public List<string> PacksSeen;
	public List<string> BackgroundsSeen;

	public class InventoryObject {
		public string name;
		public string type;

		public InventoryObject(string name, string type){
			this.name = name;
			this.type = type;
		}
	}

	/// <summary>
	/// Posts a coin change as form fields and does nothing when no user is logged in. The reply's
	/// "newAmount" goes through ServerUpdateCoins, so a lower server total never reduces the local
	/// count. A reply without that key throws here.
	/// </summary>
	IEnumerator UpdateServer(int amount){
		if(!FacebookManager.Instance.isLoggedIn){
			yield break;
		}
		string fbid = FacebookManager.Instance.FBUserID;

		WWWForm form = new WWWForm();
		form.AddField("id",fbid);
		form.AddField("amount",amount);

		WWW w = new WWW(ServerCoinURL, form);
		
		yield return w;
		if (!string.IsNullOrEmpty(w.error)) {
			print( "Inventory:: "+w.error);
		} else {
			print("Inventory:: registered id");
			string jsonData = w.text;
			Dictionary<string, object> dict = Json.Deserialize(jsonData) as Dictionary<string, object>;
			int coins = Convert.ToInt32(dict["newAmount"]);
			
			Instance.ServerUpdateCoins(coins);
			
			
		}	
	}
	/// <summary>
	/// Sends a one-item JSON body shaped like {"items":[{"name":pack,"type":type}],"id":userId}.
	/// The reply is handled the same way as in the coin overload.
	/// </summary>
	IEnumerator UpdateServer(string type,string item){
		if(!FacebookManager.Instance.isLoggedIn){
			yield break;
		}

		List<Dictionary<string,string>> totalArr = new List<Dictionary<string, string>>();
		Dictionary<string,string> itemObject = new Dictionary<string, string>();
		itemObject.Add("name",item);
		itemObject.Add("type",type);
		totalArr.Add(itemObject);
		Dictionary<string,object> request = new Dictionary<string, object>();
		request.Add("items",totalArr);
		request.Add("id",FacebookManager.Instance.FBUserID );
		
		string rq =  Json.Serialize(request);
		// ASCII encoding turns any non-ASCII character in a pack name or id into '?'.
		byte[] toBytes = System.Text.Encoding.ASCII.GetBytes(rq);
		
		Dictionary<string,string> headers = new Dictionary<string,string> ();
		headers.Add("Content-Type","application/json");
		
		WWW w = new WWW(ServerInventoryURL, toBytes, headers);
		yield return w;
		if (!string.IsNullOrEmpty(w.error)) {
			print( "Inventory:: "+w.error);
		} else {
			print("Inventory:: registered id");
			string jsonData = w.text;
			Dictionary<string, object> dict = Json.Deserialize(jsonData) as Dictionary<string, object>;
			int coins = Convert.ToInt32(dict["newAmount"]);
			Instance.ServerUpdateCoins(coins);
			
			
		}
	}

	void Awake() {

        // Set first, because the server coroutines reach the component through Instance.
        Instance = this;
		FetchPackData ();
		// On first launch the key is created with 0; the read that follows then returns 0 as well.
		if (!PlayerPrefs.HasKey (CoinsPref)) {
			PlayerPrefs.SetInt (CoinsPref, 0);
            Coins = 0;
		}
		Coins = PlayerPrefs.GetInt (CoinsPref);
		
		if(PlayerPrefs.HasKey(EmojiPacksPref)){
		

			string allpacks = PlayerPrefs.GetString(EmojiPacksPref);
			// Inverts the "|" join used by the Insert and Mark methods.
			string[] packs = allpacks.Split("|".ToCharArray());
			EmojiPacks = new List<string>(packs);
		} else {
			EmojiPacks = new List<string>();
		}
		if(PlayerPrefs.HasKey(BackgroundPacksPref)){
			
			
			string allpacks = PlayerPrefs.GetString(BackgroundPacksPref);
			string[] packs = allpacks.Split("|".ToCharArray());
			BackgroundPacks = new List<string>(packs);
		} else {
			BackgroundPacks = new List<string>();
		}
		if(PlayerPrefs.HasKey(PacksSeenPref)){
			
			
			string allpacks = PlayerPrefs.GetString(PacksSeenPref);
			string[] packs = allpacks.Split("|".ToCharArray());
			Debug.Log ("Packs seen: "+allpacks);
			PacksSeen = new List<string>(packs);
		} else {
			PacksSeen = new List<string>();
		}

		if(PlayerPrefs.HasKey(BackgroundsSeenPref)){
			
			
			string allpacks = PlayerPrefs.GetString(BackgroundsSeenPref);
			string[] packs = allpacks.Split("|".ToCharArray());
			Debug.Log ("BGs seen: "+allpacks);
			BackgroundsSeen = new List<string>(packs);
		} else {
			BackgroundsSeen = new List<string>();
		}
		
	}
	/// <summary>
	/// Starts the request before the local add. Example: local 50, AddCoins(20) gives 70 at once; a
	/// server reply of 65 leaves 70, while 90 raises it to 90.
	/// </summary>
	public void AddCoins(int amount){
		StartCoroutine (UpdateServer (amount));
		Coins += amount;
	}
	/// <summary>
	/// Coins only go up here. The shop is refreshed whether or not the value changed.
	/// </summary>
	public void ServerUpdateCoins(int amount){
		if (amount > Coins) {
			Coins = amount;
			
		}
		ShopManager.Instance.refreshCoins ();
        ShopManager.Instance.TriggerRollup();
	}


	/// <summary>
	/// Logs the purchase to analytics and to the server, then records it locally.
	/// ServerUpdateInventory uses InsertEmojiPack directly, so server-sourced packs are not
	/// reported again.
	/// </summary>
	public void AddEmojiPack(string pack){
		Fabric.Answers.Answers.LogPurchase (price: null, currency: null,
		                                    success: null, purchaseId: null,
		                                    itemType: "emojiPack", itemId: pack, customAttributes: null);
		StartCoroutine(UpdateServer("emoji",pack));
		InsertEmojiPack (pack);
	}

	
	public void InsertEmojiPack(string pack){
		// Duplicates are ignored with a case-sensitive match, which keeps the saved "|" string
		// free of repeated entries.
		if(EmojiPacks.Contains(pack)){
			return;
		}
		EmojiPacks.Add (pack);
		
		string allpacks = string.Join("|",EmojiPacks.ToArray());
		PlayerPrefs.SetString(EmojiPacksPref, allpacks);		
	}
	/// <summary>
	/// Matches without regard to case, so "cats" finds a stored "Cats".
	/// </summary>
	public bool HasEmojiPack(string pack){
		bool found = false;
		foreach (string p in EmojiPacks) {
			if(p.Equals(pack,StringComparison.OrdinalIgnoreCase)){
				found = true;
				break;
			}
		}
		return found;
	}

	public string GetActiveEmoji(){

		// Falls back to "default" when nothing has been chosen.
		return PlayerPrefs.GetString("activeEmoji", "default");
	}

	public void AddBackgroundPack(string pack){
		Fabric.Answers.Answers.LogPurchase (price: null, currency: null,
		                                    success: null, purchaseId: null,
		                                    itemType: "background", itemId: pack, customAttributes: null);
		StartCoroutine (UpdateServer("background",pack));
		InsertBackgroundPack (pack);
	}	
	/// <summary>
	/// Same duplicate rule and persistence as InsertEmojiPack, but stored under the background key.
	/// </summary>
	public void InsertBackgroundPack(string pack){
		if(BackgroundPacks.Contains(pack)){
			return;
		}
		BackgroundPacks.Add (pack);
		
		string allpacks = string.Join("|",BackgroundPacks.ToArray());
		PlayerPrefs.SetString(BackgroundPacksPref, allpacks);		
	}
	public bool HasBackgroundPack(string pack){
		bool found = false;
		foreach (string p in BackgroundPacks) {
			if(p.Equals(pack,StringComparison.OrdinalIgnoreCase)){
				found = true;
				break;
			}
		}
		return found;
	}

	public string GetActiveBackground(){
		
		return PlayerPrefs.GetString("activeBackground", "background");
	}

	public bool HasSeenPack(string pack){
		// "Default" always counts as seen. The one special display name is checked under its
		// catalogue key "blast".
		return (pack == "Default" || PacksSeen.Contains(pack == "Fairway Solitare" ? "blast" : pack));
	}

	public bool HasSeenBackground(string background){
		return (background == "Default" || BackgroundsSeen.Contains(background == "Fairway Solitare" ? "blast" : background));
	}

	/// <summary>
	/// Appends without checking for duplicates, then rewrites the whole saved string.
	/// </summary>
	public void MarkPackSeen(string pack){
		PacksSeen.Add (pack);
		string allpacks = string.Join("|",PacksSeen.ToArray());
		PlayerPrefs.SetString(PacksSeenPref, allpacks);		
	}

	public void MarkBackgroundSeen(string background){
		BackgroundsSeen.Add (background);
		string allpacks = string.Join("|",BackgroundsSeen.ToArray());
		PlayerPrefs.SetString(BackgroundsSeenPref, allpacks);		
	}

	/// <summary>
	/// Lists all owned packs as {"type","name"} maps, with backgrounds first and emoji packs after.
	/// </summary>
	public List<Dictionary<string,object>> createInventoryPayload(){
		List<Dictionary<string,object>> result =  new List<Dictionary<string, object>>();
		for (int i = 0; i < BackgroundPacks.Count; i++) {
			Dictionary<string,object> obj = new Dictionary<string, object>();
			obj.Add("type","background");
			obj.Add("name",BackgroundPacks[i]);
			result.Add(obj);
		}
		for (int i = 0; i < EmojiPacks.Count; i++) {
			Dictionary<string,object> obj = new Dictionary<string, object>();
			obj.Add("type","emoji");
			obj.Add("name",EmojiPacks[i]);
			result.Add(obj);
		}

		return result;
		
	}

	/// <summary>
	/// Rebuilds the catalogue from scratch each call. Dictionary.Add throws if any pack name
	/// appears twice.
	/// </summary>
	public void FetchPackData(){
		
		EmojiPackInfo = new Dictionary<string,Dictionary<string,string>>();
		string name = "Cascade";
		Dictionary<string,string> allInfo = new Dictionary<string, string> ();
		allInfo.Add ("name",name);
		allInfo.Add("cost","100");
		allInfo.Add ("customCTA", "Get Cascade now!");
		allInfo.Add ("sponsored", "true");
		allInfo.Add ("androidURL", "https://306707.measurementapi.com/serve?action=click&publisher_id=306707&site_id=120243&sub_campaign=EMOJI_MATCH");
		allInfo.Add ("iosURL", "https://306707.measurementapi.com/serve?action=click&publisher_id=306707&site_id=36336&sub_campaign=EMOJI_MATCH");
		EmojiPackInfo.Add (name,allInfo);

		//cost, urls,  and custom criteria are for sponsored items
		string blastName = "blast";
		Dictionary<string,string> blastInfo = new Dictionary<string, string> ();
		blastInfo.Add ("name",blastName);
		blastInfo.Add("cost","100");
		blastInfo.Add ("customCTA", "Get Fairway Solitaire now!");
		blastInfo.Add ("sponsored", "true"); 
		blastInfo.Add ("iosURL", "https://306707.measurementapi.com/serve?action=click&publisher_id=306707&site_id=60928&sub_campaign=EMOJI_MATCH");
		EmojiPackInfo.Add (blastName,blastInfo);
		
		// Built-in packs are never sponsored and carry no links.
		string[] allPacks = {"Default","Cats","Dogs","Fish","Aliens"};
		foreach(string pack in allPacks){
			Dictionary<string,string> localAllInfo = new Dictionary<string, string> ();
			localAllInfo.Add ("name",pack);
			localAllInfo.Add("cost","100");
			localAllInfo.Add ("sponsored", "false"); 
			EmojiPackInfo.Add (pack,localAllInfo);
			
		}
		
		
	}	
	
	/// <summary>
	/// Applies the same name-to-"blast" mapping as HasSeenPack. Unknown keys return false. Only the
	/// exact string "true" counts as sponsored, so "Cats" returns false.
	/// </summary>
	public bool isPromoItem(string key){
		
		
		if(key == "Fairway Solitare"){
			key = "blast";
		}
		if(!EmojiPackInfo.ContainsKey(key)){
			return false;
		}
		
		Dictionary<string,string> allInfo;
		EmojiPackInfo.TryGetValue(key, out allInfo);
		string isSponsored;
		allInfo.TryGetValue("sponsored",out isSponsored);
		return (isSponsored == "true");
		
	}
	
	
	/// <summary>
	/// Each element must be a string-keyed map with string "type" and "pack_name" values, otherwise
	/// the cast or lookup throws. The type is matched without regard to case, and types other than
	/// background or emoji are skipped. Packs are only inserted and persisted, never removed.
	/// </summary>
	public void ServerUpdateInventory(List<object> input){
		
		if(input.Count == 0){
			return;
		}
		foreach(object item in input){
			Dictionary<string,object> itemInfo = (Dictionary<string,object>) item;
			string type = (string) itemInfo["type"];
			string name = (string) itemInfo["pack_name"];
			if(type.Equals("background",StringComparison.OrdinalIgnoreCase)){
				InsertBackgroundPack(name);
			}
			if(type.Equals("emoji",StringComparison.OrdinalIgnoreCase)){
				InsertEmojiPack(name);
				
			}
			
		}
	}
	
}
