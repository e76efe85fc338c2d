/*
 * Tutorial condition that is true while TutorialManager reports at least one active entry.
 */
using UnityEngine;

public class TActivatorAnyEntryIsActive : TutorialActivatorBase
{
	protected override bool CheckCondition()
	{
		return TutorialManager.Instance.HasActiveEntries();
	}
}
