/*
 * Serialized flag, default true, letting GameWorld adopt this root object.
 */
using UnityEngine;

public class ManagedByGameWorld : MonoBehaviour
{
    [SerializeField]
    protected bool m_manageByGameWorld = true;

    public bool IsManageByGameWorld
    {
        get { return m_manageByGameWorld; }
    }
}
