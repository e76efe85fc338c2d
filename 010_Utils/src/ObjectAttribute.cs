/// <summary>
/// Health and MaxHealth, followed by AttributeCount, which is 2, their count.
/// </summary>
public enum ObjectAttribute
{
    Health,
    MaxHealth,

    AttributeCount
}
