/// <summary>
/// Each call returns a new behavior instance.
/// </summary>
public class FormationBehaviorFactory
{
    /// <summary>
    /// Factory method for linear formation behavior
    /// </summary>
    public static FormationBehaviorBase CreateBehaviorLinear()
    {
        return new FormationBehaviorLinear();
    }
    /// <summary>
    /// Factory method for square formation behavior
    /// </summary>
    public static FormationBehaviorBase CreateBehaviorSquare()
    {
        return new FormationBehaviorSquare();
    }
    /// <summary>
    /// Factory method for keep previous formation behavior
    /// </summary>
    public static FormationBehaviorBase CreateBehaviorKeepPrevious()
    {
        return new FormationBehaviorKeepPrevious();
    }
}
