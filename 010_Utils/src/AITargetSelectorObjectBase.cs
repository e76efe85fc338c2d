/*
 * Adds an inspector flag that lets object target selectors accept dead objects.
 */
using UnityEngine;

public abstract class AITargetSelectorObjectBase : AITargetSelectorBase
{
	[SerializeField] protected bool allowDeadTargets;
}
