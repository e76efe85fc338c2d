/// <summary>
/// Target scanner for turret buildings. Component setup takes the single weapon collider from a
/// turret container and registers this scanner with it; any other container, or a missing collider,
/// leaves it unbound.
/// </summary>
public class TurretTargetScanner : TargetScanner
{
    public TurretTargetScanner()
    {
    }

    public override void SetComponents(GoComponentsContainer ownerComponents)
    {
        TurretBuildingComponentsContainer turretOwnerContainer = ownerComponents as TurretBuildingComponentsContainer;

        if (turretOwnerContainer != null && turretOwnerContainer.weaponCollider != null)
        {
            WeaponCollider weaponCollider = turretOwnerContainer.weaponCollider.GetComponent<WeaponCollider>();
            weaponCollider.Init(this);
        }
    }
}
