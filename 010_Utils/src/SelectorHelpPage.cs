/*
 * Help page that also marks a region of its image: a rect whose position and size place the
 * highlight, a highlight sprite, and a tint that defaults to red.
 */
using UnityEngine;

public class SelectorHelpPage: HelpPageDescriptor
{
    [SerializeField]
    private Rect selectorRect;
    public Rect SelectorRect { get { return selectorRect; } }

    [SerializeField]
    private Sprite selectorImage;
    public Sprite SelectorImage { get { return selectorImage; } }

    [SerializeField]
    private Color color = Color.red;
    public Color SelectorColor {get{return color;}}

}
