/*
 * Adds the SpawnPoint child of Root to the common building lookup; spawnPoint and its transform
 * stay null when Root or that child is missing.
 */
using UnityEngine;

public class ControlPointComponentContainer : BuildingComponentContainer 
{
    public Transform             spawnPointTf;
    public GameObject            spawnPoint;

    public ControlPointComponentContainer( BuildingObject bcc ) :base( bcc )
    {
        if( ownTf != null && rootTf != null )
        {
            spawnPointTf = rootTf.FindChild("SpawnPoint");
            if( spawnPointTf != null )
            {
                spawnPoint = spawnPointTf.gameObject;
            }
        }
    }
}
