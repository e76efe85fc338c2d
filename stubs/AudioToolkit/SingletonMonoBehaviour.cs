// Stand-in for a third-party Unity library (singleton base of an audio toolkit): own code, written from how the game calls it.
using System;
using UnityEngine;

/// <summary>
/// One live component of type T. Instance finds it in the scene or creates a GameObject holding it;
/// a second instance destroys itself when it wakes (its whole GameObject when isSingletonObject).
/// </summary>
public abstract class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    static T instance;
    static Type singletonType;

    static Type ConcreteType => singletonType ?? typeof(T);

    public static T Instance
    {
        get
        {
            if (Find() == null)
            {
                Type type = ConcreteType;
                instance = (T)new GameObject(type.Name).AddComponent(type);
            }
            return instance;
        }
    }

    static T Find()
    {
        if (instance == null) instance = (T)FindObjectOfType(ConcreteType);
        return instance;
    }

    public static bool DoesInstanceExist() => Find() != null;

    /// <summary>Sets the type Instance creates when none exists (a subclass of T).</summary>
    protected static void SetSingletonType(Type type) { singletonType = type; }

    /// <summary>True when the GameObject exists only for this singleton, so a duplicate removes all of it.</summary>
    public virtual bool isSingletonObject => false;

    protected virtual void Awake()
    {
        if (instance == null) instance = this as T;
        else if (instance != this)
        {
            if (isSingletonObject) Destroy(gameObject);
            else Destroy(this);
        }
    }

    protected virtual void OnDestroy()
    {
        if (instance == this) instance = null;
    }
}
