/// <summary>
/// Shooter whose SetComponents only takes the animation from a turret building container and skips
/// the base lookup, so no transition delays or atlas animation are set up.
/// </summary>
public class TurretShooterController : ShooterController
{
	public TurretShooterController() : base()
	{
	}
	
	public override void SetComponents(GoComponentsContainer ownerComponents)
	{
		TurretBuildingComponentsContainer container = ownerComponents as TurretBuildingComponentsContainer;
		if (container != null) {
			shooterAnimation = container.animation;
		}
    }
}
