/*
 * Tutorial condition that is true once TutorialManager records the configured entry as hit.
 */
using UnityEngine;

public class TActivatorEntryWasHit : TutorialActivatorBase
{	
	[SerializeField] private HCString entryId;

	protected override bool CheckCondition ()
	{
		return TutorialManager.Instance.WasEntryHit(entryId.internalString);
	}
}
