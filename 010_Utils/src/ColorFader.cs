/*
 * Fades an Image's color from startColor to endColor over transitionTime seconds, restarting each
 * time the component is enabled. Loop mode ping-pongs between the two colors; Once mode stops at
 * endColor.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColorFader: MonoBehaviour
{
	[SerializeField] private float transitionTime = 1;
	[SerializeField] private RepeatType repeatType = RepeatType.Once;
	[SerializeField] private Color startColor;
	[SerializeField] private Color endColor;

	private float transitionPercent;
	private bool transitionDirection;
	private Image cachedImage;

	enum RepeatType
	{
		Once, 
		Loop
	}

	private void Awake()
	{
		cachedImage = GetComponent<Image>();
		cachedImage.color = startColor;
	}

	void OnEnable()
	{
		transitionPercent = 0;
		transitionDirection = true;
	}

	private void Update()
	{
		UpdateTransition();
		UpdateColor();
	}

	private void UpdateTransition()
	{
		// Fraction of the fade per frame: a transitionTime of 2 and a 0.5 s frame give 0.25.
		float step = Time.deltaTime/transitionTime;

		if (transitionDirection)
		{
			transitionPercent += step;
		}
		else
		{
			transitionPercent -= step;
		}

		// Clamping keeps the color in range; only Loop reverses, so Once holds at the end.
		if (transitionPercent > 1)
		{
			transitionPercent = 1;
			TryToSwapDirection();
		}

		if (transitionPercent < 0)
		{
			transitionPercent = 0;
			TryToSwapDirection();
		}
	}

	private void TryToSwapDirection()
	{
		if (repeatType == RepeatType.Loop)
		{
			transitionDirection = !transitionDirection;
		}
	}

	private void UpdateColor()
	{
		if (cachedImage!=null)
		{
			Color currentColor = GetCurrentColor();
			cachedImage.color = currentColor;
		}
	}

	private Color GetCurrentColor()
	{
		// Linear interpolation per channel, alpha included.
		return new Color
		{
			r = startColor.r + (endColor.r - startColor.r) * transitionPercent,
			g = startColor.g + (endColor.g - startColor.g) * transitionPercent,
			b = startColor.b + (endColor.b - startColor.b) * transitionPercent,
			a = startColor.a + (endColor.a - startColor.a) * transitionPercent
		};
	}
}
