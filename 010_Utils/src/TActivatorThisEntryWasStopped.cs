/*
 * Tutorial condition that treats the enclosing TutorialEntry as stopped when its deactivation time
 * is finite. The entry is found once in Start and read back from a weak reference on each check.
 */
using UnityEngine;

public class TActivatorThisEntryWasStopped : TutorialActivatorBase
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
		float deactivationTime = TutorialManager.Instance.GetEntryDeactivationTime(GetParentEntry().EntryId);
		return !float.IsInfinity(deactivationTime);
	}
}
