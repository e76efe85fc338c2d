/*
 * Copies the non-null entries of a delivery base's movers array, with their transforms, into two
 * lists in the same index order; when the building is not a DeliveryBaseObject, both lists stay
 * empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class DeliveryBaseComponentContainer: BuildingComponentContainer
{
	public List<GameObject> unitMovers;
	public List<Transform> unitMoversTf;

	public DeliveryBaseComponentContainer (BuildingObject bcc) : base (bcc)
	{
		unitMovers = new List<GameObject> ();
		unitMoversTf = new List<Transform> ();

		DeliveryBaseObject dbo = bcc as DeliveryBaseObject;

		if (dbo != null)
		{
			for(int i = 0; i < dbo.movers.Length; i++)
			{
				if(dbo.movers[i] != null)
				{
					unitMovers.Add(dbo.movers[i]);
					unitMoversTf.Add(dbo.movers[i].transform);
				}
			}
		}
	}
}
