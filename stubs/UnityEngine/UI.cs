// Stand-in for the game engine's UI module, its events and pointer handlers: widgets that hold
// what they show (texts, images, toggles, sliders) and buttons whose listeners run when the host
// presses them. Nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public abstract class UnityEventBase
	{
		internal abstract UnityEventBase Copy();
	}

	public class UnityEvent : UnityEventBase
	{
		List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) { listeners.Add(call); }
		public void RemoveAllListeners() { listeners.Clear(); }
		public void Invoke() { foreach (UnityAction a in new List<UnityAction>(listeners)) a(); }
		internal override UnityEventBase Copy()
		{
			UnityEvent e = (UnityEvent)MemberwiseClone();
			e.listeners = new List<UnityAction>(listeners);
			return e;
		}
	}
}

namespace UnityEngine.EventSystems
{
	public class PointerEventData { }
	public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
}

namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color = Color.white;
	}

	public class Text : Graphic
	{
		public string text = string.Empty;
		public int fontSize = 14;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
		public float fillAmount = 1f;
	}

	public class Selectable : Behaviour
	{
		/// <summary>
		/// The setter drops its value, whereas in Unity it sets the target graphic.
		/// </summary>
		public Image image { get { return GetComponent<Image>(); } set { } }
		public void Select() { }
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : Events.UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public class InputField : Selectable
	{
		public string text = string.Empty;
	}

	public class Toggle : Selectable
	{
		/// <summary>
		/// Setting isOn fires nothing here, whereas in Unity a change fires onValueChanged with the
		/// new value.
		/// </summary>
		public bool isOn;
		public Events.UnityEvent onValueChanged = new Events.UnityEvent();
	}

	public class Slider : Selectable
	{
		/// <summary>
		/// The value is not clamped to a range, and setting it fires no event, unlike Unity's
		/// Slider.
		/// </summary>
		public float value;
	}

	public class ScrollRect : Behaviour
	{
		public Vector2 velocity;
		public RectTransform content;
	}

	public class Canvas : Behaviour
	{
		public static void ForceUpdateCanvases() { }
	}
}

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public System.Action<ShowResult> resultCallback { get; set; }
	}

	/// <summary>Stand-in for the ad service: an ad is always ready and every ad is watched to the end.</summary>
	public static class Advertisement
	{
		public static bool IsReady() { return true; }
		public static bool IsReady(string placementId) { return true; }
		public static void Show() { Show(null, null); }
		public static void Show(string placementId) { Show(placementId, null); }
		public static void Show(string placementId, ShowOptions options)
		{
			Engine.Out.WriteLine("[ad] " + (placementId ?? "video") + " shown");
			if (options != null && options.resultCallback != null) options.resultCallback(ShowResult.Finished);
		}
	}
}
