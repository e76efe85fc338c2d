/*
 * Plain weapon settings, either set by hand or copied once from an ArmedObjectConfigurator. The
 * copying constructor reads the remote-aware getters, so the values reflect remote configuration
 * at that moment and do not follow later changes. The arrays are shared by reference.
 * DelayBetweenRounds becomes ReloadTime and OnShotDamage becomes Damage.
 */
using System;

public class WeaponConfigurator {

	public float AngularVelocity;

	public float FireRange;

	public float MinFireRange;

	public float AttentionRange;

	public float MinAttentionRange;
	
	public float ReloadTime;

	public float Damage;

	public int MaxShootsInRound = 1;

	public float DelayBetweenShootsInRound;

	public Attributes.BattleLayer[] reachableBattleLayers;
	public Attributes.WeaponType weaponType;
	public String[] hitPrefabsNames;

	public WeaponConfigurator() {}

	public WeaponConfigurator(ArmedObjectConfigurator source) {
		AngularVelocity = source.WeaponAngularVelocity;
		FireRange = source.FireRange;
		MinFireRange = source.MinFireRange;
		AttentionRange = source.AttentionRange;
		MinAttentionRange = source.MinAttentionRange;
		ReloadTime = source.DelayBetweenRounds;
		Damage = source.OnShotDamage;
		DelayBetweenShootsInRound = source.DelayBetweenShotsInRound;
		MaxShootsInRound = source.MaxShotsInRound;
		reachableBattleLayers = source.ReachableBattleLayers;
		weaponType = source.WeaponType;
		hitPrefabsNames = source.HitPrefabsNames;
	}

}
