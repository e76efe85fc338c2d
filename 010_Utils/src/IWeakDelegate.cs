using UnityEngine;

/// <summary>
/// Lets a weak delegate report whether it is still alive.
/// </summary>
public interface IWeakDelegate
{
    bool IsAlive();
}
