// Stand-in for the Unity engine's player loop: what Unity does between the scripts, driven by a
// host (the example, the tests). Lifecycle messages by reflection (Awake, OnEnable, OnDisable,
// Start, Update, OnDestroy), a frame loop with a fixed time step, coroutines, timed Destroy,
// Instantiate, the particle step, the layout pass and a text dump of what the screen shows.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.UI;

namespace UnityEngine
{
	public static class Engine
	{
		public const float FrameTime = 1f / 60f;
		public static bool Quit;
		internal static List<GameObject> roots = new List<GameObject> ();
		internal static List<Coroutine> coroutines = new List<Coroutine> ();
		internal static List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>> ();
		static List<Action> nextFrame = new List<Action> ();
		static bool loading;
		static Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo> ();

		/// <summary>The folder of PlayerPrefs.json and the device id: setting GAME_DATA_DIR.</summary>
		public static string DataFolder {
			get {
				return Environment.GetEnvironmentVariable ("GAME_DATA_DIR") ?? Path.Combine (Environment.GetFolderPath (Environment.SpecialFolder.LocalApplicationData), "puzzle-game");
			}
		}

		/// <summary>Empties the scene and every stand-in's state, as a new start of the program.</summary>
		public static void Reset ()
		{
			roots.Clear ();
			coroutines.Clear ();
			destroyQueue.Clear ();
			nextFrame.Clear ();
			Quit = false;
			Time.now = 0f;
			Time.timeScale = 1f;
			Input.Reset ();
			PlayerPrefs.Reset ();
			NotificationCenter.Reset ();
			lorvozaPurchaseAndroid.Reset ();
			Facebook.Unity.FB.Reset ();
		}

		/// <summary>Builds a scene: objects and fields first, then Awake and OnEnable, as a scene loads.</summary>
		public static void Load (Action build)
		{
			loading = true;
			build ();
			loading = false;
			foreach (GameObject root in roots.ToArray ())
				Refresh (root);
		}

		/// <summary>Takes a scene object out of the scene as a prefab, to be cloned by Instantiate.</summary>
		public static T Prefab<T> (T original) where T : Object
		{
			GameObject go = original as GameObject ?? ((Component)(object)original).gameObject;
			roots.Remove (go);
			return original;
		}

		/// <summary>Runs an action at the start of the next frame, as messages from the native side arrive.</summary>
		public static void NextFrame (Action action)
		{
			nextFrame.Add (action);
		}

		public static IEnumerable<GameObject> ActiveObjects ()
		{
			return roots.ToArray ().SelectMany (root => Walk (root, true));
		}

		internal static IEnumerable<GameObject> Walk (GameObject go, bool activeOnly)
		{
			if (activeOnly && !go.activeInHierarchy)
				yield break;
			yield return go;
			foreach (Transform child in go.transform.children.ToArray ())
				foreach (GameObject inner in Walk (child.gameObject, activeOnly))
					yield return inner;
		}

		static void Send (MonoBehaviour behaviour, string message)
		{
			Type type = behaviour.GetType ();
			string key = type.FullName + "." + message;
			MethodInfo method;
			if (!messages.TryGetValue (key, out method)) {
				for (; method == null && type != typeof(MonoBehaviour); type = type.BaseType)
					method = type.GetMethod (message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				messages [key] = method;
			}
			if (method != null)
				method.Invoke (behaviour, null);
		}

		/// <summary>Sends Awake, OnEnable and OnDisable to the scripts under go whose object turned active or not.</summary>
		internal static void Refresh (GameObject go)
		{
			if (loading)
				return;
			foreach (GameObject inner in Walk (go, false).ToArray ()) {
				foreach (MonoBehaviour behaviour in inner.components.OfType<MonoBehaviour> ().ToArray ()) {
					bool active = inner.activeInHierarchy;
					if (active && !behaviour.live) {
						if (!behaviour.awoken) {
							behaviour.awoken = true;
							Send (behaviour, "Awake");
						}
						if (inner.activeInHierarchy) {
							behaviour.live = true;
							Send (behaviour, "OnEnable");
						}
					} else if (!active && behaviour.live) {
						behaviour.live = false;
						Send (behaviour, "OnDisable");
						coroutines.RemoveAll (c => c.owner == behaviour);
					}
				}
			}
		}

		internal static Object Instantiate (Object original, Vector3 position)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<object, object> map = new Dictionary<object, object> ();
			GameObject clone = CloneTree (source, map);
			foreach (KeyValuePair<object, object> pair in map)
				if (pair.Key is Component)
					CopyFields (pair.Key, pair.Value, map);
			clone.name = source.name + "(Clone)";
			roots.Add (clone);
			clone.transform.position = position;
			Refresh (clone);
			return (Object)map [original];
		}

		static GameObject CloneTree (GameObject source, Dictionary<object, object> map)
		{
			GameObject clone = new GameObject (source.name);
			roots.Remove (clone);
			clone.active = source.active;
			clone.tag = source.tag;
			map [source] = clone;
			map [source.transform] = clone.transform;
			foreach (Component component in source.components.Skip (1))
				map [component] = clone.Attach ((Component)Activator.CreateInstance (component.GetType ()));
			foreach (Transform child in source.transform.children) {
				Transform inner = CloneTree (child.gameObject, map).transform;
				inner.parentTransform = clone.transform;
				clone.transform.children.Add (inner);
			}
			return clone;
		}

		static void CopyFields (object source, object target, Dictionary<object, object> map)
		{
			for (Type type = source.GetType (); type != typeof(Object); type = type.BaseType) {
				foreach (FieldInfo field in type.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if ((field.Attributes & FieldAttributes.NotSerialized) != 0)
						continue;
					object value = field.GetValue (source);
					object mapped;
					if (value is UnityEngine.Events.UnityEventBase)
						value = Activator.CreateInstance (value.GetType ());
					else if (value != null && map.TryGetValue (value, out mapped))
						value = mapped;
					field.SetValue (target, value);
				}
			}
		}

		/// <summary>One frame: input, native messages, Start and Update, coroutines, particles, layout, Destroy.</summary>
		public static void Frame ()
		{
			Time.now += Time.deltaTime;
			Input.NextFrame ();
			Action[] messagesNow = nextFrame.ToArray ();
			nextFrame.Clear ();
			foreach (Action message in messagesNow)
				message ();
			MonoBehaviour[] live = ActiveObjects ().SelectMany (go => go.components.OfType<MonoBehaviour> ()).ToArray ();
			foreach (MonoBehaviour behaviour in live) {
				if (!behaviour.started && behaviour.live) {
					behaviour.started = true;
					Send (behaviour, "Start");
				}
			}
			foreach (MonoBehaviour behaviour in live)
				if (behaviour.live)
					Send (behaviour, "Update");
			foreach (Coroutine coroutine in coroutines.ToArray ()) {
				if (coroutines.Contains (coroutine) && coroutine.Ready () && !coroutine.Step ())
					coroutines.Remove (coroutine);
			}
			foreach (GameObject go in ActiveObjects ()) {
				foreach (ParticleSystem particles in go.components.OfType<ParticleSystem> ())
					particles.Simulate (Time.deltaTime);
				foreach (LayoutGroup layout in go.components.OfType<LayoutGroup> ())
					layout.CalculateLayoutInputHorizontal ();
			}
			foreach (KeyValuePair<Object, float> due in destroyQueue.Where (d => d.Value <= Time.time).ToArray ()) {
				destroyQueue.Remove (due);
				DestroyNow (due.Key);
			}
		}

		static void DestroyNow (Object obj)
		{
			GameObject go = obj as GameObject;
			if (go == null) {
				((Component)obj).gameObject.components.Remove ((Component)obj);
				return;
			}
			go.SetActive (false);
			foreach (GameObject inner in Walk (go, false).ToArray ())
				foreach (MonoBehaviour behaviour in inner.components.OfType<MonoBehaviour> ())
					Send (behaviour, "OnDestroy");
			if (go.transform.parent != null)
				go.transform.parent.children.Remove (go.transform);
			roots.Remove (go);
		}

		/// <summary>Runs frames for the given seconds of game time, or until the application quits.</summary>
		public static void Run (float seconds)
		{
			for (float t = 0f; t < seconds && !Quit; t += FrameTime)
				Frame ();
		}

		/// <summary>
		/// What the screen shows: each active object with a Text's text or an Image's or
		/// SpriteRenderer's sprite, in hierarchy order, as "path: text [sprite]".
		/// </summary>
		public static string Dump ()
		{
			List<string> lines = new List<string> ();
			foreach (GameObject root in roots.ToArray ())
				DumpTree (root, string.Empty, lines);
			return string.Join ("\n", lines);
		}

		static void DumpTree (GameObject go, string path, List<string> lines)
		{
			if (!go.activeInHierarchy)
				return;
			path = path + go.name;
			Text text = go.GetComponent<Text> ();
			Image image = go.GetComponent<Image> ();
			SpriteRenderer renderer = go.GetComponent<SpriteRenderer> ();
			Sprite sprite = image != null && image.sprite != null ? image.sprite : renderer != null ? renderer.sprite : null;
			string shown = (text != null && !string.IsNullOrEmpty (text.text) ? ": " + text.text : string.Empty) + (sprite != null ? " [" + sprite.name + "]" : string.Empty);
			if (shown.Length > 0)
				lines.Add (path + shown);
			foreach (Transform child in go.transform.children.ToArray ())
				DumpTree (child.gameObject, path + "/", lines);
		}
	}
}
