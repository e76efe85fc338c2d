/*
 * Persists its properties only through the network save. LoadNet and StoreNet run the base step
 * and then the inherited Load or Store. LoadLocal and StoreLocal do nothing, not even call the
 * base.
 */
using System.Xml;

public class HCPlayerProfileTutorialProgress : HCPlayerProfileLocalProperties
{
    public HCPlayerProfileTutorialProgress (HCPlayerProfile pp) : base(pp)
    {
    }

    #region Save/Load

    public override void LoadNet (XmlDocument doc, XmlElement root, int baseVersion, int saveVersion)
    {
        base.LoadNet (doc, root, baseVersion, saveVersion);

        Load (doc, root);
    }

    public override void StoreNet (XmlDocument doc, XmlElement root, int version)
    {
        base.StoreNet (doc, root, version);

        Store (doc, root);
    }

    public override void LoadLocal (XmlDocument doc, XmlElement root, int baseVersion, int saveVersion)
    {
    }

    public override void StoreLocal (XmlDocument doc, XmlElement root, int version)
    {
    }

    #endregion
}
