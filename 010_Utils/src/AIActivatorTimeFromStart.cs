using UnityEngine;

/// <summary>
/// Activator class checks if time elapsed since level start has a value in a certain range.
/// </summary>
public class AIActivatorTimeFromStart : AICardActivatorBase
{
	[SerializeField]
	private bool useMinValue = false;
	[SerializeField]
	private float delayAfterLevelStartMin = 0;

	[SerializeField]
	private bool useMaxValue = false;
	[SerializeField]
	private float delayAfterLevelStartMax = 0;

	protected override bool CheckCondition()
	{
		// With neither bound enabled the condition is always false.
		bool useAtLeastOneValue = useMinValue || useMaxValue;

		if (useMinValue)
		{
			// Both bounds are inclusive and use seconds since level start.
			useAtLeastOneValue = useAtLeastOneValue && useMinValue && delayAfterLevelStartMin <= GameWorld.GetInstance().TimeSinceLevelStart;
		}
		if (useMaxValue)
		{
			useAtLeastOneValue = useAtLeastOneValue && useMaxValue && GameWorld.GetInstance().TimeSinceLevelStart <= delayAfterLevelStartMax;
		}

		return useAtLeastOneValue;
	}
}
