/*
 * Forwards Unity's Start and Update to the virtual MyStart and MyUpdate, so subclasses override
 * those instead.
 */
using UnityEngine;

public class UnitTrail : MonoBehaviour
{
    public HCString trailPrefabName;

    private void Start()
    {
        MyStart();
    }

    private void Update()
    {
        MyUpdate();
    }

    public virtual void MyStart()
    {
    }

    public virtual void MyUpdate()
    {
    }
}
