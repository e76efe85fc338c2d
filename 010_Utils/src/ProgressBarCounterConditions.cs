/*
 * Sizes the scrollbar handle to value / maxValue; for example, 3 of 4 gives 0.75.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProgressBarCounterConditions : MonoBehaviour
{
	public Scrollbar scrollBar;

	public void StartAnimation(float value, float maxValue)
	{
		float num = value / maxValue * 100f;
		scrollBar.size = num / 100f;
	}
}
