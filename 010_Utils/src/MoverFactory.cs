/*
 * Builds a new mover for a requested Type by exact type comparison, so only the listed types are
 * accepted; any other type, including unlisted subclasses, throws NotImplementedException. The
 * static helpers create one fresh instance per call and can also be used directly.
 */
using System;

public class MoverFactory
{
	public static Mover CreateWithType(Type typeToCreate)
	{
        if (typeToCreate == typeof(DoNothingMover))
        {
            return DoNothingMover();
        }
		
		// A PathFindingMover request returns an RVOMover as the concrete pathfinding mover.
		if (typeToCreate == typeof(PathFindingMover))
		{
			return PathFindingMover();
		}
		
		if (typeToCreate == typeof(FreeFallMover))
		{
			return FreeFallMover();
		}

		if (typeToCreate == typeof(LinerMotionMover))
		{
			return LinerMotionMover();
		}

		if (typeToCreate == typeof(SimpleFollowerMover))
		{
			return SimpleFollowerMover();
		}

		if (typeToCreate == typeof(WaitForDelayMover))
		{
			return WaitForDelayMover();
		}
		
		if (typeToCreate == typeof(BallisticTrajectoryMover))
		{
			return BallisticTrajectoryMover();
		}
		
		if (typeToCreate == typeof(SupportDroneMover))
		{
			return SupportDroneMover();
		}
		
		if (typeToCreate == typeof(NavMeshObstacleMover))
		{
			return NavMeshObstacleMover();
		}
		
		if (typeToCreate == typeof(BombFallMover))
		{
			return BombFallMover();
		}

		if (typeToCreate == typeof(BomberMover))
		{
			return BomberMover();
		}

		// FighterMover and DivingMover come back unconfigured, so callers still set dive
		// parameters, or speed and direction, before use.
		if (typeToCreate == typeof(FighterMover)) 
		{
			return FighterMover();
		}

		if (typeToCreate == typeof(DivingMover)) 
		{
			return DivingMover();
		}

		// Reached for any type without a branch above, including null.
		throw new NotImplementedException("Unable to create object of type + " + typeToCreate);
	}

	public static DoNothingMover DoNothingMover()
	{
        return new DoNothingMover();
	}

	public static PathFindingMover PathFindingMover()
	{
		return new RVOMover();
	}

	/// <summary>
	/// Uses the default gravity multiplier of 1.
	/// </summary>
	public static FreeFallMover FreeFallMover()
	{
		return new FreeFallMover();
	}

	public static LinerMotionMover LinerMotionMover()
	{
		// The returned mover has zero acceleration and zero maximum velocity until its setters are
		// called.
		return new LinerMotionMover();
	}

	public static SimpleFollowerMover SimpleFollowerMover()
	{
		return new SimpleFollowerMover();
	}

	public static WaitForDelayMover WaitForDelayMover()
	{
		return new WaitForDelayMover();
	}
	
	public static BallisticTrajectoryMover BallisticTrajectoryMover()
	{
		return new BallisticTrajectoryMover();
	}
		
	public static SupportDroneMover SupportDroneMover()
	{
		return new SupportDroneMover();
	}
	
	public static NavMeshObstacleMover NavMeshObstacleMover()
	{
		return new NavMeshObstacleMover();
	}
	
	public static BombFallMover BombFallMover()
	{
		return new BombFallMover();
	}
	
	public static BomberMover BomberMover()
	{
		return new BomberMover();
	}
	
	public static FighterMover FighterMover()
	{
		return new FighterMover();
	}

	public static DivingMover DivingMover()
	{
		return new DivingMover();
	}

}
