/*
 * Scanner that does not look for targets on its own: scanning, target loss and neighbour adding
 * are emptied. Targets are instead read on demand from a WeaponCollider child of the owner.
 * SetComponents has to run before GetTargetsList, which refills the shared neighbors list from the
 * collider's overlaps with the Units layer.
 */
using System.Collections.Generic;
using UnityEngine;

public class PassiveTargetScanner : TargetScanner
{
	public PassiveTargetScanner()
	{
		// A passive scanner never drops a target because of distance.
		targetCanBeLostByDistance = false;
	}
	
	public override void SetComponents(GoComponentsContainer ownerComponents) {
		GameObject collider = GameObjectUtils.FindInChildren(ownerComponents.own, "WeaponCollider", true);
		if (collider == null) {
			throw new System.NullReferenceException("The owner of PassiveTargetScanner should contain WeaponCollider child node");
		}
		weaponCollider = collider.GetComponent<WeaponCollider>();
		weaponCollider.Init(this);
	}
	
	protected override void ProcessTargetLost()
	{
	}
	
	protected override void ScanForTargets(int reachableLayers)
	{
	}
	
	public override void AddNeighbor(ObvoNexGameObject sgo)
	{
	}
	
	public virtual List<ObvoNexGameObject> GetTargetsList()
	{
		Collider[] foundColliders = weaponCollider.CollideWithLayer("Units");
		neighbors.Clear();
		ComponentByGameObjectRegistry<ObvoNexGameObject> registry = BattleControllers.GetSimpleGameObjectRegistry();
		for (int i = 0; i < foundColliders.Length; i++) {
			ObvoNexGameObject sgo = registry.GetComponent(foundColliders[i].gameObject);
			// Keeps registered, living objects whose battle layer bits overlap the reachable mask;
			// with mask 0b0110, layer 0b0010 passes and layer 0b1000 fails.
			if (sgo != null && sgo.IsAlive() && (sgo.BattleLayerMask & ReachableBattleLayersMask) != 0) {
				neighbors.Add(sgo);
			}
		}
		// Returns the shared neighbors list itself, which the next call clears and refills.
		return neighbors;
	}
}
