/*
 * Narrows the passive scanner's results to Unit objects. Each call builds a new list, so the base
 * scanner's shared neighbors list is read but never filtered in place.
 */
using System.Collections.Generic;
using UnityEngine;


public class PassiveMineScanner : PassiveTargetScanner {

	public PassiveMineScanner()
	{
	}
	
	public override List<ObvoNexGameObject> GetTargetsList()
	{
		List<ObvoNexGameObject> allCollided = base.GetTargetsList();
		List<ObvoNexGameObject> onlyUnits = new List<ObvoNexGameObject>();
		foreach (ObvoNexGameObject sgo in allCollided) {
			Unit unit = sgo as Unit;
			if (unit != null) {
				onlyUnits.Add(sgo);
			}
		}
		return onlyUnits;
	}
}
