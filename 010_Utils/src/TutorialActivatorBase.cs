/*
 * Base for tutorial conditions, built on the card activator base. Each subclass here overrides
 * CheckCondition with its own test.
 */
using UnityEngine;

public abstract class TutorialActivatorBase : AICardActivatorBase 
{
	void Start () 
	{
	}
	
	void Update () 
	{
	}
}
