/*
 * Tutorial condition that is true while the entry with the configured id reports the Active public
 * state.
 */
using UnityEngine;

public class TActivatorEntryIsActive : TutorialActivatorBase
{	
	[SerializeField] private HCString entryId;

	protected override bool CheckCondition ()
	{
		return (TutorialManager.Instance.GetEntryById(entryId.internalString).EntryPublicState == TutorialEntry.PublicState.Active);
	}
}
