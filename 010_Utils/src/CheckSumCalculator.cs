/*
 * Builds a text snapshot of simulation object states. Init registers a formatter per object type
 * and must run before any checksum call. CalculateCheckSumFor picks the first registered type the
 * object is assignable to and falls back to a position-only format. The list overload joins the
 * entries of active, included objects. Each entry reads like Type[id](pos:x;y;z;...) followed by
 * type-specific fields such as health, rotation or progress.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Assets.Scripts.Logic.Battle.TowerDefense.Controlled.Weaponry;

public static class CheckSumCalculator
{

	private delegate string CheckSumCalculatorDelegate(ObvoNexGameObject sgo);
	private static Dictionary<Type, CheckSumCalculatorDelegate> checkSumCalculators;

	private static float Pow(float x, int p)
	{
		float result = 1;
		for (int i = 0; i < p; ++i)
			result *= x;
		return result;
	}

    static float FloorToDigit(float x, int digit)
	{
		return x;
	}

	public static void Init()
	{
		// Recreated on each call, so calling Init twice does not hit duplicate-key errors.
		checkSumCalculators = new Dictionary<Type, CheckSumCalculatorDelegate>();
		checkSumCalculators.Add(typeof(Projectile), CalculateCheckSumForProjectile);
		checkSumCalculators.Add(typeof(Unit), CalculateCheckSumForUnit);
		checkSumCalculators.Add(typeof(ControlPointObject), CalculateCheckSumForControlPoint);
		checkSumCalculators.Add(typeof(StaticGameObject), CalculateCheckSumForBuilding);
	}

	public static void Deinit()
	{
		// After this, CalculateCheckSumFor throws until Init runs again.
		checkSumCalculators = null;
	}
	private static string CalculateCheckSumForUnit(ObvoNexGameObject sgo)
	{
		// This is the runtime class name, so subclasses print their own name.
		string type = sgo.GetType().Name;
		int id = sgo.GetId();
		Vector3 position = sgo.GetSimulationPosition();
		Vector3 rotation = sgo.GetSimulationRotation().eulerAngles;
		float health = sgo.Health;
		var unit = sgo as Unit;

		// Weapon slot 0; when it is absent the entry leaves out the weapon fields.
		var MainWC = unit.GetWeaponController(0);
		

		if (MainWC != null)
		{ 
		
			float WR_H = MainWC.GetRotation(MathUtils.CartesianAxis.X);
			float WR_V = MainWC.GetRotation(MathUtils.CartesianAxis.Y);

            // Magnitudes below MathUtils.Precision snap to 0, so tiny residues and their sign
            // (-1E-07 against 0) don't change the text.
            if (Mathf.Abs(WR_H) < MathUtils.Precision)
                WR_H = 0;

            if (Mathf.Abs(WR_V) < MathUtils.Precision)
                WR_V = 0;

			float WR_TH = MainWC.GetTargetRotation(MathUtils.CartesianAxis.X);
			float WR_TV = MainWC.GetTargetRotation(MathUtils.CartesianAxis.Y);

            if (Mathf.Abs(WR_TH) < MathUtils.Precision)
                WR_TH = 0;

            if (Mathf.Abs(WR_TV) < MathUtils.Precision)
                WR_TV = 0;

			// Example entry: Unit[7](pos:1;0;2;rot:0;90;0;h:100;wrot:0;15;wrotT:0;20).
			return type + "[" + id + "]" +
				"(pos:" + FloorToDigit(position.x, 3) + ";" + FloorToDigit(position.y, 3) + ";" + FloorToDigit(position.z, 3) +
				";rot:" + FloorToDigit(rotation.x, 3) + ";" + FloorToDigit(rotation.y, 3) + ";" + FloorToDigit(rotation.z, 3) +
				";h:" + health + ";wrot:" + FloorToDigit(WR_H, 3) + ";" + FloorToDigit(WR_V, 3) +
				";wrotT:" + FloorToDigit(WR_TH, 3) + ";" + FloorToDigit(WR_TV, 3) + ")";
		}

		return type + "[" + id + "]" +
				"(pos:" + FloorToDigit(position.x, 3) + ";" + FloorToDigit(position.y, 3) + ";" + FloorToDigit(position.z, 3) +
				";rot:" + FloorToDigit(rotation.x, 3) + ";" + FloorToDigit(rotation.y, 3) + ";" + FloorToDigit(rotation.z, 3) +
				";h:" + health + ")";
	}

	private static string CalculateCheckSumForBuilding(ObvoNexGameObject sgo)
	{
		string type = sgo.GetType().Name;
		int id = sgo.GetId();
		Vector3 position = sgo.GetSimulationPosition();
		Vector3 rotation = sgo.GetSimulationRotation().eulerAngles;
		float health = sgo.Health;
		var building = sgo as BuildingObject;
		float constructionProgress = building.RelativeBuildProgress;
		return type + "[" + id + "]" +
			"(pos:" + FloorToDigit(position.x, 3) + ";" + FloorToDigit(position.y, 3) + ";" + FloorToDigit(position.z, 3) +
				";rot:" + FloorToDigit(rotation.x, 3) + ";" + FloorToDigit(rotation.y, 3) + ";" + FloorToDigit(rotation.z, 3) + 
				";h:" + health + ";bp:" + constructionProgress + ")";
	}

	private static string CalculateCheckSumForControlPoint(ObvoNexGameObject sgo)
	{
		string type = sgo.GetType().Name;
		int id = sgo.GetId();
		Vector3 position = sgo.GetSimulationPosition();
		float health = sgo.Health;
		var point = sgo as ControlPointObject;
		// The owner is written by its id, so GetOwner must return an object here.
		int owner = point.GetOwner().GetId();
		float captureProgress = point.RelativeCaptureProgress;
		return type + "[" + id + "]" +
			"(pos:" + FloorToDigit(position.x, 3) + ";" + FloorToDigit(position.y, 3) + ";" + FloorToDigit(position.z, 3) +
			";h:" + health + ";o:" + owner + ";cp:" + captureProgress + ")";
	}

	private static string CalculateCheckSumForProjectile(ObvoNexGameObject sgo)
	{
		string type = sgo.GetType().Name;
		int id = sgo.GetId();
		Vector3 position = sgo.GetSimulationPosition();
		// Projectiles record only type, id and position.
		return type + "[" + id + "]" + 
			"(pos:" + FloorToDigit(position.x, 3) + ";" + FloorToDigit(position.y, 3) + ";" + FloorToDigit(position.z, 3) + ")";
	}

	private static string CalculateCheckSumForObject(ObvoNexGameObject sgo)
	{
		string type = sgo.GetType().Name;
		int id = sgo.GetId();
		Vector3 position = sgo.GetSimulationPosition();
		return type + "[" + id + "]" + 
			"(pos:" + FloorToDigit(position.x, 3) + ";" + FloorToDigit(position.y, 3) + ";" + FloorToDigit(position.z, 3) +")"; 
	}

	public static string CalculateCheckSumFor(ObvoNexGameObject sgo)
	{
		string checkSum = null;
		// Only the first matching key is used; if several registered types fit, which one wins
		// depends on dictionary enumeration order.
		foreach (System.Type type in checkSumCalculators.Keys)
		{
			if (type.IsAssignableFrom(sgo.GetType()))
			{
				checkSum = checkSumCalculators[type](sgo);
				break;
			}
		}
		if (checkSum == null)
		{
			checkSum = CalculateCheckSumForObject(sgo);
		}
		return checkSum;
	}

	public static string CalculateCheckSumFor(IList<ObvoNexGameObject> objects)
	{
		StringBuilder result = new StringBuilder();

		// Skips objects that opt out or whose GameObject is itself inactive; activeSelf ignores
		// the parents.
		foreach (var o in objects)
			if (o.IncludeInCheckSum && o.gameObject.activeSelf)
			{
				result.Append(CalculateCheckSumFor(o));
				// Each entry, the last included, ends with "; "; an empty or fully skipped list
				// gives an empty string.
				result.Append("; ");
			}

		return result.ToString();
	}
}
