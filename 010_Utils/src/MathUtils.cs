using System;
using UnityEngine;

/// <summary>
/// Math helpers for the battle simulation. The Check*Precision methods round values to a fixed
/// grid so that peers computing the same step get identical numbers.
/// </summary>
public static class MathUtils
{
	/// <summary>
	/// Axes; the different spellings used across the code are the same axis. NX is the axis
	/// WeaponController keeps its pitch rotator on, and it is the X axis.
	/// </summary>
	public enum CartesianAxis
	{
		X, Y, Z,
		X_AXIS = X, X_Axis = X, NX = X,
		Y_AXIS = Y, Y_Axis = Y,
		Z_Axis = Z, ZAxis = Z
	}

	public enum CartesianPlane { XZ, XY }

	/// <summary>
	/// A local frame for trajectory math: origin zero, and the rotations (first about Y, then
	/// about Z) that bring a world direction onto the local +X axis, with their inverses.
	/// </summary>
	public class CoordinateSystemProperties
	{
		public Vector3 zero;
		public Quaternion sysRotAroundY = Quaternion.identity;
		public Quaternion sysRotAroundZ = Quaternion.identity;
		public Quaternion invSysRotAroundY = Quaternion.identity;
		public Quaternion invSysRotAroundZ = Quaternion.identity;
	}

	/// <summary>
	/// Values closer than this are treated as equal; also the grid step of CheckPrecision.
	/// </summary>
	public const float Precision = 0.01f;
	private const float HighPrecision = 0.0001f;

	public const float Infinity = float.PositiveInfinity;
	public const float NegativeInfinity = float.NegativeInfinity;

	private static float Round(float value, float step)
	{
		return (float)(Math.Round(value / (double)step) * step);
	}

	/// <summary>
	/// Rounds to the Precision grid, e.g. 0.004 gives 0 and 1.237 gives 1.24.
	/// </summary>
	public static float CheckPrecision(float value)
	{
		return Round(value, Precision);
	}

	public static float CheckHighPrecision(float value)
	{
		return Round(value, HighPrecision);
	}

	public static Vector3 CheckHighPrecision(Vector3 v)
	{
		return new Vector3(CheckHighPrecision(v.x), CheckHighPrecision(v.y), CheckHighPrecision(v.z));
	}

	public static Quaternion CheckHighPrecision(Quaternion q)
	{
		return new Quaternion(CheckHighPrecision(q.x), CheckHighPrecision(q.y), CheckHighPrecision(q.z), CheckHighPrecision(q.w));
	}

	/// <summary>
	/// Distance between the projections of a and b on the plane (XZ by default, ignoring height).
	/// </summary>
	public static float DistanceInPlane(Vector3 a, Vector3 b, CartesianPlane plane = CartesianPlane.XZ)
	{
		switch (plane)
		{
			case CartesianPlane.XY:
				return new Vector2(a.x - b.x, a.y - b.y).magnitude;
			default:
				return new Vector2(a.x - b.x, a.z - b.z).magnitude;
		}
	}

	/// <summary>
	/// Maps an angle in degrees into [0, 360).
	/// </summary>
	public static float SimpifyAngle(float angle)
	{
		angle %= 360f;
		return angle < 0f ? angle + 360f : angle;
	}

	/// <summary>
	/// A uniformly random value in [value - scatter, value + scatter].
	/// </summary>
	public static float GetScatteredRand(float value, float scatter)
	{
		return UnityEngine.Random.Range(value - scatter, value + scatter);
	}

	/// <summary>
	/// The y at x of the straight line through p1 and p2 (extrapolated outside them); p1.y when
	/// the line is vertical.
	/// </summary>
	public static float GetLinearValue(float x, Vector2 p1, Vector2 p2)
	{
		if (p2.x == p1.x)
			return p1.y;
		return p1.y + (x - p1.x) * (p2.y - p1.y) / (p2.x - p1.x);
	}

	/// <summary>
	/// True when (x, y) lies inside or on the circle of the given radius around (cx, cy).
	/// </summary>
	public static bool IsPointInCircle(float x, float y, float cx, float cy, float radius)
	{
		float dx = x - cx, dy = y - cy;
		return dx * dx + dy * dy <= radius * radius;
	}

	/// <summary>
	/// A world point in the 2D plane of the frame: local x along the frame's +X, local y up.
	/// </summary>
	public static Vector2 GetPointIn2D(Vector3 point, CoordinateSystemProperties props)
	{
		Vector3 local = props.sysRotAroundZ * (props.sysRotAroundY * (point - props.zero));
		return new Vector2(local.x, local.y);
	}

	/// <summary>
	/// Coefficients (a, b, c) of y = a*x*x + b*x + c through three points with different x.
	/// </summary>
	public static Vector3 GetParabolaCoefficients(Vector2 p1, Vector2 p2, Vector2 p3)
	{
		float d = (p1.x - p2.x) * (p1.x - p3.x) * (p2.x - p3.x);
		float a = (p3.x * (p2.y - p1.y) + p2.x * (p1.y - p3.y) + p1.x * (p3.y - p2.y)) / d;
		float b = (p3.x * p3.x * (p1.y - p2.y) + p2.x * p2.x * (p3.y - p1.y) + p1.x * p1.x * (p2.y - p3.y)) / d;
		float c = (p2.x * p3.x * (p2.x - p3.x) * p1.y + p3.x * p1.x * (p3.x - p1.x) * p2.y + p1.x * p2.x * (p1.x - p2.x) * p3.y) / d;
		return new Vector3(a, b, c);
	}

	/// <summary>
	/// Coefficients (a, b, c) of the parabola through start and end that leaves start at
	/// angleDegrees above the x axis.
	/// </summary>
	public static Vector3 GetParabolaCoefficients(Vector2 start, Vector2 end, float angleDegrees)
	{
		float k = Mathf.Tan(angleDegrees * Mathf.Deg2Rad);
		float dx = end.x - start.x;
		float a = dx == 0f ? 0f : (end.y - start.y - k * dx) / (dx * dx);
		return new Vector3(a, k - 2f * a * start.x, start.y - k * start.x + a * start.x * start.x);
	}

	/// <summary>
	/// Lifts a point onto the parabola: its local x is kept, its local y is taken from the curve,
	/// and the result goes back to world space.
	/// </summary>
	public static Vector3 GetPointOnParabola(Vector3 point, Vector3 coefficients, CoordinateSystemProperties props)
	{
		float x = GetPointIn2D(point, props).x;
		float y = coefficients.x * x * x + coefficients.y * x + coefficients.z;
		return props.invSysRotAroundY * (props.invSysRotAroundZ * new Vector3(x, y, 0f)) + props.zero;
	}
}
