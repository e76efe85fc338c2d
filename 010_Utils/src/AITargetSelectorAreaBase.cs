/// <summary>
/// Class designed for selection of a particular area to apply a card for.
/// </summary>
public abstract class AITargetSelectorAreaBase : AITargetSelectorBase
{
}
