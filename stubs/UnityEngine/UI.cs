// Stand-in for the Unity engine's UI, events and event system, not the engine: the components keep their values;
// nothing is drawn.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
	public class Canvas : Behaviour { }

	public class RectOffset
	{
		public int left, right, top, bottom;
		public RectOffset() { }
		public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		readonly List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) => listeners.Add(call);
		public void RemoveAllListeners() => listeners.Clear();
		public void Invoke() { foreach (UnityAction a in listeners.ToArray()) a(); }
	}
}

namespace UnityEngine.UI
{
	public class Graphic : Behaviour { public Color color = Color.white; }
	public class Text : Graphic { public string text = ""; }
	public class Image : Graphic { public Sprite sprite; }

	public class Selectable : Behaviour { public bool interactable = true; }
	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	/// <summary>The value is clamped to minValue..maxValue.</summary>
	public class Slider : Selectable
	{
		float min, max = 1, current;
		public float minValue { get => min; set { min = value; this.value = current; } }
		public float maxValue { get => max; set { max = value; this.value = current; } }
		public float value { get => current; set => current = Mathf.Clamp(value, min, max); }
	}

	public class ScrollRect : Behaviour { }
	public abstract class HorizontalOrVerticalLayoutGroup : Behaviour { public RectOffset padding = new RectOffset(); }
	public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
	public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

	public class CanvasScaler : Behaviour
	{
		public Vector2 referenceResolution = new Vector2(800, 600);
		public float matchWidthOrHeight;
	}
}

namespace UnityEngine.EventSystems
{
	public class EventSystem : Behaviour
	{
		/// <summary>True in a frame whose tap or click landed on the UI.</summary>
		internal static bool pointerOverUI;
		public static EventSystem current { get; set; }
		void OnEnable() { if (!current) current = this; }
		public bool IsPointerOverGameObject() => pointerOverUI;
		public bool IsPointerOverGameObject(int pointerId) => pointerOverUI;
	}

	public class StandaloneInputModule : Behaviour { }
}

namespace UnityEngine.SceneManagement
{
	/// <summary>Named in a using line only; the stand-in has a single scene.</summary>
	public static class SceneManager { }
}
