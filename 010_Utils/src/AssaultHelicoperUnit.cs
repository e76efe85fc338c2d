/// <summary>
/// Sets up a helicopter unit. After base init it swaps in helicopter animation and air tilt
/// controllers, then maps weapon base slot 0 and its dummy onto the root so the weapon turns with
/// the body. Only after that remap does it give the components and weapon parameters to the weapon
/// controller.
/// </summary>
public class AssaultHelicoperUnit : Unit
{
	public AssaultHelicoperUnit()
	{
	}
	
	protected new AirTiltController GetTiltController() {
		return base.GetTiltController() as AirTiltController;
	}
	
	protected new HelicopterAnimationController GetAnimationController() {
		return base.GetAnimationController() as HelicopterAnimationController;
	}
	
	protected override void CommonInit()
	{
		base.CommonInit();
		
		ReplaceAnimationController<HelicopterAnimationController>();
		GetAnimationController().PropellerFrameAngularVelocity = 90;

		ReplaceTiltController<AirTiltController>();
		
		DgoComponents.weaponBasesTf[0] = DgoComponents.rootTf;
		DgoComponents.weaponBases[0] = DgoComponents.root;
		DgoComponents.weaponBasesTfDummy[0] = DgoComponents.rootTf;
		DgoComponents.weaponBasesDummy[0] = DgoComponents.root;
		
		GetWeaponController().SetComponents(DgoComponents);
		GetWeaponController().SetParams(new WeaponConfigurator(unitConfigurator), AC);
	}
	
	public override string ToString() {
		return GameOptions.GetInstance().helicopterType;
	}
}
