/*
 * Tutorial condition that is always satisfied.
 */
using UnityEngine;

public class TActivatorTrue : TutorialActivatorBase
{
	protected override bool CheckCondition ()
	{
		return true;
	}
}
