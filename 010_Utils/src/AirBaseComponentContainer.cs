/*
 * Extends the common building lookup by finding the SpawnPoint child under Root and keeping both
 * it and its transform.
 */
using UnityEngine;

public class AirBaseComponentContainer: BuildingComponentContainer
{
	public GameObject spawn_point = null;
	public Transform spawn_pointTf = null;

	public AirBaseComponentContainer (BuildingObject bcc) : base (bcc)
	{
		if (gfxTf)
		{
		}
		if (rootTf)
		{
			spawn_pointTf = rootTf.FindChild ("SpawnPoint");
			spawn_point = spawn_pointTf.gameObject;
		}
	}
}
