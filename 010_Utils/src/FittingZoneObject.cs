using UnityEngine;

public class FittingZoneObject : BuildingObject
{
    private AreaIndicatorController cachedController = null;

    protected FittingZoneComponentContainer FittingZoneComponents
    {
        get
        {
            return components as FittingZoneComponentContainer;
        }
        set
        {
            components = value;
        }
    }

    protected override void CommonInit()
    {
        //Fitting zone is not destructable thus doesn't need to supply any indication
        supressHealthIndicator = true;
        supressProgressIndicator = true;

        // The container is created before base.CommonInit, so base initialization already has the
        // components.
        FittingZoneComponents = new FittingZoneComponentContainer(this);
        base.CommonInit();
    }

    //Configure the zone radius and zone type
    public void ConfigureZone(float zoneRadius, CardDescription.ZoneType type)
    {
        if (FittingZoneComponents.areaIndicatorController != null)
        {
            FittingZoneComponents.areaIndicatorController.SetZoneType(type);
            FittingZoneComponents.areaIndicatorController.SetAreaRadius(zoneRadius);
        }
    }

    public override void PrepareFitting()
    {
        base.PrepareFitting();

        //If for any reason the FittingZone wasn't initialized in the buildings configuration, do it in the fitting phase
        if (FittingZoneComponents == null)
        {
            FittingZoneComponents = new FittingZoneComponentContainer(this);
        }
    }

}
