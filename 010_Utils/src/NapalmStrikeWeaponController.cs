/*
 * Applies area damage over time. Each physics step deals Damage × fixedDeltaTime to every target
 * listed by the passive scanner. Each survivor that has an effects object then gets every
 * configured victim effect activated. Setting FireRange also resizes the scanner, so the damage
 * area follows the range.
 */
using System.Collections.Generic;
using UnityEngine;

public class NapalmStrikeWeaponController : WeaponController
{
	private CardDescription.EffectDescription[] effectsForVictim;

	public CardDescription.EffectDescription[] EffectsForVictim
	{
		get
		{
			return effectsForVictim;
		}
		set
		{
			effectsForVictim = value;
		}
	}

	public NapalmStrikeWeaponController()
	{
	}

	public override void SetComponents(GoComponentsContainer components)
	{
		ownerComponents = components;
		this.ReplaceShooterController<NapalmStrikeShooterController>();
		this.ReplaceTargetScanner<PassiveTargetScanner>();
	}

	public override void FixedUpdate()
	{
		PassiveTargetScanner passiveTargetScanner = scanner as PassiveTargetScanner;
		List<ObvoNexGameObject> targetsList = passiveTargetScanner.GetTargetsList();
		// Damage is a per-second rate. For example, 50 with a fixedDeltaTime of 0.02 gives 1 per
		// step.
		float num = Damage * Time.fixedDeltaTime;
		foreach (ObvoNexGameObject item in targetsList)
		{
			item.TakeDamage(num, null, OwnCardId);
			if (!item.IsAlive())
			{
				// Targets killed by this step's damage receive no effects.
				continue;
			}
			ObjectEffectsParentObject objectEffects = item.GetObjectEffects();
			if (objectEffects == null || effectsForVictim == null)
			{
				continue;
			}
			CardDescription.EffectDescription[] array = effectsForVictim;
			foreach (CardDescription.EffectDescription effectDescription in array)
			{
				// Effects are reactivated on every physics step for as long as the target stays in
				// the area.
				objectEffects.ActivateEffect(effectDescription.GetEffectType(), effectDescription.startDelay, effectDescription.duration, effectDescription.radius);
			}
		}
	}

	public override void Update()
	{
	}

	public override float FireRange
	{
		get
		{
			return base.FireRange;
		}
		set
		{
			base.FireRange = value;
			// The scanner must already exist, so FireRange can only be set after SetComponents.
			scanner.SetScanningRange(value);
		}
	}
}
