/// <summary>
/// Modifier kinds; the trailing ModificatorSpeciesCnt is 3, the number of kinds.
/// </summary>
public enum ModificatorSpecies
{
    Positive,
    Negative,
    Neutral,

    ModificatorSpeciesCnt
}
