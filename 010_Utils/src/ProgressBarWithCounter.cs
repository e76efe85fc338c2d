/*
 * Shows current/total as a slider fraction and as "current/total" text; for example, 3 and 4 give
 * 0.75 and "3/4". A total of 0 leaves the slider at 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProgressBarWithCounter : MonoBehaviour
{
	[SerializeField]
	private Slider slider;

	[SerializeField]
	private Text counter;

	public void SetValues(int current, int total)
	{
		if (total == 0)
		{
			slider.value = 0f;
		}
		else
		{
			slider.value = (float)current / (float)total;
		}
		counter.text = current + "/" + total;
	}
}
