// Stand-in for the Unity engine: UI components, events and the event system.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public abstract class UnityEventBase { }

	public class UnityEvent : UnityEventBase
	{
		readonly List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) => listeners.Add(call);
		public void RemoveAllListeners() => listeners.Clear();
		public void Invoke() { foreach (UnityAction a in listeners.ToArray()) a(); }
	}

	public class UnityEvent<T0> : UnityEventBase
	{
		readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) => listeners.Add(call);
		public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in listeners.ToArray()) a(arg0); }
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;

	public class Button : MonoBehaviour
	{
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public class Text : MonoBehaviour
	{
		public string text = "";
	}

	public class Image : MonoBehaviour
	{
		public Sprite sprite;
	}

	public class Toggle : MonoBehaviour
	{
		public class ToggleEvent : UnityEvent<bool> { }
		public ToggleEvent onValueChanged = new ToggleEvent();
		bool on = true;

		public bool isOn
		{
			get { return on; }
			set
			{
				if (on == value) return;
				on = value;
				onValueChanged.Invoke(value);
			}
		}
	}

	public class Scrollbar : MonoBehaviour { }
}

namespace UnityEngine.EventSystems
{
	public class PointerEventData
	{
		public PointerEventData(EventSystem eventSystem) { }
		public Vector2 position;
	}

	public struct RaycastResult
	{
		public GameObject gameObject;
	}

	public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }

	public class EventSystem : MonoBehaviour
	{
		// The object under the pointer, named by the typed command "point".
		internal static GameObject pointed;
		public static EventSystem current { get; private set; }

		void OnEnable() { current = this; }

		public bool IsPointerOverGameObject() => pointed != null && pointed.activeInHierarchy;

		/// <summary>
		/// This stub ignores eventData.position and adds only the object named by "point", unlike
		/// Unity, which raycasts through every raycaster at that position.
		/// </summary>
		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
		{
			if (IsPointerOverGameObject()) raycastResults.Add(new RaycastResult { gameObject = pointed });
		}
	}
}
