// Stand-in for the Facebook SDK (Facebook.Unity, a sign-in service) and its Facebook.MiniJSON.
// Sign-in: the user whose id the setting FB_USER_ID gives is signed in when a login is asked for;
// without it the login is cancelled. JSON hands on to System.Text.Json: objects as
// Dictionary<string, object>, arrays as List<object>, whole numbers as long.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate ();

	public delegate void HideUnityDelegate (bool isUnityShown);

	public delegate void FacebookDelegate<T> (T result) where T : IResult;

	public interface IResult
	{
		string Error { get; }
	}

	public interface ILoginResult : IResult
	{
	}

	class LoginResult : ILoginResult
	{
		public string Error { get; set; }
	}

	public class AccessToken
	{
		public static AccessToken CurrentAccessToken;
		public string UserId;
		public IEnumerable<string> Permissions;
	}

	public static class FB
	{
		public static bool IsLoggedIn {
			get { return AccessToken.CurrentAccessToken != null; }
		}

		internal static void Reset ()
		{
			AccessToken.CurrentAccessToken = null;
		}

		public static void Init (InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
		{
			onInitComplete ();
		}

		public static void ActivateApp ()
		{
			Debug.Log ("FB.ActivateApp");
		}

		public static void LogInWithReadPermissions (IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			string userId = Environment.GetEnvironmentVariable ("FB_USER_ID");
			if (string.IsNullOrEmpty (userId)) {
				callback (new LoginResult { Error = "Login cancelled" });
				return;
			}
			AccessToken.CurrentAccessToken = new AccessToken { UserId = userId, Permissions = permissions.ToList () };
			callback (new LoginResult ());
		}
	}
}

namespace Facebook.MiniJSON
{
	public static class Json
	{
		public static string Serialize (object obj)
		{
			return JsonSerializer.Serialize (obj);
		}

		public static object Deserialize (string json)
		{
			return Convert (JsonDocument.Parse (json).RootElement);
		}

		static object Convert (JsonElement element)
		{
			switch (element.ValueKind) {
			case JsonValueKind.Object:
				return element.EnumerateObject ().ToDictionary (p => p.Name, p => Convert (p.Value));
			case JsonValueKind.Array:
				return element.EnumerateArray ().Select (Convert).ToList ();
			case JsonValueKind.String:
				return element.GetString ();
			case JsonValueKind.Number:
				long whole;
				return element.TryGetInt64 (out whole) ? whole : (object)element.GetDouble ();
			case JsonValueKind.True:
				return true;
			case JsonValueKind.False:
				return false;
			default:
				return null;
			}
		}
	}
}
