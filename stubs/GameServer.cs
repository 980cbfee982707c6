// Stand-in for the game's server, in process with no network: Unity's WWW and WWWForm hand it the
// requests for facebook/registerLogin, coins/adjust and inventory/addItems, whatever the host in
// the address. It keeps coins and items per player id, in memory, and answers in the JSON the
// game reads. Any other address answers an error.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Facebook.MiniJSON;

public class GameServer
{
	public class Player
	{
		public long coins;
		public List<KeyValuePair<string, string>> items = new List<KeyValuePair<string, string>> ();
	}

	public static Dictionary<string, Player> Players = new Dictionary<string, Player> ();

	static Player Find (object id)
	{
		string key = Convert.ToString (id);
		if (!Players.ContainsKey (key))
			Players [key] = new Player ();
		return Players [key];
	}

	static void AddItems (Player player, object items, string nameKey)
	{
		foreach (Dictionary<string, object> item in ((List<object>)items).Cast<Dictionary<string, object>> ()) {
			KeyValuePair<string, string> entry = new KeyValuePair<string, string> ((string)item ["type"], (string)item [nameKey]);
			if (!player.items.Contains (entry))
				player.items.Add (entry);
		}
	}

	/// <summary>Answers one request: (text, error), error null on success.</summary>
	public static KeyValuePair<string, string> Handle (string url, Dictionary<string, string> form, byte[] body)
	{
		Dictionary<string, object> request = body == null ? null : Json.Deserialize (Encoding.ASCII.GetString (body)) as Dictionary<string, object>;
		Player player;
		if (url.EndsWith ("/facebook/registerLogin") && request != null) {
			player = Find (request ["id"]);
			player.coins += Convert.ToInt64 (request ["coins"]);
			AddItems (player, request ["inventory"], "name");
			List<object> items = player.items.Select (i => (object)new Dictionary<string, object> { { "type", i.Key }, { "pack_name", i.Value } }).ToList ();
			return Answer (new Dictionary<string, object> { { "coins", player.coins }, { "items", items } });
		}
		if (url.EndsWith ("/coins/adjust") && form != null) {
			player = Find (form ["id"]);
			player.coins = Math.Max (0, player.coins + long.Parse (form ["amount"]));
			return Answer (new Dictionary<string, object> { { "newAmount", player.coins } });
		}
		if (url.EndsWith ("/inventory/addItems") && request != null) {
			player = Find (request ["id"]);
			AddItems (player, request ["items"], "name");
			return Answer (new Dictionary<string, object> { { "newAmount", player.coins } });
		}
		return new KeyValuePair<string, string> (string.Empty, "404 Not Found");
	}

	static KeyValuePair<string, string> Answer (Dictionary<string, object> answer)
	{
		string text = Json.Serialize (answer);
		UnityEngine.Debug.Log ("GameServer answers: " + text);
		return new KeyValuePair<string, string> (text, null);
	}
}

namespace UnityEngine
{
	public class WWWForm
	{
		internal Dictionary<string, string> fields = new Dictionary<string, string> ();

		public void AddField (string fieldName, string value)
		{
			fields [fieldName] = value;
		}

		public void AddField (string fieldName, int i)
		{
			fields [fieldName] = i.ToString ();
		}
	}

	public class WWW
	{
		/// <summary>
		/// Unity's WWW loads in the background and sets isDone only when the answer arrives; here
		/// the constructor asks GameServer.Handle at once, so isDone is always true and text or
		/// error is already set.
		/// </summary>
		public readonly bool isDone = true;
		public readonly string text;
		public readonly string error;

		public WWW (string url, WWWForm form)
		{
			KeyValuePair<string, string> answer = GameServer.Handle (url, form.fields, null);
			text = answer.Key;
			error = answer.Value;
		}

		/// <summary>
		/// The headers are ignored here, while Unity sends them with the POST.
		/// </summary>
		public WWW (string url, byte[] postData, Dictionary<string, string> headers)
		{
			KeyValuePair<string, string> answer = GameServer.Handle (url, null, postData);
			text = answer.Key;
			error = answer.Value;
		}
	}
}
