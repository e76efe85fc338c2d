/*
 * Base MonoBehaviour for match conditions. Every virtual member is a no-op or returns a fixed
 * value: CheckCondition and OnGui return false, GetTokens returns null, both ModifyConditionRT
 * overloads return false, and GetConditionRT returns -1f. Subclasses override only what they use.
 */
using UnityEngine;

/// <summary>
/// Represent base class that is designed 
/// to implement the functionality portion
/// of the system.
/// </summary>
/// <ingroup WinConditions
public class GCBase : MonoBehaviour
{

    /// <summary>
    /// When true, CounterConditions leaves this condition out of the progress panel and its row
    /// indexing.
    /// </summary>
    public bool hidden = false;
    public string description = string.Empty;
    
    public virtual bool CheckCondition()
    {
        bool cond = false;
        
        return cond;
    }

    virtual public void Init()
    {

    }

    virtual public void DeInit()
    {
    }

    virtual public void Clone(GCBase other)
    {
    }

    virtual public void ConditionUpdate(float timepassed)
    {

    }

    virtual public void OnEvent()
    {
    }

    virtual public bool OnGui()
    {
        return false;
    }
    
    virtual public object[] GetTokens()
    {
        return null;
    }

    virtual public void ResetValue()
    {
    }

    virtual public bool ModifyConditionRT(string attribute, int value)
    {
        return false;
    }

    virtual public bool ModifyConditionRT(string attribute, float value)
    {
        return false;
    }

    virtual public float GetConditionRT(string attribute)
    {
        return -1f;
    }

}
