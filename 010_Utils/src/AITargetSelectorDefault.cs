using UnityEngine;

/// <summary>
/// Class used to select a default value for valid AI targets.
/// </summary>
public class AITargetSelectorDefault : AITargetSelectorBase
{
	protected override void SearchForTarget()
	{
		// Always yields a target, so a card using this selector never waits on one.
		target = new AITarget();
	}
}
