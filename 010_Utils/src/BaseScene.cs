/*
 * Forwards Unity's Start, Update, FixedUpdate, LateUpdate and OnDestroy messages to virtual My*
 * hooks for subclasses; MyLoadScene has no Unity message and is called by LoadingScreen after
 * loading.
 */
using UnityEngine;

public class BaseScene : MonoBehaviour
{

    void Start()
    {
        MyStart();
    }

    void Update()
    {
        MyUpdate();
    }

    void OnDestroy()
    {
        MyDestroy();
    }

    void FixedUpdate()
    {
        MyFixedUpdate();
    }
    void LateUpdate()
    {
        MyLateUpdate();
    }

    public virtual void MyStart()
    {
    }
    public virtual void MyLoadScene()
    {
    }

    public virtual void MyUpdate()
    {
    }

    public virtual void MyDestroy()
    {
    }

    public virtual void MyFixedUpdate()
    {
    }

    public virtual void MyLateUpdate()
    {
    }
}
