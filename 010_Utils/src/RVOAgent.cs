/*
 * Moves one unit along a navigation path inside a fixed-step avoidance simulation. Each fixed
 * step, RVOPreFixedUpdate takes the movement provider's finished interpolation as FixedPosition,
 * then RVOFixedUpdate applies any deferred path reset, requests a new path when needed and steps
 * through the path corners, setting intermediateDestination and CurrentSpeed. The simulator reads
 * GetPrefVelocity, writes back SimulatedPosition and FixedVelocity, and CalculateEndParams hands
 * the step's target to the provider, while RVOUpdate interpolates the transform every frame. The
 * path, corner index and last distance and angle to the corner are shared state that each path
 * method resets together.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RVOAgent : MonoBehaviour
{
	/// <summary>
	/// Index into path of the corner last reached; -1 whenever there is no path.
	/// </summary>
	private int lastPassedCorner = -1;
	/// <summary>
	/// Fraction added on top of maxSpeed by MaxSpeed; 0 leaves the speed unchanged.
	/// </summary>
	[HideInInspector]
	private float speedModificator;
	[SerializeField]
	private float maxSpeed;
	[SerializeField]
	private float radius;
	[SerializeField]
	private float angularSpeed = 360;
	[SerializeField]
	private int priority = 50;
	/// <summary>
	/// Names the navigation layer for pathfinding and the simulator surface; "Air" makes Position
	/// sample the air instead of the terrain.
	/// </summary>
	[SerializeField]
	private string surfaceId = "0";
	/// <summary>
	/// Chooses the movement provider when RVO is off; "bezier" also sets the last flag passed to
	/// GetPath.
	/// </summary>
	[SerializeField]
	private string moveProviderID = "simple";

	/// <summary>
	/// Position at the start of the current fixed step, kept without the height sampling that
	/// Position applies.
	/// </summary>
	private Vector3 fixedPosition;
	private Vector3 simulatedPosition;
	private Vector3 destination;

	public float SpeedModificator
	{
		get { return speedModificator; }
		set { speedModificator = value; }
	}

	public float MaxSpeed
	{
		// Scales by the modifier: maxSpeed 5 with modifier 0.2 gives 5 + 1 = 6.
		get { return maxSpeed + speedModificator * maxSpeed; }
		set { maxSpeed = value; }
	}

	public float Radius
	{
		get { return radius; }
		set { radius = value; }
	}

	public float AngularSpeed
	{
		get { return angularSpeed; }
		set { angularSpeed = value; }
	}

	public int Priority
	{
		get { return priority; }
		set { priority = value; }
	}

	public string SurfaceId
	{
		get { return surfaceId; }
		set { surfaceId = value; }
	}

	public string MoveProviderID
	{
		get { return moveProviderID; }
		set { moveProviderID = value; }
	}

	public Vector3 FixedPosition
	{
		get { return fixedPosition; }
		set
		{
			fixedPosition = value;
			// Also writes the transform through Position, so the visible object is snapped onto
			// terrain or air while fixedPosition keeps the unsampled value.
			Position = FixedPosition;
		}
	}

	public Vector3 SimulatedPosition
	{
		get { return simulatedPosition; }
		set
		{
			// Rotation advances only on a real change, so writing the same value does not turn the
			// agent. The old simulated rotation must become previousRotation first, because
			// CalculateSimulatedRotation starts from previousRotation.
			if(value != simulatedPosition)
			{
				simulatedPosition = value;
				previousRotation = simulatedRotation;
				simulatedRotation = CalculateSimulatedRotation();
			}
		}
	}

	public Vector3 FixedVelocity { get; set; }

	public Vector3 Destination
	{
		get { return destination; }
		set
		{
			if (destination != value)
			{
				destination = value;
				// Dropping the path makes IsRepathNeeded true at the next fixed step.
				ClearPath();
			}
		}
	}

	public Vector3 Position
	{
		get { return transform.localPosition; }
		set
		{
			if (surfaceId.Equals("Air"))
			{
				value = BattleControllers.GetTerrainController().SamplePointOnAir(value);
			}
			else
			{
				value = BattleControllers.GetTerrainController().SamplePointOnTerrain(value);
			}
			transform.localPosition = value;
		}
	}


	public float CurrentSpeed { get; set; }

	public Quaternion WorldRotation
	{
		get
		{
			// One simulated step behind simulatedRotation.
			return previousRotation;
		}
	}

	private Vector3 intermediateDestination;
	private ZalranexPath path = null;

	/// <summary>
	/// Makes ProcessPathCorners choose a corner even when the agent is not at
	/// intermediateDestination.
	/// </summary>
	private bool hasNewPath = true;

	/// <summary>
	/// Snapshot from the last ProcessPathCorners call, used by IsRepathNeeded to detect moving or
	/// turning away from the corner.
	/// </summary>
	private float previousDistanceToCorner;
	private float previousAngleToCorner;
	private Quaternion previousRotation;
	private Quaternion simulatedRotation;

	private AudioObject tmpAudioObject;
	private Vector3 tmpPosition;
	private Quaternion tmpRotation;
	private MovementProviderBase movementProvider;

	/// <summary>
	/// Set when a reset is requested inside an obstacle; RVOFixedUpdate applies it later, a null
	/// destination meaning ClearPath.
	/// </summary>
	private bool hasPendingPathReset = false;
	private Vector3? pendingPathResetDestination = null;

	public MovementProviderBase MovementProvider
	{
		get
		{
			// Created on first access and kept. With RVO on, moveProviderID is ignored; an unknown
			// ID leaves the provider null, so the next access tries again.
			if(movementProvider == null)
			{
				if (ApplicationSettings.AllowRVO)
				{
					movementProvider = new MovementProviderRVO();
				}
				else
				{
					switch (moveProviderID)
					{
						case "simple":
							movementProvider = new MovementProviderSimple();
							break;
						case "track":
							movementProvider = new MovementProviderTrack();
							break;
						case "simple+":
							movementProvider = new MovementProviderSimplePlus();
							break;
						case "bezier":
							movementProvider = new MovementProviderBezier();
							break;
					}
				}
			}

			return movementProvider;
		}
	}

	private void Start()
	{
		// Unit configuration, when present, overrides the serialized speed values.
		Unit unit = GetComponent<Unit>();
		if (unit != null)
		{
			UnitConfigurator configurator = unit.UnitConfigurator;
			maxSpeed = configurator.MaxSpeed;
			angularSpeed = configurator.AngularSpeed;
		}
	}

	private void Awake()
	{

	}

	public void RVOPreFixedUpdate()
	{
		// The provider's end pose for the finished step becomes the fixed state; setting
		// FixedPosition also re-samples the transform height.
		MovementProvider.FinishInterpolation(ref tmpPosition, ref tmpRotation);
		FixedPosition = tmpPosition;
		transform.rotation = tmpRotation;
	}

	public void RVOFixedUpdate()
	{

		// A deferred reset runs before the repath check so that check sees the cleared path.
		if(hasPendingPathReset)
		{
			hasPendingPathReset = false;
			if(pendingPathResetDestination != null)
			{
				ResetPath(pendingPathResetDestination.Value);
			}
			else
			{
				ClearPath();
			}
		}

		if (IsRepathNeeded())
		{
			CalculateNewPath();
		}
	
		ProcessPathCorners();
	}

	public void CalculateEndParams(Vector3 velocity)
	{
		MovementProvider.CalculateEndParams(FixedPosition, SimulatedPosition, transform.rotation, velocity, AngularSpeed);
	}

	public void RVOUpdate()
	{
		// Starts from the current transform every frame, so the provider moves it step by step
		// toward the step's end pose.
		tmpPosition = transform.localPosition;
		tmpRotation = transform.rotation;
		MovementProvider.InterpolateMove(ref tmpPosition, ref tmpRotation, AngularSpeed);

		transform.localPosition = tmpPosition;
		transform.rotation = tmpRotation;
	}

	protected bool IsRepathNeeded()
	{
		if(IsInsideObstacle())
		{
			return false;
		}

		// A missing path always needs one. A path with corners never does; an empty one repaths
		// only if the agent got farther from, or turned further away from, intermediateDestination
		// since the last step.
		bool b = path == null;
		if (!b)
		{
			if (path.Length != 0)
			{
				return b;
			}
			
			float distance, angle;
			GetDirectionToPoint(FixedPosition, intermediateDestination, out distance, out angle);
			b = previousDistanceToCorner < distance || previousAngleToCorner < angle;
		}

		return b;
	}

	protected void ProcessPathCorners()
	{
		if (path == null)
		{
			return;
		}

		if (isAtPoint(intermediateDestination) || hasNewPath)
		{
			hasNewPath = false;

			if (path != null)
			{
				// The provider classifies the next four corners; type 3 means the next corner is
				// skipped as well, type 4 the next two.
				int typeOfPath = MovementProvider.PathPart(path.get(lastPassedCorner), path.get(lastPassedCorner + 1), path.get(lastPassedCorner + 2), path.get(lastPassedCorner + 3));

				// Skips the classified corners; otherwise moves one corner on and past any corners
				// the agent already stands on, e.g. from 0 with corner 1 at the agent's position
				// the index ends at 2.
				if (path.Length > 0 && lastPassedCorner < path.Length)
				{
					if (typeOfPath == 3)
					{
						lastPassedCorner += 2;
					}
					else if (typeOfPath == 4)
					{
						lastPassedCorner += 3;
					}
					else
					{
						++lastPassedCorner;
						while (lastPassedCorner < path.Length && isAtPoint(path[lastPassedCorner]))
						{
							++lastPassedCorner;
						}
					}
					if (lastPassedCorner < path.Length)
					{
						intermediateDestination = path[lastPassedCorner];
					}
					else
					{
						// Past the last corner the path is dropped and Destination itself becomes
						// the intermediate target.
						ResetPath(Destination);

						if (ApplicationSettings.EnableSounds && tmpAudioObject != null)
						{
							tmpAudioObject = null;
						}
					}
				}
				else if (path.Length == 0)
				{
					// An empty path is dropped, holding the agent where it is.
					ResetPath(FixedPosition);
				}

				MovementProvider.NextPathPoint(lastPassedCorner);
			}
		}

		// Speed and the distance and angle snapshot are refreshed every step, even when no corner
		// changed.
		CurrentSpeed = CalculateEvenSpeed(FixedPosition, intermediateDestination);
		GetDirectionToPoint(FixedPosition, intermediateDestination, out previousDistanceToCorner, out previousAngleToCorner);
	}

	protected void GetDirectionToPoint(Vector3 sourcePoint, Vector3 destPoint, out float distance, out float angle)
	{
		// Horizontal plane only; the angle, 0 to 180 degrees, is between the preferred velocity
		// and the direction to destPoint.
		sourcePoint = MathUtils.CheckHighPrecision(sourcePoint);
		destPoint = MathUtils.CheckHighPrecision(destPoint);

		sourcePoint.y = 0;
		destPoint.y = 0;

		Vector3 direction = destPoint - sourcePoint;
		distance = direction.magnitude;
		distance = MathUtils.CheckHighPrecision(distance);

		angle = Vector3.Angle(GetPrefVelocity().normalized, direction.normalized);
		angle = MathUtils.CheckHighPrecision(angle);
	}

	protected void CorrectCurrentPath(Vector3 src, Vector3 dest)
	{
		int count = 0;
		// Corners with a NaN x or z are removed: survivors are counted, then copied into a new
		// path only if any were dropped.
		for (int i = 0; i < path.Length; i++)
		{
			if ((float.IsNaN(path[i].x) || float.IsNaN(path[i].z)))
			{
				continue;
			}

			++count;
		}

		if(count != path.Length)
		{
			ZalranexPath buff = new ZalranexPath(count);

			int index = 0;
			for (int i = 0; i < path.Length; i++)
			{
				if ((float.IsNaN(path[i].x) || float.IsNaN(path[i].z)))
				{
					continue;
				}

				buff[index++] = path[i];
			}

			path = buff;
		}

		// With no usable corners the path is a straight line from src to dest at height 0;
		// otherwise dest is appended unless already last, so the path always ends at the
		// destination.
		if (path.Length == 0)
		{
			path = new ZalranexPath(2);

			src.y = 0;
			path[0] = src;
			dest.y = 0;
			path[1] = dest;
		}
		else if (path[path.Length - 1] != dest)
		{
			ZalranexPath buff = new ZalranexPath(path.Length + 1);
			path.CopyTo(buff);

			dest.y = 0;
			buff[path.Length] = dest;

			path = buff;
		}
	}

	protected void CalculateNewPath()
	{
		// At the destination nothing is computed, so an agent without a path stays idle although
		// IsRepathNeeded keeps returning true.
		if (isAtPoint(Destination))
		{
			return;
		}

		Vector3 src = FixedPosition;
		src.y = 0;
		Vector3 dest = Destination;
		dest.y = 0;

		path = ZalranexNavigation.Instance.GetNavigationForLayer(SurfaceId).GetPath(0, src, dest, radius, moveProviderID == "bezier");

		CorrectCurrentPath(src, dest);

		// Starting at corner 0 with hasNewPath set lets the next ProcessPathCorners move on from
		// the start corner.
		lastPassedCorner = 0;
		previousDistanceToCorner = float.MaxValue;
		previousAngleToCorner = float.MaxValue;

		MovementProvider.NewPath();

		hasNewPath = true;

		if (ApplicationSettings.EnableSounds)
		{
			tmpAudioObject = AudioController.Play("unit_move", transform);
		}
	}

	protected float CalculateEvenSpeed(Vector3 sourcePoint, Vector3 destPoint)
	{
		sourcePoint = MathUtils.CheckHighPrecision(sourcePoint);
		destPoint = MathUtils.CheckHighPrecision(destPoint);

		sourcePoint.y = 0;
		destPoint.y = 0;

		float deltaTime = RVOSimulator.Instance.GetSimulationDeltaTime();
		float distance = Vector3.Distance(destPoint, sourcePoint);
		distance = MathUtils.CheckHighPrecision(distance);
		
		// Splits the distance into whole simulation steps so the agent lands exactly on the point.
		// With distance 10, MaxSpeed 4 and deltaTime 0.5, one step covers 2, stepsCount is (int)(5
		// + 1) = 6 and speed is 10 / 6 / 0.5 ≈ 3.33, below MaxSpeed. Distances under Precision
		// give speed 0.
		int stepsCount = 1;
		if (distance >= MathUtils.Precision)
		{
			stepsCount = (int)((distance / (MaxSpeed * deltaTime)) + 1);
		}
		else
		{
			distance = 0f;
		}

		float speed = stepsCount > 0 ? distance / stepsCount / deltaTime : 0f;
		return speed;
	}

	protected bool IsInsideObstacle()
	{
		return false;
	}

	/// <summary>
	/// Unlike ClearPath, also aims intermediateDestination at the given position. MinValue in the
	/// snapshot means any measured distance exceeds it.
	/// </summary>
	protected void ResetPath(Vector3 pathLessDestination)
	{
		if(!IsInsideObstacle())
		{
			intermediateDestination = pathLessDestination;
			path = null;
			lastPassedCorner = -1;
			previousAngleToCorner = previousDistanceToCorner = float.MinValue;
		}
		else
		{
			hasPendingPathReset = true;
			pendingPathResetDestination = pathLessDestination;
		}
	}

	public void ClearPath()
	{
		if(!IsInsideObstacle())
		{
			path = null;
			lastPassedCorner = -1;
			previousAngleToCorner = previousDistanceToCorner = float.MinValue;
		}
		else
		{
			hasPendingPathReset = true;
			pendingPathResetDestination = null;
		}
	}

	public Vector3 GetPrefVelocity()
	{
		// Zero at the final Destination; otherwise the horizontal unit direction to
		// intermediateDestination times CurrentSpeed.
		Vector3 prefVelocity = Vector3.zero;
		if (!isAtPoint(Destination))
		{
			prefVelocity = intermediateDestination - FixedPosition;
			prefVelocity.y = 0;
			prefVelocity.Normalize();
			prefVelocity *= CurrentSpeed;
		}

		return MathUtils.CheckHighPrecision(prefVelocity);
	}

	public bool isAtPoint(Vector3 point)
	{
		Vector3 localPosition = FixedPosition;
		point.y = 0;
		localPosition.y = 0;

		// Arrival is horizontal distance below Precision; height is ignored.
		return MathUtils.CheckHighPrecision(Vector3.Distance(point, localPosition)) < MathUtils.Precision;
	}

	protected void OnEnable()
	{
		// Registers, snaps to the sampled position and stops; a Destination equal to the current
		// position leaves no path and nothing to reach.
		RVOSimulator.Instance.RegisterAgent(this);
		FixedPosition = Position;
		SimulatedPosition = FixedPosition;
		FixedVelocity = Vector3.zero;
		CurrentSpeed = 0;

		ResetPath(FixedPosition);
		Destination = FixedPosition;

		tmpPosition = new Vector3();
		tmpRotation = new Quaternion();

		tmpAudioObject = null;
	}

	protected void OnDisable()
	{

		// The simulator may already be destroyed, so Instance can be null here.
		if (RVOSimulator.Instance != null)
		{
			RVOSimulator.Instance.UnregisterAgent(this);
		}

		ResetPath(FixedPosition);
		Destination = FixedPosition;

		tmpAudioObject = null;
	}

	public RVOAgentLogger GetLogger()
	{
		return new RVOAgentLogger(this);
	}

	public class RVOAgentLogger
	{
		/// <summary>
		/// Weak so a logger does not keep the agent alive; Agent is null once the agent is
		/// collected.
		/// </summary>
		private WeakReference agentRef;

		public RVOAgentLogger(RVOAgent agent)
		{
			agentRef = new WeakReference(agent);
		}

		private RVOAgent Agent
		{
			get
			{
				return agentRef.Target as RVOAgent;
			}
		}

		public void DrawPath()
		{
			RVOAgent agent = Agent;

			if(agent.path != null)
			{
				DebugExtension.DrawPolyLine(agent.path);
			}
		}

		public void LogDestination()
		{
		}

		public void LogIntermediateDestantion()
		{
		}

		public void DrawDestination()
		{
		}

		public void DrawIntermediateDestination()
		{
		}
	}

	/// <summary>
	/// Teleports: equal fixed and simulated positions leave the rotation unchanged, the provider is
	/// moved too, and the path is dropped with the agent holding in place.
	/// </summary>
	public void ForcePosition(Vector3 position)
	{
		FixedPosition = position;
		SimulatedPosition = FixedPosition;
		MovementProvider.ForcePosition(FixedPosition);
		ResetPath(FixedPosition);
	}

	public void ForceRotation(Vector3 eulerAngles)
	{
	}

	public bool CanDestinationBeReached
	{
		get
		{
			// Reading this may run pathfinding; it then reports whether a path exists, so an agent
			// already at its destination without a path reads false.
			bool result = false;
			if (IsRepathNeeded())
			{
				CalculateNewPath();
			}

			if(path != null)
			{
				result = true;
			}

			return result;
		}
	}

	public Vector3? FinalPathPoint
	{
		get
		{
			// May compute a path first; gives the last corner, which CorrectCurrentPath makes the
			// flattened destination, or null without a path.
			Vector3? point = null;
			if (IsRepathNeeded())
			{
				CalculateNewPath();
			}
	
			if (path != null)
			{
				if (path != null && path.Length > 0)
				{
					point = path[path.Length - 1];
				}
				else
				{
					DebugExtension.Log("Problems with path");
				}
			}

			return point;
		}
	}

	public void UpdateAgentWithObject()
	{
		// Pulls the pose from the transform into the agent and provider; both rotations get the
		// same value, so no turn is pending.
		Transform transform = base.transform;
		FixedPosition = transform.localPosition;
		SimulatedPosition = FixedPosition;
		MovementProvider.ForcePosition(FixedPosition);

		previousRotation = transform.rotation;
		simulatedRotation = previousRotation;
		MovementProvider.ForceRotation(previousRotation);
    }

	private Quaternion CalculateSimulatedRotation()
	{
		// Yaw toward the step's movement. Vector3.Angle gives 0 to 180 degrees from forward, so
		// leftward directions are mirrored: (-1, 0, 0) gives 90, made 270. Pitch and roll stay
		// from previousRotation, and each turn is capped at AngularSpeed times the fixed delta,
		// e.g. 360 × 0.02 = 7.2 degrees.
		Vector3 direction = SimulatedPosition - FixedPosition;
		float magnitude = direction.magnitude;
		magnitude = MathUtils.CheckHighPrecision(magnitude);

		Quaternion rotation = previousRotation;
		if (magnitude > 0)
		{
			direction.Normalize();
			float angle = Vector3.Angle(Vector3.forward, direction);
			angle = MathUtils.CheckHighPrecision(angle);
			
			if(direction.x < 0)
			{
				angle = 360 - angle;
			}


			Vector3 euleAngles = MathUtils.CheckHighPrecision(previousRotation.eulerAngles);
			Quaternion endRotation = MathUtils.CheckHighPrecision(Quaternion.Euler(euleAngles.x, angle, euleAngles.z));

			rotation = MathUtils.CheckHighPrecision(Quaternion.RotateTowards(previousRotation, endRotation, AngularSpeed * Time.fixedDeltaTime));
		}

		return rotation;
	}
}
