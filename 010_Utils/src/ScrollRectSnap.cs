/*
 * Snaps a ScrollRect to evenly spaced normalized positions. Init<T> counts child components of
 * type T, measures the first one's LayoutElement size, works out how many fit, and builds one snap
 * point per item beyond that. A drag records its nearest starting point. On release the view
 * tweens to the nearest point, or one step further when a fast flick stayed at the starting point.
 * Start must have fetched the ScrollRect and Init must have run before any drag or step, since
 * points is unset until then.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ScrollRectSnap : MonoBehaviour, IBeginDragHandler, IEndDragHandler
{

    /// <summary>
    /// Snap positions i/screens for i from 0 to screens-1. The value 1 is not stored, so the step
    /// methods use 1 as the final target.
    /// </summary>
    private float[] points;
    [Tooltip("Snap horizontally")]
    public bool snapInH = true;
    [Tooltip("Snap vertically")]
    public bool snapInV = true;
    [Tooltip("How quickly the GUI snaps to each panel")]
    public float snapSpeed;
    public float inertiaCutoffMagnitude;
    [Tooltip("how many screens or pages are there within the content (steps)")]
    public int screens = 1;

    private float stepSize;
    private ScrollRect scroll;

    [SerializeField]
    private RectTransform contentPanel;

    private bool LerpH;
    private float targetH;

    private bool LerpV;
    private float targetV;

    private int dragStartNearest;

    private bool dragInit = true;

    void Start()
    {
        scroll = gameObject.GetComponent<ScrollRect>();
    }

    /// <summary>
    /// Example: 10 items with preferredHeight 100 in content 350 high give 3 visible, 7 screens,
    /// and points 0, 1/7 … 6/7. A size of 0 or less falls back to the min size. snapInV picks
    /// height, otherwise width is used.
    /// </summary>
    public void Init<T>() where T : MonoBehaviour
    {
        T[] activeLedders = GetComponentsInChildren<T>();

        // Stays 1 when there are no items. The visible count then exceeds the item count, and a
        // single point at 0 is built.
        float preferred = 1F;
        if (activeLedders.Length > 0)
        {
            if (snapInV)
            {
                preferred = activeLedders[0].GetComponent<LayoutElement>().preferredHeight;
                if (preferred <= 0F)
                    preferred = activeLedders[0].GetComponent<LayoutElement>().minHeight;
            }
            else
            {
                preferred = activeLedders[0].GetComponent<LayoutElement>().preferredWidth;
                if (preferred <= 0F)
                    preferred = activeLedders[0].GetComponent<LayoutElement>().minWidth;
            }
        }

        int visibleCount = 0;
        if (snapInV)
        {
            if (contentPanel != null)
                visibleCount = Mathf.FloorToInt(contentPanel.rect.height / preferred);
            else
                visibleCount = Mathf.FloorToInt((transform as RectTransform).rect.height/ preferred);
        }
        else
        {
            if (contentPanel != null)
                visibleCount = Mathf.FloorToInt(contentPanel.rect.width / preferred);
            else
                visibleCount = Mathf.FloorToInt((transform as RectTransform).rect.width / preferred);
        }

        screens = activeLedders.Length - visibleCount;

        if (screens > 0)
        {
            points = new float[screens];
            stepSize = 1F / screens;
            for (int i = 0; i < screens; i++)
            {
                points[i] = i * stepSize;
            }
        }
        else
        {
            points = new float[1];
            points[0] = 0F;
        }
    }

    /// <summary>
    /// When both snap flags are set, the vertical result replaces the horizontal one.
    /// </summary>
    public void OnEndDrag(PointerEventData eventData)
    {
        int target = 0;
        if (snapInH)
            target = FindNearest(scroll.horizontalNormalizedPosition);
        if (snapInV)
            target = FindNearest(scroll.verticalNormalizedPosition);
        if (target == dragStartNearest)
        {
            // A flick faster than the cutoff that ends at the start point steps by velocity.x:
            // below 0 goes to the next point, above 1 to the previous one. The result is clamped
            // to valid indices.
            if (scroll.velocity.sqrMagnitude > inertiaCutoffMagnitude * inertiaCutoffMagnitude)
            {
                if (scroll.velocity.x < 0)
                    target = dragStartNearest + 1;
                else if (scroll.velocity.x > 1)
                    target = dragStartNearest - 1;
                target = Mathf.Clamp(target, 0, points.Length - 1);
            }
        }
        // Snaps only strictly between 0 and 1, so at either end the ScrollRect is left alone. A
        // 0.2 s tween drives onSnap.
        if (scroll.horizontal && snapInH && scroll.horizontalNormalizedPosition > 0 && scroll.horizontalNormalizedPosition < 1)
        {
            targetH = points[target];
            LeanTween.value(gameObject, onSnap, scroll.horizontalNormalizedPosition, targetH, 0.2F);
            LerpH = true;
        }
        if (scroll.vertical && snapInV && scroll.verticalNormalizedPosition > 0 && scroll.verticalNormalizedPosition < 1)
        {
            targetV = points[target];
            LeanTween.value(gameObject, onSnap, scroll.verticalNormalizedPosition, targetV, 0.2F);
            LerpV = true;
        }
        
    }

    /// <summary>
    /// Writes the vertical position whenever snapInV is set, and the horizontal one otherwise.
    /// </summary>
    private void onSnap(float value)
    {
        if (snapInV)
        {
            scroll.verticalNormalizedPosition = value;
        }
        else
        {
            scroll.horizontalNormalizedPosition = value;
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (snapInH)
            dragStartNearest = FindNearest(scroll.horizontalNormalizedPosition);
        if (snapInV)
            dragStartNearest = FindNearest(scroll.verticalNormalizedPosition);
        LerpH = false;
        LerpV = false;
    }

    /// <summary>
    /// Linear scan for the closest point. Because the comparison is strict, ties keep the lower
    /// index. For example, with points 0, 0.25, 0.5, 0.75, a value of 0.125 returns 0.
    /// </summary>
    private int FindNearest(float f)
    {
        float distance = Mathf.Infinity;
        int output = 0;
        for (int i = 0; i < points.Length; i++)
        {
            if (Mathf.Abs(points[i] - f) < distance)
            {
                distance = Mathf.Abs(points[i] - f);
                output = i;
            }
        }
        return output;
    }

	/// <summary>
	/// Rounds the position to a point index and tweens one point lower. For example, with 4 points
	/// at 0.5, step is 2 and the target is 0.25. At step 0 nothing happens.
	/// </summary>
	public void ScrollUp()
	{
		int step = Mathf.RoundToInt(scroll.verticalNormalizedPosition * points.Length);
		if ( step == 0)
			return;
		targetV = points[step - 1];
		LeanTween.value(gameObject, onSnap, scroll.verticalNormalizedPosition, targetV, 0.2F);
	}

	/// <summary>
	/// Tweens one point higher, using 1 for the last step. For example, with 4 points at 0.75, step
	/// 3 targets 1, and at 1 step is 4 and nothing happens.
	/// </summary>
	public void ScrollDown()
	{
		int step = Mathf.RoundToInt(scroll.verticalNormalizedPosition * points.Length);
		if (step == points.Length)
			return;
		if (step + 1 == points.Length)
			targetV = 1F;
		else
			targetV = points[step + 1];
		LeanTween.value(gameObject, onSnap, scroll.verticalNormalizedPosition, targetV, 0.2F);
	}

	public void ScrollLeft()
	{
		int step = Mathf.RoundToInt(scroll.horizontalNormalizedPosition * points.Length);
		if (step == 0)
			return;
		targetH = points[step - 1];
		LeanTween.value(gameObject, onSnap, scroll.horizontalNormalizedPosition, targetH, 0.2F);
	}

	/// <summary>
	/// Same stepping as ScrollDown on the horizontal axis, with the tween duration as a parameter.
	/// </summary>
	public void ScrollRight(float time = 0.2F)
	{
		int step = Mathf.RoundToInt(scroll.horizontalNormalizedPosition * points.Length);
		if (step == points.Length)
			return;
		if (step + 1 == points.Length)
			targetH = 1F;
		else
			targetH = points[step + 1];
		LeanTween.value(gameObject, onSnap, scroll.horizontalNormalizedPosition, targetH, time);
	}

}
