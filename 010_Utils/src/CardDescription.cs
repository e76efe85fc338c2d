/*
 * Holds one card's editable data: cost, texts, sprites, rarity, phase and targeting, plus
 * references to filter and action scripts and to lists of area and object effects. It also runs in
 * edit mode.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class CardDescription : MonoBehaviour
{
	public enum Type
	{
		Command,
		Strike,
		Reinforcement
	}

	public enum Rarity
	{
		Novice,
		Veteran,
		Leader,
		Elite,
	}

	public enum ZoneType
	{
		Friend,
		Enemy
	}

	public enum Focus
	{
		Auto,
		OnZone,
		OnPoint,
		OnUnit,
		GlobalTimeBomb
	}

	/// <summary>
	/// Fixes OnZone as the focus constant named Card.
	/// </summary>
	public static class TargetFocusType { public const Focus Card = Focus.OnZone; }

	public enum HudEffect
	{
		Default,
		Money,
		MoneyX2,

		/// <summary>
		/// The explicit values continue the implicit sequence, so Default through NoPhase are 0 to
		/// 3; the members from noPhase1 onward jump to separate numbered blocks.
		/// </summary>
		NoPhase = 3,

		AddAttack = 4,
		Bomber = 5,
		FreeCost = 6,
		Delivery = 7,
		Laser = 8,
		MineField = 9,
		Napalm = 10,
		Repair = 11,
		RocketStrike = 12,
		Shield = 13,
		Stop = 14,
		TacticalAbility = 15,
		TacticalStrike = 16,
		PhaseUp = 17,
		noPhase1 = 2000,
		noPhase2 = 2001,
		noPhase3 = 2002,

		PhaseUp12 = 2003, 
		PhaseUp23 = 2004, 
		noEffect = 5000
	}

	[HideInInspector]
	public string id;
	public int cost;
	[HideInInspector]
	public DictionaryOfMoneyAndInt costOfSales;
	public float scriptResponseTime;
	public string cardNameId;
	public string textId;
	public string cardTypeId;
	public Focus TargetFocus;
	
	public Rarity rarity;
	
	public ZoneType zoneType;

	public Sprite bigSprite;
	public Sprite smallSprite;
	public Sprite historySprite;

	public Type cardType;
	public HudEffect hudEffect;
	/// <summary>
	/// The Range attribute limits only inspector input to 1–3; code can still assign other values.
	/// </summary>
	[Range(1, 3)]
	public int phase = 1;
	
	public bool hideInLibrary;

	[HideInInspector]
	public BaseFilterScript filterScript;
	[HideInInspector]
	public BaseActionScript actionScript;
	[HideInInspector]
	public EffectDescription[] areaEffects;
	[HideInInspector]
	public EffectDescription[] objectEffects;
	[HideInInspector]
	public Dictionary<string, object> tokens { get { return actionScript.GetTokens(); } }

	[Serializable]
	public class EffectDescription
	{
		public float startDelay;
		public float duration;
		public float radius;
		public string effectTypeName;

		public System.Type GetEffectType()
		{
			// Resolves the stored name with Type.GetType, which returns null when no type of that
			// name is found.
			return System.Type.GetType(effectTypeName);
		}
	}
}
