/*
 * At Start, passes its own GameObject and false to GameObjectUtils.SetVisibleRecursively.
 */
using UnityEngine;



public class AutoHideObject : MonoBehaviour
{
    void Start()
    {
        GameObjectUtils.SetVisibleRecursively(gameObject, false, null);
    }
}
