/*
 * Target scanner that adds nothing to TargetScanner beyond an empty constructor.
 */
using UnityEngine;

public class SupportPlatformTargetScanner : TargetScanner
{
	public SupportPlatformTargetScanner()
	{
	}
}
