/// <summary>
/// Groups shared enums for armor, battle layer and weapon kinds, and turns battle layers into bit
/// masks. Each layer sets the bit numbered by its enum value, so Air (2) gives 4, and an array ORs
/// its bits together.
/// </summary>
public static class Attributes
{
    public enum ArmorType
    {
        Energy,
        Simple,
        Multilayer,
        Dynamic,
        None
    }

    public enum BattleLayer
    {
        None,
        Land,
        Air,
        CaptureLayer
    }

    public enum WeaponType
    {
        Simple,
        Energy,
        Rocket
    }

    public static int GetMaskByBattleLayer(Attributes.BattleLayer layer)
    {
        return 1 << ((int)layer);
    }

    public static int GetMaskByBattleLayers(Attributes.BattleLayer[] layers)
    {
        int mask = 0;
        foreach (Attributes.BattleLayer layer in layers)
        {
            mask |= GetMaskByBattleLayer(layer);
        }
        return mask;
    }

}
