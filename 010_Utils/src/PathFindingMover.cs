/*
 * Abstract Mover base shared by pathfinding movers; it adds nothing itself.
 */
using UnityEngine;

public abstract class PathFindingMover : Mover
{
    #region Construction
	
	protected PathFindingMover()
    {
	}

	#endregion
}
