using UnityEngine;

public class AIActivatorRandom : AICardActivatorBase
{
	[SerializeField]
	private float probability = 1f;

	protected override bool CheckCondition()
	{
		// Inclusive, so a probability of 1 always passes and values at or below 0 almost never do.
		return Random.value <= probability;
	}
}
