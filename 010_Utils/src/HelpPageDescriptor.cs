/*
 * Normal help page holding a text ID and a sprite that is loaded from Resources by name on demand
 * and released when its chapter is left.
 */
using UnityEngine;

public class HelpPageDescriptor : BaseHelpPageDescriptor
{
    [SerializeField]
    private HCString helpSpriteName;
    private Sprite helpImage;
    public Sprite HelpImage { get { return helpImage; } }

    [SerializeField]
    private string textID;
    public string TextID{ get { return textID; } }


    public override void LoadSprite()
    {
        helpImage = Resources.Load<Sprite>(helpSpriteName.ToString());
    }

    public override void UnloadSprite()
    {
        Resources.UnloadAsset(helpImage);
        // Clears the reference, so HelpImage reads null until the next LoadSprite.
        helpImage = null;
    }
}
