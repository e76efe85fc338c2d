/*
 * Base end-of-level scenario whose hooks do nothing by default and which serializes through
 * ISerializable by storing only gameCondition. With the defaults, IsScenarioGranted returns false
 * and IsScenarioEnd returns true, so a plain instance is never picked and would end at once.
 */
using UnityEngine;
using System;
using System.Runtime.Serialization;

[Serializable]
public class ELBaseScenario : ISerializable
{
    [SerializeField]
    public string gameCondition;

    public ELBaseScenario() { }

    /// <summary>
    /// Deserialization constructor; it reads the same key that GetObjectData writes, so the two key
    /// names must stay in step.
    /// </summary>
    public ELBaseScenario(SerializationInfo info, StreamingContext context)
    {
        gameCondition = (string)info.GetValue("gameCondition", typeof(string));
    }

    public virtual void Init() { }
    public virtual void MyUpdate(float timePassed) {}
    public virtual void Prepare(bool _winStatus) {}
    public virtual bool IsScenarioEnd() { return true; }
    public virtual bool IsScenarioGranted(bool externalWinStatus) { return false; }
    
    public virtual void OnGui() { }

    public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        info.AddValue("gameCondition", gameCondition);
    }
}
