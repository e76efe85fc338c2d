/*
 * Base for win conditions. It adds a force_win flag that GetConditionRT reports as 1 or 0 under
 * the name "force_win", and as -1 for any other name.
 */
using UnityEngine;

[System.Serializable]
public class GCWinBase : GCBase
{
	public bool force_win;

	public override void ConditionUpdate (float timepassed)
	{
		base.ConditionUpdate (timepassed);
	}

	public override float GetConditionRT(string attribute)
	{
		float result = -1;
		
		if(attribute == "force_win")
		{
			if(force_win)
			{
				result = 1.0f;
			}
			else
			{
				result = 0.0f;
			}
		}

		return result;
	}

	public override bool OnGui ()
	{
		return false;
	}
}
