// Stand-in for the Unity engine: UnityEngine.UI components. They hold the values the game sets and
// fire their events; nothing is drawn or laid out.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract partial class Graphic : UIBehaviour
	{
		[SerializeField] protected Color m_Color = Color.white;
		[SerializeField] protected Material m_Material;
		public virtual Color color { get { return m_Color; } set { m_Color = value; } }
		public virtual Material material { get { return m_Material; } set { m_Material = value; } }
		public RectTransform rectTransform { get { return transform as RectTransform; } }
		public Canvas canvas { get { return GetComponentInParent<Canvas>(); } }
		public virtual void SetAllDirty() { }
		public virtual void SetNativeSize() { }
	}

	public abstract partial class MaskableGraphic : Graphic { }

	public partial class Text : MaskableGraphic
	{
		[SerializeField] protected string m_Text = "";
		public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
		public Font font { get; set; }
		public int fontSize { get; set; } = 14;
	}

	public partial class Image : MaskableGraphic
	{
		[SerializeField] Sprite m_Sprite;
		[SerializeField] float m_FillAmount = 1f;
		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
		public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
	}

	public partial class RawImage : MaskableGraphic
	{
		[SerializeField] Texture m_Texture;
		public Texture texture { get { return m_Texture; } set { m_Texture = value; } }
	}

	public partial class Selectable : UIBehaviour
	{
		[SerializeField] bool m_Interactable = true;
		public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
	}

	public partial class Button : Selectable
	{
		[Serializable] public partial class ButtonClickedEvent : UnityEvent { }
		/// <summary>
		/// Nothing here invokes onClick on a pointer click or submit, as the engine's Button does.
		/// Only code that calls onClick.Invoke runs its listeners.
		/// </summary>
		[SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
		public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }
	}

	public partial class Toggle : Selectable
	{
		[Serializable] public partial class ToggleEvent : UnityEvent<bool> { }
		[SerializeField] bool m_IsOn;
		public ToggleEvent onValueChanged = new ToggleEvent();
		public bool isOn { get { return m_IsOn; } set { if (m_IsOn == value) return; m_IsOn = value; onValueChanged.Invoke(value); } }
	}

	public partial class Slider : Selectable
	{
		[Serializable] public partial class SliderEvent : UnityEvent<float> { }
		[SerializeField] float m_Value, m_MinValue, m_MaxValue = 1f;
		public SliderEvent onValueChanged = new SliderEvent();
		public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; this.value = m_Value; } }
		public virtual float value
		{
			get { return m_Value; }
			set
			{
				float v = Mathf.Clamp(value, m_MinValue, m_MaxValue);
				if (m_Value == v) return;
				m_Value = v; onValueChanged.Invoke(v);
			}
		}
	}

	public partial class Scrollbar : Selectable { public float size { get; set; } = 0.2f; }

	public partial class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		[Serializable] public partial class ScrollRectEvent : UnityEvent<Vector2> { }
		[SerializeField] Vector2 m_Position;
		public RectTransform content;
		public bool horizontal = true, vertical = true;
		public Vector2 velocity { get; set; }
		public ScrollRectEvent onValueChanged = new ScrollRectEvent();
		/// <summary>
		/// The position is a stored pair with no link to content and no clamping, and the event
		/// fires right in the setter. The engine derives the position from where the content sits
		/// and fires the event from its late update when the content moves.
		/// </summary>
		void Set(Vector2 p) { if (m_Position == p) return; m_Position = p; onValueChanged.Invoke(p); }
		public float horizontalNormalizedPosition { get { return m_Position.x; } set { Set(new Vector2(value, m_Position.y)); } }
		public float verticalNormalizedPosition { get { return m_Position.y; } set { Set(new Vector2(m_Position.x, value)); } }
		public virtual void OnBeginDrag(PointerEventData eventData) { }
		public virtual void OnDrag(PointerEventData eventData) { }
		public virtual void OnEndDrag(PointerEventData eventData) { }
	}

	public abstract partial class LayoutGroup : UIBehaviour { }
	public partial class GridLayoutGroup : LayoutGroup
	{
		public Vector2 cellSize { get; set; } = new Vector2(100, 100);
		public Vector2 spacing { get; set; }
	}

	public partial class LayoutElement : UIBehaviour
	{
		public bool ignoreLayout { get; set; }
		public float minWidth { get; set; } = -1;
		public float minHeight { get; set; } = -1;
		public float preferredWidth { get; set; } = -1;
		public float preferredHeight { get; set; } = -1;
	}

	public partial class CanvasScaler : UIBehaviour { public Vector2 referenceResolution { get; set; } = new Vector2(800, 600); }
	public partial class GraphicRaycaster : BaseRaycaster { }
}
