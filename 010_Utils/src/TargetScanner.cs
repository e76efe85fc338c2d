/*
 * Chooses and drops attack targets for a weapon controller on each physics step. FixedUpdate first
 * checks whether the current target should be lost, which happens only in the Track state. It then
 * scans every opposing player's map objects and gives the highest-priority reachable, visible one
 * to the controller if the controller has no target. The controller is held weakly and must be set
 * with SetOwner before FixedUpdate runs. SetComponents binds a weapon collider chosen by
 * ColliderIndex, and the scanning-range methods forward to that collider.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class TargetScanner
{
    /// <summary>
    /// Seek is the initial state. Only Track enables the target-loss checks in ProcessTargetLost,
    /// and EnableSeek(false) is the shown way to reach Track.
    /// </summary>
    protected enum State
    {
        Seek,
        Track
    }

    /// <summary>
    /// Weak reference, so the scanner does not keep its weapon controller alive. GetOwner yields
    /// null once the controller has been collected.
    /// </summary>
    private WeakReference ownerRef;
    protected State state;
    protected bool targetCanBeLostByDistance;

    protected List<ObvoNexGameObject> neighbors;
    protected WeaponCollider weaponCollider;

    public TargetScanner()
    {
        targetCanBeLostByDistance = true;
        EnableSeek(true);
        

        neighbors = new List<ObvoNexGameObject>();
    }

    private int reachableBattleLayersMask;

    public int ReachableBattleLayersMask
    {
        get { return reachableBattleLayersMask; }
        set { reachableBattleLayersMask = value; }
    }

    public void SetOwner(WeaponController owner)
    {
        ownerRef = new WeakReference(owner);
    }

    protected WeaponController GetOwner()
    {
        return ownerRef.Target as WeaponController;
    }

    /// <summary>
    /// Only unit containers are accepted; any other container throws. ColliderIndex must be
    /// assigned before this call, because it selects which of the container's weapon colliders this
    /// scanner binds and initializes.
    /// </summary>
    public virtual void SetComponents(GoComponentsContainer ownerComponents)
    {
        DgoComponentsContainer dgoOwnerContainer = ownerComponents as DgoComponentsContainer;
        if (dgoOwnerContainer == null)
        {
            throw new NullReferenceException("The owner of common target scanner should be Unit");
        }

        if (dgoOwnerContainer.weaponColliders != null)
        {
            weaponCollider = dgoOwnerContainer.weaponColliders[ColliderIndex].GetComponent<WeaponCollider>();
            weaponCollider.Init(this);
        }
    }

    public virtual bool TargetCanBeLostByDistance
    {
        get { return targetCanBeLostByDistance; }
        set { targetCanBeLostByDistance = value; }
    }

    public virtual void EnableSeek(bool enable)
    {
        state = enable ? State.Seek : State.Track;
    }

    public virtual void FixedUpdate()
    {
        // Loss is checked before the scan. A target dropped in this step can be replaced in the
        // same step if the controller then reports that it has no target.
        ProcessTargetLost();

        ScanForTargets(ReachableBattleLayersMask);
    }

    // Check if we should lose our target.
    protected virtual void ProcessTargetLost()
    {
        if (state != State.Track) return;
        
        WeaponController weaponController = GetOwner();
 
        ObvoNexGameObject owner = weaponController.GetOwner();
        ObvoNexGameObject target = weaponController.GetTarget();

        // Fog is tested from the owning player's point of view. A fogged target is dropped
        // whatever the value of targetCanBeLostByDistance.
        if (owner.GetOwner().IsGameObjectUnderFog(target))
        {
            weaponController.SetTarget(null, false);
            return;
        }

        if (targetCanBeLostByDistance)
        {
            // Heights are zeroed so that only the horizontal (XZ) distance counts.
            Vector3 myPosition = owner.GetSimulationPosition();
            myPosition.y = 0;

            Vector3 targetPosition = target.GetSimulationPosition();
            targetPosition.y = 0;

            float distance = Vector3.Distance(targetPosition, myPosition);
            // The target is kept only inside the band [MinAttentionRange, AttentionRange). For
            // example, with AttentionRange 10, a target at exactly 10 is dropped and one at 9.9 is
            // kept.
            if (distance >= weaponController.AttentionRange || distance < weaponController.MinAttentionRange) 
            {
                weaponController.SetTarget(null, false);
            }
        }
    }

    // Find a new target to attack.
    protected virtual void ScanForTargets(int reachableLayers)
    {
        WeaponController weaponController = GetOwner();
        ObvoNexGameObject owner = weaponController.GetOwner();
        Player ownerPlayer = owner.GetOwner(); 
        
        // Players reported as freedom players never scan.
        if (ownerPlayer.IsFreedomPlayer())
        {
            return;
        }

        PlayersController playerController = BattleControllers.GetPlayersController();
        List<int> oppositePlayersIdList = playerController.GetOppositePlayers(ownerPlayer);

        Vector3 targetPosition;
        float distance;

        ObvoNexGameObject optimalTarget = null;
        // Starts below every priority, so the first candidate that passes every filter is
        // accepted.
        float maxPriority = MathUtils.NegativeInfinity;
        
        
        Vector3 myPosition = owner.GetSimulationPosition();
        myPosition.y = 0;
        // Scanning is skipped when the owner's horizontal position is exactly the origin.
        if (myPosition == Vector3.zero)
        {
            return;
        }

        Player currentPlayer;

        foreach (int oppositePlayerId in oppositePlayersIdList)
        {
            currentPlayer = playerController.GetPlayerById(oppositePlayerId);
            List<ObvoNexGameObject> mapObjectsList = currentPlayer.GetOwnObjectsOnMapList();

            foreach (ObvoNexGameObject sgo in mapObjectsList)
            {
                if (sgo == null)
                {
                    continue;
                }

                if (!sgo.IsVisible())
                {
                    continue;
                }

                if (!sgo.IsAlive() || sgo.Health <= 0)
                {
                    continue;
                }

                if (sgo.IsFitting())
                {
                    continue;
                }

                if ((sgo.BattleLayerMask & weaponController.GetReachableBattleLayerMask()) == 0)
                {
                    continue;
                }

                // Cheap early exit before the distance maths. A candidate must strictly beat the
                // best priority so far, so among equal priorities the first one found wins.
                if (sgo.TargetPriority <= maxPriority)
                {
                    continue;
                }

                targetPosition = sgo.GetSimulationPosition();
                targetPosition.y = 0;

                // Squared distance avoids a square root. It is compared against the controller's
                // SquareFireRange and SquareMinFireRange rather than against plain ranges.
                distance = Vector3.SqrMagnitude(targetPosition - myPosition);

                if (distance < weaponController.SquareFireRange 
                    && distance >= weaponController.SquareMinFireRange
                    && !ownerPlayer.IsGameObjectUnderFog(sgo))
                {
                    maxPriority = sgo.TargetPriority;
                    optimalTarget = sgo;
                }
                else
                {
                    continue;
                }
            }
        }

        // An existing target is never replaced here. The best candidate is applied only when
        // HasTarget(true) is false.
        if (optimalTarget != null && !weaponController.HasTarget(true))
        {
            weaponController.SetTarget(optimalTarget, true);
        }
    }
    
    #region neighbor's logic

    public virtual void AddNeighbor(ObvoNexGameObject sgo)
    {}

    protected void PopulateNeighbors()
    {}

    public virtual void RemoveNeighbor(ObvoNexGameObject sgo)
    { }

    protected void RemoveAllNeighbors()
    { }

    #endregion

    #region Attack range
 

    /// <summary>
    /// The range setters do nothing, and the getters below return 0, when SetComponents bound no
    /// weapon collider.
    /// </summary>
    public void SetScanningRange(float range)
    {
        if (weaponCollider != null)
        {
            weaponCollider.SetColliderRadius(range);
        }
    }

    public void SetMinScanningRange(float minRange)
    {
        if (weaponCollider != null)
        {
            weaponCollider.SetColliderInnerRadius(minRange);
        }
    }
    
    public float GetScanningRange()
    {
        return weaponCollider == null ? 0 : weaponCollider.GetColliderRadius();
    }
    
    public float GetMinScanningRange()
    {
        return weaponCollider == null ? 0 : weaponCollider.GetColliderInnerRadius();
    }

    #endregion

    public int ColliderIndex { get; set; }

    #region Debug
    
    public bool HasNeighbors()
    {
        return neighbors.Count > 0;
    }

    /// <summary>
    /// Logs the owner and, for each neighbor, its liveness, the controller's attention range and
    /// the horizontal distance, all as warnings.
    /// </summary>
    public void DumpNeighbors()
    {
        ObvoNexGameObject owner = GetOwner().GetOwner();

        DebugExtension.LogWarning("Owner type = " + owner.GetType() + " id = " + owner.GetId());
        for (int i = 0; i < neighbors.Count; i++)
        {
            DebugExtension.LogWarning("Type " + neighbors[i].GetType() + " Is alive " + neighbors[i].IsAlive());
            DebugExtension.LogWarning("Attention range " + GetOwner().AttentionRange);
            
            Vector3 myPosition = owner.GetSimulationPosition();
            myPosition.y = 0;

            Vector3 targetPosition = neighbors[i].GetSimulationPosition();
            targetPosition.y = 0;
            
            DebugExtension.LogWarning("Distance " + Vector3.Distance(targetPosition, myPosition));
        }
    }
    
    #endregion
}
