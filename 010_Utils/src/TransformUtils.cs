/*
 * Replaces one Euler angle of a transform, local or world, by reading all three, changing the one
 * the axis names and writing them back.
 */
using UnityEngine;

/// <summary>
/// Sets one Euler angle of a transform's rotation, keeping the other two.
/// </summary>
public static class TransformUtils
{
	public static void SetLocalRotationAroundAxis(Transform transform, float angle, MathUtils.CartesianAxis axis)
	{
		transform.localEulerAngles = WithAngle(transform.localEulerAngles, angle, axis);
	}

	public static void SetRotationAroundAxis(Transform transform, float angle, MathUtils.CartesianAxis axis)
	{
		transform.eulerAngles = WithAngle(transform.eulerAngles, angle, axis);
	}

	/// <summary>
	/// euler is a struct copy, and an axis other than X, Y or Z returns it unchanged.
	/// </summary>
	private static Vector3 WithAngle(Vector3 euler, float angle, MathUtils.CartesianAxis axis)
	{
		switch (axis)
		{
			case MathUtils.CartesianAxis.X: euler.x = angle; break;
			case MathUtils.CartesianAxis.Y: euler.y = angle; break;
			case MathUtils.CartesianAxis.Z: euler.z = angle; break;
		}
		return euler;
	}
}
