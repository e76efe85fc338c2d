using UnityEngine;

/// <summary>
/// Activator class checks if AI cards timer since last application has a value in a certain range.
/// </summary>
public class AIActivatorCardDelay : AICardActivatorBase
{
	[SerializeField]
	private bool useMinValue = false;
	[SerializeField]
	private float delayAfterPreviousCardMin = 0;

	[SerializeField]
	private bool useMaxValue = false;
	[SerializeField]
	private float delayAfterPreviousCardMax = 0;

	protected override bool CheckCondition()
	{
		// With neither bound enabled the condition is always false.
		bool useAtLeastOneValue = useMinValue || useMaxValue;

		if (useMinValue)
		{
			// Both bounds are inclusive; example: min 2 and max 5 pass for 2 through 5 seconds
			// since the last card of any kind.
			useAtLeastOneValue = useAtLeastOneValue && useMinValue && delayAfterPreviousCardMin <= AIManager.Instance.TimeSinceLastCard;
		}
		if (useMaxValue)
		{
			useAtLeastOneValue = useAtLeastOneValue && useMaxValue && AIManager.Instance.TimeSinceLastCard <= delayAfterPreviousCardMax;
		}

		return useAtLeastOneValue;
	}
}
