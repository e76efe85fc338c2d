/*
 * Tutorial condition that is true while TutorialManager reports the tip as visible.
 */
using UnityEngine;

public class TActivatorTipIsShown : TutorialActivatorBase
{
	protected override bool CheckCondition ()
	{
		bool tipStatus = TutorialManager.Instance.IsTipVisible();
		
		return tipStatus;
	}
}
