// Stand-in for the Unity engine's uGUI (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems): plain holders; a host's
// click on a Button invokes its listeners. This is not Unity.
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
}

namespace UnityEngine.EventSystems
{
	public class EventSystem : Behaviour { }
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;

	public class Image : Behaviour
	{
		public Color color = Color.white;
		public Sprite sprite;
	}

	public class Text : Behaviour
	{
		public string text = "";
	}

	public class Button : Behaviour
	{
		public class ButtonClickedEvent
		{
			readonly List<UnityAction> listeners = new List<UnityAction>();
			public void AddListener(UnityAction call) { listeners.Add(call); }
			public void Invoke() { foreach (var l in listeners.ToArray()) l(); }
		}
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public class Slider : Behaviour
	{
		/// <summary>
		/// Not clamped to a range, unlike Unity's Slider.
		/// </summary>
		public float value;
	}

	public class Toggle : Behaviour
	{
		public bool isOn;
	}
}
