// Stand-in for the engine's UI (Text, Button, Image, Canvas) and its events: our own code,
// written from the game's callers. Nothing is drawn; the host prints the texts.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		readonly List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) { listeners.Add(call); }
		public void Invoke() { foreach (UnityAction a in listeners.ToArray()) a(); }
		// A copied event calls the copies of the objects its listeners belonged to.
		internal UnityEvent Retarget(Func<object, object> map)
		{
			UnityEvent e = (UnityEvent)Activator.CreateInstance(GetType());
			foreach (UnityAction a in listeners)
				e.listeners.Add(a.Target == null ? a : (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), map(a.Target), a.Method));
			return e;
		}
	}
}

namespace UnityEngine
{
	public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

	public class Canvas : Behaviour
	{
		public Camera worldCamera;
		public RenderMode renderMode;
	}
}

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
		public RectTransform rectTransform { get { gameObject.UseRectTransform(); return (RectTransform)transform; } }
	}

	public class Text : Graphic
	{
		public string text = "";
		public int fontSize = 14;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public class Button : MonoBehaviour
	{
		public class ButtonClickedEvent : Events.UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}
}
