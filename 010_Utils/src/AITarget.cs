/*
 * Passes its condition when Random.value, drawn on each check, is at most probability.
 */
using UnityEngine;

public class AITarget
{
	public enum Type
	{
		Default,
		Object,
		Area
	}

	public AITarget()
	{
		TargetType = Type.Default;
	}

	public AITarget(ObvoNexGameObject obj)
	{
		TargetType = Type.Object;
		TargetObject = obj;
	}

	public AITarget(Vector3 areaCenter)
	{
		TargetType = Type.Area;
		TargetAreaCenter = areaCenter;
	}

	/// <summary>
	/// Check this first: TargetObject is filled only for Object, and TargetAreaCenter only for
	/// Area.
	/// </summary>
	public Type TargetType
	{
		get;
		private set;
	}

	public ObvoNexGameObject TargetObject
	{
		get;
		private set;
	}

	public Vector3 TargetAreaCenter
	{
		get;
		private set;
	}
}
