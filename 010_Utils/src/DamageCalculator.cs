using System.Collections.Generic;

/// <summary>
/// Damage dealt by one shot of a shooter to a target, owned by BattleControllers.
/// The rule: the shooter's Damage, times its damage modificator (the AttrType.Damage modifier of
/// the object owning the weapon, 1 when none), times the number of turns; then the target's armor
/// takes its share: Armor is the fraction of damage absorbed (clamped to 0..1, ignored when the
/// ArmorType is None), and the result is divided by the target's AttrType.Armor modificator.
/// Example: Damage 15, owner modifier +0.5, 2 turns, Simple armor 0.2, no armor modifier gives
/// 15 * 1.5 * 2 * 0.8 = 36. The calculation is plain float math, so it is the same on every
/// lockstep client.
/// </summary>
public class DamageCalculator
{
	/// <summary>
	/// Called once per battle by BattleControllers; the calculator keeps no state between shots.
	/// </summary>
	public void Init()
	{
	}

	public float CalculateDamage(ShooterController shooter, ObvoNexGameObject target, int turns = 1)
	{
		if (shooter == null || target == null || turns <= 0)
		{
			return 0.0f;
		}
		float damage = shooter.Damage * shooter.GetDamageModificator() * turns;
		if (target.GetArmorType() != Attributes.ArmorType.None)
		{
			float armor = target.Armor;
			damage *= 1.0f - (armor < 0.0f ? 0.0f : (armor > 1.0f ? 1.0f : armor));
		}
		float armorModifier = target.GetArmorModifier();
		if (armorModifier > 0.0f)
		{
			damage /= armorModifier;
		}
		return damage;
	}

	/// <summary>
	/// One value per target, in the order of the list, for one turn each.
	/// </summary>
	public float[] CalculateDamageToObjects(ShooterController shooter, List<ObvoNexGameObject> targets)
	{
		float[] result = new float[targets == null ? 0 : targets.Count];
		for (int i = 0; i < result.Length; i++)
		{
			result[i] = CalculateDamage(shooter, targets[i]);
		}
		return result;
	}
}
