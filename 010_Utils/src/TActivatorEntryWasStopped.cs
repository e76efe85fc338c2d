/*
 * Tutorial condition that treats the configured entry as stopped when TutorialManager returns a
 * finite deactivation time for it.
 */
using UnityEngine;

public class TActivatorEntryWasStopped : TutorialActivatorBase
{	
	[SerializeField] private HCString entryId;
	

	protected override bool CheckCondition ()
	{
		float deactivationTime = TutorialManager.Instance.GetEntryDeactivationTime(entryId.internalString);
		return !float.IsInfinity(deactivationTime);
	}
}
