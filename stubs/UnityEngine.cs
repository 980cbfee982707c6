// Stand-in for the Unity engine (UnityEngine): only the types and members that the game's scripts
// call, and the engine's part that they rely on (lifecycle, frame loop, coroutines, Instantiate and
// Destroy, input, PlayerPrefs, Resources, particles, layout pass). Nothing is drawn: the host reads
// a screen dump instead.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] string objectName;

		public virtual string name {
			get { return objectName; }
			set { objectName = value; }
		}

		public static void Destroy (Object obj, float t = 0f)
		{
			Engine.destroyQueue.Add (new KeyValuePair<Object, float> (obj, Time.time + t));
		}

		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation)
		{
			// The rotation is ignored here; Unity sets the copy's rotation from it.
			return Engine.Instantiate (original, position);
		}

		public static T FindObjectOfType<T> () where T : Object
		{
			foreach (GameObject go in Engine.ActiveObjects ()) {
				T found = go.GetComponent<T> ();
				if (found != null)
					return found;
			}
			return null;
		}
	}

	public sealed class GameObject : Object
	{
		[NonSerialized] internal List<Component> components = new List<Component> ();
		[NonSerialized] internal bool active = true;
		public string tag = "Untagged";

		public GameObject (string name)
		{
			this.name = name;
			// A new object gets a RectTransform first here, whereas Unity's new GameObject gets a
			// plain Transform.
			Attach (new RectTransform ());
			Engine.roots.Add (this);
		}

		public Transform transform {
			get { return (Transform)components [0]; }
		}

		public GameObject gameObject {
			get { return this; }
		}

		public bool activeSelf {
			get { return active; }
		}

		public bool activeInHierarchy {
			get { return active && (transform.parent == null ? Engine.roots.Contains (this) : transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive (bool value)
		{
			if (active == value)
				return;
			active = value;
			Engine.Refresh (this);
		}

		internal Component Attach (Component component)
		{
			component.owner = this;
			components.Add (component);
			return component;
		}

		public T AddComponent<T> () where T : Component, new()
		{
			T component = (T)Attach (new T ());
			Engine.Refresh (this);
			return component;
		}

		public T GetComponent<T> ()
		{
			return components.OfType<T> ().FirstOrDefault ();
		}

		public T[] GetComponentsInChildren<T> (bool includeInactive = false)
		{
			return Engine.Walk (this, !includeInactive).SelectMany (go => go.components.OfType<T> ()).ToArray ();
		}

		public static GameObject[] FindGameObjectsWithTag (string tag)
		{
			return Engine.ActiveObjects ().Where (go => go.tag == tag).ToArray ();
		}
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject owner;

		public GameObject gameObject {
			get { return owner; }
		}

		public Transform transform {
			get { return owner.transform; }
		}

		public override string name {
			get { return owner.name; }
			set { owner.name = value; }
		}

		public T GetComponent<T> ()
		{
			return owner.GetComponent<T> ();
		}

		public T[] GetComponentsInChildren<T> (bool includeInactive = false)
		{
			return owner.GetComponentsInChildren<T> (includeInactive);
		}
	}

	public class Behaviour : Component
	{
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken, started, live;

		public Coroutine StartCoroutine (IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy) {
				Debug.LogError ("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine coroutine = new Coroutine { routine = routine, owner = this };
			if (coroutine.Step ())
				Engine.coroutines.Add (coroutine);
			return coroutine;
		}

		public static void print (object message)
		{
			Debug.Log (message);
		}
	}

	public sealed class Coroutine
	{
		internal IEnumerator routine;
		internal MonoBehaviour owner;
		internal float resumeAt;

		internal bool Step ()
		{
			if (!routine.MoveNext ())
				return false;
			WaitForSeconds wait = routine.Current as WaitForSeconds;
			// A yielded Coroutine sets no wait here, whereas Unity resumes the caller only once
			// that coroutine ends.
			resumeAt = wait == null ? 0f : Time.time + wait.seconds;
			return true;
		}

		internal bool Ready ()
		{
			WWW www = routine.Current as WWW;
			return Time.time >= resumeAt && (www == null || www.isDone);
		}
	}

	public class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds (float seconds)
		{
			this.seconds = seconds;
		}
	}

	public class Transform : Component, IEnumerable
	{
		[NonSerialized] internal Transform parentTransform;
		[NonSerialized] internal List<Transform> children = new List<Transform> ();
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;

		public Transform parent {
			get { return parentTransform; }
		}

		public Vector3 position {
			// World position here is only the sum of the parents' local positions; Unity also
			// applies each parent's rotation and scale.
			get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
		}

		public int childCount {
			get { return children.Count; }
		}

		public Transform GetChild (int index)
		{
			return children [index];
		}

		public void SetParent (Transform newParent, bool worldPositionStays = true)
		{
			Vector3 world = position;
			if (parentTransform != null)
				parentTransform.children.Remove (this);
			else
				Engine.roots.Remove (gameObject);
			parentTransform = newParent;
			if (newParent != null)
				newParent.children.Add (this);
			else
				Engine.roots.Add (gameObject);
			if (worldPositionStays)
				position = world;
			Engine.Refresh (gameObject);
		}

		public Transform Find (string childName)
		{
			// Only a direct child with the whole name is found, while Unity's Find also follows a
			// path such as a/b.
			return children.FirstOrDefault (child => child.name == childName);
		}

		public Transform FindChild (string childName)
		{
			return Find (childName);
		}

		public IEnumerator GetEnumerator ()
		{
			return children.ToArray ().GetEnumerator ();
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta;

		public Rect rect {
			// Always at (0, 0) with sizeDelta as its size here; Unity derives the rect from
			// anchors, pivot and the parent's size.
			get { return new Rect (0, 0, sizeDelta.x, sizeDelta.y); }
		}
	}

	public class Camera : Behaviour
	{
		public static Camera main {
			get { return Object.FindObjectOfType<Camera> (); }
		}

		public Vector3 ScreenToWorldPoint (Vector3 position)
		{
			// Returns its input unchanged here, unlike Unity, which maps screen to world through
			// the camera's projection.
			return position;
		}
	}

	public class Sprite : Object
	{
	}

	public class SpriteRenderer : Component
	{
		public Sprite sprite;
	}

	public class Animator : Behaviour
	{
		public string state = string.Empty;

		public void Play (string stateName)
		{
			state = stateName;
		}

		public void CrossFade (string stateName, float transitionDuration)
		{
			// transitionDuration is ignored, so the state changes at once, where Unity blends over
			// that duration.
			state = stateName;
		}
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public bool mute;

		public static void PlayClipAtPoint (AudioClip clip, Vector3 position)
		{
			// Only logs, where Unity plays the clip; the tests read this line to tell whether a
			// sound played.
			Debug.Log ("AudioSource.PlayClipAtPoint: " + (clip == null ? "(no clip)" : clip.name) + " at " + position);
		}
	}

	public class ParticleSystem : Component
	{
		public struct Particle
		{
			public Vector3 position;
			public Vector3 velocity;
			public float lifetime;
		}

		public int emitCount = 10;
		public float startLifetime = 2f;
		[NonSerialized] internal List<Particle> particles = new List<Particle> ();

		public int particleCount {
			get { return particles.Count; }
		}

		public void Play ()
		{
			// Emits emitCount particles at once with zero velocity, while Unity emits over time by
			// its emission settings.
			for (int i = 0; i < emitCount; i++)
				particles.Add (new Particle { position = transform.position, lifetime = startLifetime });
		}

		public int GetParticles (Particle[] buffer)
		{
			int count = Math.Min (buffer.Length, particles.Count);
			particles.CopyTo (0, buffer, 0, count);
			return count;
		}

		public void SetParticles (Particle[] buffer, int size)
		{
			particles = buffer.Take (size).ToList ();
		}

		internal void Simulate (float deltaTime)
		{
			for (int i = 0; i < particles.Count; i++) {
				Particle p = particles [i];
				p.position = p.position + p.velocity * deltaTime;
				p.lifetime -= deltaTime;
				particles [i] = p;
			}
			particles.RemoveAll (p => p.lifetime <= 0f);
		}
	}

	public static class Time
	{
		public static float timeScale = 1f;
		internal static float now;

		public static float deltaTime {
			get { return Engine.FrameTime * timeScale; }
		}

		public static float time {
			get { return now; }
		}
	}

	public enum KeyCode { Escape, LeftArrow, RightArrow, UpArrow, DownArrow }

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public Vector2 deltaPosition;
		public TouchPhase phase;
	}

	public static class Input
	{
		static HashSet<KeyCode> down = new HashSet<KeyCode> (), up = new HashSet<KeyCode> (), pressed = new HashSet<KeyCode> ();
		static Touch[] touches = new Touch[0];
		static Queue<Touch[]> comingTouches = new Queue<Touch[]> ();
		public static Vector3 mousePosition;

		public static int touchCount {
			get { return touches.Length; }
		}

		public static Touch GetTouch (int index)
		{
			return touches [index];
		}

		public static bool GetKeyDown (KeyCode key)
		{
			return down.Contains (key);
		}

		public static bool GetKeyUp (KeyCode key)
		{
			return up.Contains (key);
		}

		/// <summary>Host: the key goes down in the next frame and up in the one after.</summary>
		public static void PressKey (KeyCode key)
		{
			pressed.Add (key);
		}

		/// <summary>Host: one finger touches down at from, moves to to, and lifts, a frame each.</summary>
		public static void Swipe (Vector2 from, Vector2 to)
		{
			comingTouches.Enqueue (new [] { new Touch { position = from, phase = TouchPhase.Began } });
			comingTouches.Enqueue (new [] { new Touch { position = to, deltaPosition = to - from, phase = TouchPhase.Moved } });
			comingTouches.Enqueue (new [] { new Touch { position = to, phase = TouchPhase.Ended } });
		}

		internal static void NextFrame ()
		{
			up = down;
			down = pressed;
			pressed = new HashSet<KeyCode> ();
			touches = comingTouches.Count > 0 ? comingTouches.Dequeue () : new Touch[0];
		}

		internal static void Reset ()
		{
			down.Clear ();
			up.Clear ();
			pressed.Clear ();
			comingTouches.Clear ();
			touches = new Touch[0];
		}
	}

	/// <summary>
	/// Kept in PlayerPrefs.json in the data folder (setting GAME_DATA_DIR): a JSON object whose
	/// numbers are ints and whose strings are strings.
	/// </summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> prefs;

		static string FilePath {
			get { return Path.Combine (Engine.DataFolder, "PlayerPrefs.json"); }
		}

		static Dictionary<string, object> Prefs {
			get {
				if (prefs == null) {
					prefs = new Dictionary<string, object> ();
					if (File.Exists (FilePath)) {
						foreach (JsonProperty p in JsonDocument.Parse (File.ReadAllText (FilePath)).RootElement.EnumerateObject ())
							prefs [p.Name] = p.Value.ValueKind == JsonValueKind.Number ? p.Value.GetInt32 () : (object)p.Value.GetString ();
					}
				}
				return prefs;
			}
		}

		internal static void Reset ()
		{
			prefs = null;
		}

		public static bool HasKey (string key)
		{
			return Prefs.ContainsKey (key);
		}

		public static int GetInt (string key, int defaultValue = 0)
		{
			object value;
			return Prefs.TryGetValue (key, out value) && value is int ? (int)value : defaultValue;
		}

		public static string GetString (string key, string defaultValue = "")
		{
			object value;
			return Prefs.TryGetValue (key, out value) && value is string ? (string)value : defaultValue;
		}

		public static void SetInt (string key, int value)
		{
			Set (key, value);
		}

		public static void SetString (string key, string value)
		{
			Set (key, value);
		}

		static void Set (string key, object value)
		{
			Prefs [key] = value;
			Directory.CreateDirectory (Engine.DataFolder);
			// Every set writes the whole file at once, whereas Unity keeps changes in memory until
			// PlayerPrefs.Save or quit.
			File.WriteAllText (FilePath, JsonSerializer.Serialize (Prefs));
		}
	}

	public static class Debug
	{
		public static void Log (object message)
		{
			Console.Error.WriteLine (message);
		}

		public static void LogError (object message)
		{
			Console.Error.WriteLine ("Error: " + message);
		}
	}

	public static class Application
	{
		public static void Quit ()
		{
			Engine.Quit = true;
		}

		public static void OpenURL (string url)
		{
			Debug.Log ("Application.OpenURL: " + url);
		}
	}

	/// <summary>Sprites are the files under the Resources folder beside the program, any extension.</summary>
	public static class Resources
	{
		public static T Load<T> (string path) where T : Object
		{
			string folder = Path.Combine (AppContext.BaseDirectory, "Resources");
			// Any type but Sprite gives null here, though Unity loads any asset type.
			if (typeof(T) != typeof(Sprite) || !Directory.Exists (folder))
				return null;
			string file = Directory.EnumerateFiles (folder, "*", SearchOption.AllDirectories)
				.Select (f => Path.ChangeExtension (Path.GetRelativePath (folder, f), null))
				.FirstOrDefault (f => string.Equals (f, path, StringComparison.OrdinalIgnoreCase));
			return file == null ? null : new Sprite { name = file } as T;
		}
	}

	public static class Random
	{
		internal static System.Random generator = new System.Random ();

		public static int Range (int min, int max)
		{
			return generator.Next (min, max);
		}

		public static float value {
			get { return (float)generator.NextDouble (); }
		}
	}

	public static class Mathf
	{
		public const float PI = (float)Math.PI;

		public static float Atan2 (float y, float x)
		{
			return (float)Math.Atan2 (y, x);
		}

		public static int CeilToInt (float f)
		{
			return (int)Math.Ceiling (f);
		}

		public static int Abs (int value)
		{
			return Math.Abs (value);
		}
	}

	[AttributeUsage (AttributeTargets.Field)]
	public class SerializeField : Attribute
	{
	}

	public class AddComponentMenu : Attribute
	{
		public AddComponentMenu (string menuName, int order)
		{
		}
	}

	public class ExecuteInEditMode : Attribute
	{
	}
}
