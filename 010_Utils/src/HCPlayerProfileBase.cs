/*
 * Defines the common shape of a profile component. Init, net and local XML load and store, Reset
 * and Update with a time step are empty virtual hooks that subclasses override as needed.
 */
using UnityEngine;

using System.Xml;

public class HCPlayerProfileBase
{
    public HCPlayerProfileBase()
    {
        // The observer is created here and never reassigned, so ChangeComponentData is never null.
        changeComponentData = new Observer();
    }

    Observer changeComponentData;

    public Observer ChangeComponentData
    {
        get { return changeComponentData; }
    }

    public virtual void Init()
    {

    }

    public virtual void LoadNet(XmlDocument doc, XmlElement root, int baseVersion, int saveVersion)
    {

    }

    public virtual void StoreNet(XmlDocument doc, XmlElement root, int version)
    {
    }

    public virtual void StoreLocal(XmlDocument doc, XmlElement root, int version)
    {

    }

    public virtual void LoadLocal(XmlDocument doc, XmlElement root, int actualVersion, int saveVersion)
    {

    }

    public virtual void Reset()
    {

    }

    public virtual void Update(float deltaTime)
    {

    }

}
