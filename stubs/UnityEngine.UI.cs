// Stand-in for Unity's UI: events, selection and buttons, without drawing or input.
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public delegate void UnityAction<T0>(T0 arg0);

	public class UnityEvent
	{
		private UnityAction calls;

		public void AddListener(UnityAction call) => calls += call;

		public void Invoke() => calls?.Invoke();
	}
}

namespace UnityEngine.EventSystems
{
	public class EventSystem
	{
		/// <summary>
		/// Here there is always an instance; in Unity, current is null until an EventSystem is
		/// active.
		/// </summary>
		public static EventSystem current { get; } = new EventSystem();

		public GameObject currentSelectedGameObject { get; internal set; }
	}
}

namespace UnityEngine.UI
{
	public struct ColorBlock
	{
		public Color normalColor;
	}

	public class Selectable : MonoBehaviour
	{
		public ColorBlock colors { get; set; }

		public void Select() => EventSystem.current.currentSelectedGameObject = gameObject;
	}

	public class Button : Selectable
	{
		public UnityEvent onClick { get; } = new UnityEvent();
	}
}
