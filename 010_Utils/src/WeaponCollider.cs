/*
 * Sphere overlap queries for a weapon: both query methods find colliders on one named layer within
 * colliderRadius, either around this transform or around a given point. The owning TargetScanner
 * is held by a weak reference.
 */
using UnityEngine;
using System;

public class WeaponCollider : MonoBehaviour
{
    /// <summary>
    /// Weak so this component does not keep its TargetScanner reachable; GetOwner returns null
    /// before Init is called or once the owner has been collected.
    /// </summary>
    private WeakReference ownerRef;

    public float colliderRadius;
    public float colliderInnerRadius;

    public void Init (TargetScanner owner)
    {
        ownerRef = new WeakReference (owner);
    }

    private TargetScanner GetOwner ()
    {
        TargetScanner target = null;

        if (ownerRef != null && ownerRef.Target != null)
        {
            target = ownerRef.Target as TargetScanner;
        }

        return target;
    }

    private void OnTriggerEnter (Collider col)
    {
    }

    private void OnTriggerExit (Collider col)
    {
    }

    public void SetColliderRadius (float radius)
    {
        colliderRadius = radius;
    }

    public float GetColliderRadius ()
    {
        return colliderRadius;
    }

    public void SetColliderInnerRadius (float radius)
    {
        colliderInnerRadius = radius;
    }

    public float GetColliderInnerRadius ()
    {
        return colliderInnerRadius;
    }

    public Collider[] CollideWithLayer ( string layerName )
    {
        Collider[] cols;
        // NameToLayer returns -1 for an unknown name, and C# masks the shift count, so 1 << -1
        // becomes 1 << 31 and selects layer 31.
        int layerMask = 1 << LayerMask.NameToLayer (layerName);
        cols = Physics.OverlapSphere (this.transform.position, colliderRadius, layerMask);

        return cols;
    }

    public Collider[] CollideWithLayerAtPoint (string layerName, Vector3 collisionPoint)
    {
        Collider[] cols;
        int layerMask = 1 << LayerMask.NameToLayer (layerName);
        cols = Physics.OverlapSphere (collisionPoint, colliderRadius, layerMask);

        return cols;
    }
}
