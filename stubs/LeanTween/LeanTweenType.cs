// Stand-in for a third-party Unity tweening library (ease names): own code, written from how the game calls it.

public enum LeanTweenType
{
    linear,
    easeInQuad,
    easeOutQuad,
    easeInOutCubic,
    easeOutBack,
    easeInOutBack
}
