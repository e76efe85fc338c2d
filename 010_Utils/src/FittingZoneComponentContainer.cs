/*
 * Adds the FX_area_indicator child of the main graphics, and its AreaIndicatorController, to the
 * common building lookup; all three stay null unless the building has Root, MainGfx and that
 * child.
 */
using UnityEngine;

public class FittingZoneComponentContainer : BuildingComponentContainer 
{
    public Transform             areaIndicatorTf;
    public GameObject            areaIndicator;

    public AreaIndicatorController areaIndicatorController;

    public FittingZoneComponentContainer( BuildingObject bcc ) :base( bcc )
    {
        if( ownTf != null && rootTf != null && gfxTf != null )
        {
            areaIndicatorTf = gfxTf.FindChild("FX_area_indicator");
            if( areaIndicatorTf != null )
            {
                areaIndicator = areaIndicatorTf.gameObject;
                areaIndicatorController = areaIndicator.GetComponent<AreaIndicatorController>();
            }
        }
    }
}
