/*
 * Tutorial action that marks its own enclosing TutorialEntry as hit. It finds that entry by
 * searching up the hierarchy each time it runs.
 */
using UnityEngine;

public class TActionRememberThisEntryHit : TutorialActionBase
{
	public override void Execute ()
	{
		TutorialEntry parentEntry = GetComponentInParent<TutorialEntry>();
		TutorialManager.Instance.MarkEntryHit(parentEntry.EntryId);
	}
}
