// Stand-in for the Unity engine: UnityEngine.EventSystems. No input is read; events only reach
// handlers when code sends them with ExecuteEvents. Raycasts hit nothing.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public partial interface IEventSystemHandler { }
	public partial interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public partial interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public partial interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
	public partial interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
	public partial interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public partial interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public partial interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
	public partial interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }

	public partial class UIBehaviour : MonoBehaviour { public virtual bool IsActive() { return isActiveAndEnabled; } }

	public partial class BaseEventData
	{
		protected readonly EventSystem m_EventSystem;
		public BaseEventData(EventSystem eventSystem) { m_EventSystem = eventSystem; }
	}

	public partial class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
		public int pointerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 delta { get; set; }
		public Vector2 pressPosition { get; set; }
		public GameObject pointerDrag { get; set; }
		public Camera pressEventCamera { get; set; }
	}

	public partial struct RaycastResult
	{
		public GameObject gameObject { get; set; }
	}

	public partial class EventSystem : UIBehaviour
	{
		public static EventSystem current { get; set; }
		/// <summary>
		/// Each enabled system becomes current here and replaces any other. In the engine, a system
		/// that is already current keeps that role when another one is enabled.
		/// </summary>
		protected virtual void OnEnable() { current = this; }
		protected virtual void OnDisable() { if (current == this) current = null; }
		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults) { raycastResults.Clear(); }
	}

	public partial class EventTrigger : MonoBehaviour { }
	public abstract partial class BaseInputModule : UIBehaviour { public abstract void Process(); }
	public partial class StandaloneInputModule : BaseInputModule { public override void Process() { } }
	public abstract partial class BaseRaycaster : UIBehaviour { }

	public static partial class ExecuteEvents
	{
		public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);
		public static readonly EventFunction<IPointerDownHandler> pointerDownHandler = (h, e) => h.OnPointerDown((PointerEventData)e);
		public static readonly EventFunction<IPointerUpHandler> pointerUpHandler = (h, e) => h.OnPointerUp((PointerEventData)e);
		public static readonly EventFunction<IBeginDragHandler> beginDragHandler = (h, e) => h.OnBeginDrag((PointerEventData)e);
		public static readonly EventFunction<IDragHandler> dragHandler = (h, e) => h.OnDrag((PointerEventData)e);
		public static readonly EventFunction<IEndDragHandler> endDragHandler = (h, e) => h.OnEndDrag((PointerEventData)e);

		public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
		{
			if (target == null || !target.activeInHierarchy) return false;
			bool any = false;
			foreach (Component c in target.GetComponents<Component>())
			{
				if (!(c is T handler) || (c is Behaviour b && !b.enabled)) continue;
				any = true;
				try { functor(handler, eventData); }
				catch (System.Exception e) { Debug.LogException(e); }
			}
			return any;
		}
	}
}
