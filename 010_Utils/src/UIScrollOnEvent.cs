/*
 * Scrolls a ScrollRect along one axis in animated steps of about one viewport, for buttons or
 * events to call. ScrollForward and ScrollBackward move m_scrollTargetValue, a normalized 0..1
 * goal, and set m_needUpdate; Update then moves the real position toward it at a constant rate
 * until they match. While no animation runs, every ScrollRect change (such as a user drag) copies
 * the current position into the target, so the next step starts from where the view actually is.
 * CanScrollForward and CanScrollBackward read the target, not the live position.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

[RequireComponent(typeof(ScrollRect))]
public class UIScrollOnEvent : MonoBehaviour
{
	public enum ScrollType
	{
		Horizontal,
		Vertical
	}

	public delegate void OnSrollChanged();

	/// <summary>
	/// Share of one visible page moved per step; 100 scrolls a full page, 50 half a page.
	/// </summary>
	[Range(1, 100)]
	[SerializeField]
	private int m_scrollPercents = 100;

	[SerializeField]
	private float m_scrollTimeSeconds = 0.5f;

	[SerializeField]
	private ScrollType m_scrollType;

	[SerializeField]
	private RectTransform m_scrollMultiple;

	[SerializeField]
	private bool m_setInitialPosition;

	[SerializeField]
	private float m_initialPosition;

	private ScrollRect m_scrollRectComponent;

	RectTransform m_rectToScroll;

	private float m_scrollTargetValue;
	private float m_prevUpdateTime;
	private float m_scrollStepPerSecond;
	private bool m_needUpdate;

	private ScrollRect MyScrollRect
	{
		get
		{
			if(m_scrollRectComponent == null)
			{
				m_scrollRectComponent = GetComponent<ScrollRect>();
			}

			return m_scrollRectComponent;
		}
	}

	private RectTransform RectToScroll
	{
		get
		{
			if(m_rectToScroll == null)
			{
				m_rectToScroll = MyScrollRect.content;
			}

			return m_rectToScroll;
		}
	}

	void Awake()
	{
		((UnityEvent<Vector2>)MyScrollRect.onValueChanged).AddListener(ScrollChanged);
	}

	void ScrollChanged(Vector2 newPosition)
	{
		// During an animated step the target must stay put; otherwise the position changes made by
		// Update itself would overwrite it.
		if(!m_needUpdate)
		{
			UpdateScrollTargetValue();
		}
	}

	void OnEnable()
	{
		SetInitialPosition();
		UpdateScrollTargetValue();
	}

	void OnDisable()
	{
	}

	void OnDestroy()
	{
		((UnityEvent<Vector2>)MyScrollRect.onValueChanged).RemoveListener(ScrollChanged);
	}

	void SetInitialPosition()
	{
		if(m_setInitialPosition)
		{
			SetScrollImmidiate(m_initialPosition);
		}
	}

	void Start()
	{
		SetInitialPosition();
		UpdateScrollTargetValue();
	}

	void UpdateScrollTargetValue()
	{
		if(m_scrollType == ScrollType.Horizontal)
		{
			m_scrollTargetValue = MyScrollRect.horizontalNormalizedPosition;
		}
		else
		{
			m_scrollTargetValue = MyScrollRect.verticalNormalizedPosition;
		}
	}

	float GetNormalizedScrollPosition()
	{
		if(m_scrollType == ScrollType.Horizontal)
		{
			return MyScrollRect.horizontalNormalizedPosition;
		}
		else
		{
			return MyScrollRect.verticalNormalizedPosition;
		}
	}

	void AddNormalizedScrollPosition(float value)
	{
		if(m_scrollType == ScrollType.Horizontal)
		{
			MyScrollRect.horizontalNormalizedPosition += value;
		}
		else
		{
			MyScrollRect.verticalNormalizedPosition += value;
		}
	}

	void Update()
	{
		if(!m_needUpdate)
		{
			return;
		}

		if(!Mathf.Approximately(m_scrollTargetValue, GetNormalizedScrollPosition()))
		{
			// The first frame of a step only records the time, because without a previous
			// timestamp there is no elapsed time to move by.
			if(m_prevUpdateTime != 0)
			{
				float delatTimeSec = Time.time - m_prevUpdateTime;
				// Example: a rate of 1.0 per second and 0.02 s since the last frame give 0.02; if
				// only 0.005 remains to the target, it is cut to 0.005 so the view never
				// overshoots.
				float valuePerUpdate = m_scrollStepPerSecond * delatTimeSec;

				float maxValue = Mathf.Abs(GetNormalizedScrollPosition() - m_scrollTargetValue);
				if(valuePerUpdate > maxValue)	// if frame rate less then target normalize position - m_scrollTargetValue 
				{
					valuePerUpdate = maxValue;
				}

				if(m_scrollType == ScrollType.Horizontal)
				{
					// The step is computed as a positive distance; its sign is chosen here so the
					// position moves toward the target from either side.
					if(MyScrollRect.horizontalNormalizedPosition > m_scrollTargetValue)
					{
						valuePerUpdate = -valuePerUpdate;
					}
				}
				else
				{
					if(MyScrollRect.verticalNormalizedPosition > m_scrollTargetValue)
					{
						valuePerUpdate = -valuePerUpdate;
					}
				}

				AddNormalizedScrollPosition(valuePerUpdate);
			}

			m_prevUpdateTime = Time.time;
		}
		else
		{
			// Target reached: the animation stops, and the timestamp is cleared so the next step
			// again starts with a time-recording frame.
			m_needUpdate = false;
			if(m_prevUpdateTime != 0)
			{
				m_prevUpdateTime = 0;
			}
		}
	}


	void ScrollHorizontal(bool forward)
	{
		if(!MyScrollRect.horizontal)
		{
			DebugExtension.LogWarning("Horizonatl scrolling disabled.");
			return;
		}

		m_needUpdate = true;

		RectTransform m_localRect = MyScrollRect.gameObject.GetComponent<RectTransform>();
		float visibilityWidth = m_localRect.rect.width;

		// Rounds the page down to a whole number of m_scrollMultiple cells so a step ends on a
		// cell boundary; for example, viewport 500 and cell 120 give 4 × 120 = 480.
		if(m_scrollMultiple != null)
		{
			if(visibilityWidth % m_scrollMultiple.rect.width != 0)
			{
				int widthMultiple = (int)(visibilityWidth / m_scrollMultiple.rect.width);
				visibilityWidth = widthMultiple * m_scrollMultiple.rect.width;
			}
		}

		// Converts pixels to normalized units by dividing by the scrollable overflow. Content 1460
		// and viewport 500 give 480 / 960 = 0.5 at 100 percent; with m_scrollTimeSeconds 0.5 the
		// rate is 1.0 per second.
		float offset = (visibilityWidth / (RectToScroll.rect.width - m_localRect.rect.width)) * ((float)m_scrollPercents / 100);
		m_scrollStepPerSecond = offset / m_scrollTimeSeconds;

		// The target is clamped into 0..1. A clamped final step still moves at the full step's
		// rate, so it finishes sooner.
		if(forward)
		{
			if(m_scrollTargetValue + offset > 1.0f)
			{
				offset = 1.0f - m_scrollTargetValue;
			}

			m_scrollTargetValue += offset;
		}
		else
		{
			if(m_scrollTargetValue - offset < 0.0f)
			{
				offset = m_scrollTargetValue;
			}

			m_scrollTargetValue -= offset;
		}
	}

	void ScrollVertical(bool forward)
	{
		if(!MyScrollRect.vertical)
		{
			DebugExtension.LogWarning("Vertical scrolling disabled.");
			return;
		}

		m_needUpdate = true;
		float visibilityHeight = (transform as RectTransform).rect.height;

		if(m_scrollMultiple != null)
		{
			if(visibilityHeight % m_scrollMultiple.rect.height != 0)
			{
				int heightMultiple = (int)(visibilityHeight / m_scrollMultiple.rect.height);
				visibilityHeight = heightMultiple * m_scrollMultiple.rect.height;
			}
		}

		float offset = (visibilityHeight / (RectToScroll.rect.height - (transform as RectTransform).rect.height)) * ((float)m_scrollPercents / 100);
		m_scrollStepPerSecond = offset / m_scrollTimeSeconds;
		
		// For a vertical ScrollRect a normalized value of 1 is the top, so forward moves the view
		// toward the top.
		if(forward)
		{
			if(m_scrollTargetValue + offset > 1.0f)
			{
				offset = 1.0f - m_scrollTargetValue;
			}

			m_scrollTargetValue += offset;
		}
		else
		{
			if(m_scrollTargetValue - offset < 0.0f)
			{
				offset = m_scrollTargetValue;
			}
			
			m_scrollTargetValue -= offset;
		}
	}

	public void ScrollForward()
	{
		if(m_scrollType == ScrollType.Horizontal)
		{
			ScrollHorizontal(true);
		}
		else
		{
			ScrollVertical(true);
		}
	}

	public void ScrollBackward()
	{
		if(m_scrollType == ScrollType.Horizontal)
		{
			ScrollHorizontal(false);
		}
		else
		{
			ScrollVertical(false);
		}
	}

	public bool IsNeedScroll()
	{
		if(m_scrollType == ScrollType.Horizontal)
		{
			return RectToScroll.rect.width > (transform as RectTransform).rect.width;
		}
		else
		{
			return RectToScroll.rect.height > (transform as RectTransform).rect.height;
		}
	}

	public bool CanScrollForward()
	{
		if(IsNeedScroll())
		{
			// The tolerances near 1 and 0 keep float residue from leaving the button enabled at an
			// end.
			return m_scrollTargetValue < 0.99996f;
		}
		
		return false;
	}

	public bool CanScrollBackward()
	{
		if(IsNeedScroll())
		{
			return m_scrollTargetValue > 0.00004f;
		}

		return false;
	}

	void SetScrollImmidiate(float scrollValue)
	{
		if(scrollValue > 1)
		{
			scrollValue = 1;
		}
		else if(scrollValue < 0)
		{
			scrollValue = 0;
		}

		Debug.Log("SetScrollImmidiate " + gameObject.name + " " + scrollValue + " " + gameObject.activeSelf + " " + gameObject.activeInHierarchy);
	}
}
