/// <summary>
/// Nine attribute kinds numbered 0 to 8, and AttributesCount is 9, their count.
/// </summary>
public enum AttrType
{
    Health = 0,
    AddHealth = 1,
    MaxSpeed = 2,
    Damage = 3,
    Armor = 4,
    BlockDamage = 5,
    BlockUseCards = 6,
    DisableFire = 7,
    GainMoneyMultiplier = 8,

    AttributesCount = 9
}
