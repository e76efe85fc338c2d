using UnityEngine;

/// <summary>
/// Members number 0 to 2 in declaration order.
/// </summary>
public enum GCEvent
{
    destroyTurret,          // Destroying turret, kill count
    desctroyBarrak,         // Destroying barrak, kill count
    destroyUnit,            // Destroying unit, kill count
}
