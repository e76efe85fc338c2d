/// <summary>
/// Four location states, Normal through Locked, numbered 0 to 3.
/// </summary>
public enum LocationType
{
    Normal,
    Danger,
    Passed,
    Locked
}
