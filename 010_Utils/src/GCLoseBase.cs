/*
 * Base for lose conditions. Unless overridden, CheckCondition never reports a loss.
 */
using UnityEngine;

public class GCLoseBase : GCBase
{
	public override bool CheckCondition ()
	{
		bool outOfGame = false;
		return outOfGame;
	}

	public override bool OnGui ()
	{
		return false;
	}

}
