// Stand-in for Unity's UI and event libraries (UnityEngine.UI, UnityEngine.Events): the components
// and members that the game's scripts and the scene use. A button is pressed by its host calling
// onClick.Invoke; nothing is drawn.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
	public delegate void UnityAction ();

	public delegate void UnityAction<T0> (T0 arg0);

	public abstract class UnityEventBase
	{
	}

	public class UnityEvent : UnityEventBase
	{
		List<UnityAction> listeners = new List<UnityAction> ();

		public void AddListener (UnityAction call)
		{
			listeners.Add (call);
		}

		public void RemoveAllListeners ()
		{
			listeners.Clear ();
		}

		public void Invoke ()
		{
			foreach (UnityAction call in listeners.ToArray ())
				call ();
		}
	}

	public class UnityEvent<T0> : UnityEventBase
	{
		List<UnityAction<T0>> listeners = new List<UnityAction<T0>> ();

		public void AddListener (UnityAction<T0> call)
		{
			listeners.Add (call);
		}

		public void Invoke (T0 arg0)
		{
			foreach (UnityAction<T0> call in listeners.ToArray ())
				call (arg0);
		}
	}
}

namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color = new Color (1f, 1f, 1f, 1f);
	}

	public class Text : Graphic
	{
		public string text = string.Empty;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public class Button : Behaviour
	{
		public UnityEvent onClick = new UnityEvent ();
	}

	public class Toggle : Behaviour
	{
		bool on = true;
		public UnityEvent<bool> onValueChanged = new UnityEvent<bool> ();

		public bool isOn {
			get { return on; }
			set {
				if (on == value)
					return;
				on = value;
				onValueChanged.Invoke (value);
			}
		}
	}

	public class RectOffset
	{
		public int left, right, top, bottom;
	}

	public abstract class LayoutGroup : MonoBehaviour
	{
		public RectOffset padding = new RectOffset ();

		public RectTransform rectTransform {
			get { return (RectTransform)transform; }
		}

		/// <summary>
		/// Empty in this stub, whereas Unity's LayoutGroup collects its child RectTransforms in
		/// this call before computing sizes.
		/// </summary>
		public virtual void CalculateLayoutInputHorizontal ()
		{
		}
	}

	public class GridLayoutGroup : LayoutGroup
	{
		public Vector2 cellSize = new Vector2 (100f, 100f);
		public Vector2 spacing;
	}
}
