/*
 * Tutorial condition that is true once TutorialManager records the enclosing TutorialEntry as hit.
 * The entry is found once in Start and kept through a weak reference.
 */
using UnityEngine;

public class TActivatorThisEntryWasHit : TutorialActivatorBase
{
	private System.WeakReference parentRef;
	
	protected override void Start()
	{
		base.Start();
		parentRef = new System.WeakReference(GetComponentInParent<TutorialEntry>());
	}
	
	private TutorialEntry GetParentEntry()
	{
		return parentRef.Target as TutorialEntry;
	}
	
	protected override bool CheckCondition ()
	{
		return TutorialManager.Instance.WasEntryHit(GetParentEntry().EntryId);
	}
}
