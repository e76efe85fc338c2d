/*
 * Tutorial action that moves the battle camera to the simulation position of the first object in
 * the tutorial objects collection; an empty collection leaves the camera alone.
 */
using UnityEngine;
using System.Linq;
public class TActionCenterCameraOnFirstObjectInCollection : TutorialActionBase 
{
	public override void Execute()
	{
		var collection = TutorialManager.Instance.GetObjectsCollection();
		if(collection.Count > 0)
		{
			Vector3 position = collection.First().GetSimulationPosition();
			BattleControllers.GetCameraController().MoveToPointOnTerrain(position);
		}
	}
}
