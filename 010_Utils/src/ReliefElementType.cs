/// <summary>
/// Byte-sized relief element kinds numbered 1 to 10, with no member at the default value 0.
/// </summary>
public enum ReliefElementType : byte
{
    ShellHole       = 0x01,
    LavaPuddle      = 0x02,
    GroundPile      = 0x03,
    Ravine          = 0x04,
    Crack           = 0x05,
    DeepPit         = 0x06,
    Hole            = 0x07,
    Swamp           = 0x08,
    RubbishPile     = 0x09,
    Plane           = 0x0A
}
