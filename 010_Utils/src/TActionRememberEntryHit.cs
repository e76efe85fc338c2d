/*
 * Tutorial action that tells TutorialManager to mark the entry with the configured id as hit.
 */
using UnityEngine;

public class TActionRememberEntryHit : TutorialActionBase
{
	[SerializeField] private string entryId;

	public override void Execute ()
	{
		TutorialManager.Instance.MarkEntryHit(entryId);
	}
}
