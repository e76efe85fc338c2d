/*
 * Drives a scroll-step button for a UIScrollOnEvent. Clicks call ScrollForward or ScrollBackward.
 * The button's Image is recoloured or hidden whenever its direction can no longer scroll. The
 * state is re-checked on enable, on every ScrollRect value change, and in Update when the content
 * switches between fitting and overflowing the viewport. SetForceDisable overrides the computed
 * state and blocks clicks until it is released.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
[RequireComponent(typeof(Button))]
public class UIScrollButton : MonoBehaviour
{
	public enum DisabledSrollBehavior
	{
		Normal, Disable, Hide
	}

	[SerializeField]
	private bool m_forward = true;

	[SerializeField]
	private DisabledSrollBehavior m_disabledBehavior = DisabledSrollBehavior.Disable;

	[SerializeField]
	private UIScrollOnEvent m_scrollOnEvent;

	[SerializeField]
	private Color m_disabledColor = Color.grey;

	private Color m_normalColor;
	private bool m_isDisabled;
	/// <summary>
	/// Last IsNeedScroll result seen by CheckDisabledState; Update compares against it to catch
	/// content resizes that change no scroll position.
	/// </summary>
	private bool m_isNeedScrool;
	private bool forceDisable;
	
	void Awake()
	{
		m_normalColor = GetComponent<Image>().color;
		m_isDisabled = false;
		forceDisable = false;
	}

	void Start()
	{
		UnityEngine.UI.Button buttonComponent = gameObject.GetComponent<UnityEngine.UI.Button>();
		UnityEvent clickEvent = buttonComponent.onClick;

		// Skips adding a runtime listener when OnClick is already wired as a persistent listener,
		// so one click does not scroll twice.
		bool hasListener = false;
		for(int i = 0; i < clickEvent.GetPersistentEventCount(); i++)
		{
			UnityEngine.Object target = clickEvent.GetPersistentTarget(i);
			string methodName = clickEvent.GetPersistentMethodName(i);
			if(target == this && methodName == "OnClick")
			{
				hasListener = true;
			}
		}

		if(!hasListener)
		{
			clickEvent.AddListener(OnClick);
		}
		((UnityEvent<Vector2>)m_scrollOnEvent.GetComponent<ScrollRect>().onValueChanged).AddListener(OnScrollPositionChanged);
	}

	void OnEnable()
	{
		CheckDisabledState();
	}

	void OnDestroy()
	{
		((UnityEvent<Vector2>)m_scrollOnEvent.GetComponent<ScrollRect>().onValueChanged).RemoveListener(OnScrollPositionChanged);
	}

	void Update()
	{
		if(m_isNeedScrool != m_scrollOnEvent.IsNeedScroll())
		{
			if(!forceDisable)
			{
				CheckDisabledState();
			}
		}
	}

	void OnScrollPositionChanged(Vector2 newPosition)
	{
		CheckDisabledState();
	}

	void CheckDisabledState()
	{
		if(m_disabledBehavior == DisabledSrollBehavior.Normal)
		{
			return;
		}

		m_isNeedScrool = m_scrollOnEvent.IsNeedScroll();
		bool enabled = false;
		if(m_forward)
		{
			enabled = m_scrollOnEvent.CanScrollForward();
		}
		else
		{
			enabled = m_scrollOnEvent.CanScrollBackward();
		}

		// Acts only on a change. m_isDisabled equal to enabled means the image shows the wrong
		// state: either disabled but now scrollable, or enabled but now at the end.
		if(m_isDisabled == enabled)
		{
			if(enabled)
			{
				Image image = GetComponent<Image>();
				image.enabled = true;
				image.color = m_normalColor;
				m_isDisabled = false;
			}
			else
			{
				// Disable keeps the button visible in m_disabledColor. Hide turns the Image off,
				// and the enabled branch above turns it back on later.
				if(m_disabledBehavior == DisabledSrollBehavior.Disable)
				{
					GetComponent<Image>().color = m_disabledColor;
				}
				else
				{
					Image image = GetComponent<Image>();
					image.enabled = false;
				}
				m_isDisabled = true;
			}
		}
	}

	public void OnClick()
	{
		if(!forceDisable)
		{
			if(m_forward)
			{
				m_scrollOnEvent.ScrollForward();
			}
			else
			{
				m_scrollOnEvent.ScrollBackward();
			}
		}
	}

	public void SetForceDisable(bool _forceDisable)
	{
		forceDisable = _forceDisable;
		if(forceDisable)
		{
			m_isDisabled = true;
			GetComponent<Image>().color = m_disabledColor;
		}
		else
		{
			CheckDisabledState();
		}
	}
}
