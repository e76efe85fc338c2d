/*
 * Byte-backed parameter keys; each value casts directly to a key of the byte-keyed Parameters
 * dictionaries that Request and Event carry.
 */
namespace Network.Common
{
    public enum ClientParameterCode : byte
    {
        /// <summary>
        /// Keys run 0 through 28 without gaps, and because the type is a byte, a new key can be no
        /// higher than 255.
        /// </summary>
        SubOperationCode = 0,

        PeerId = 1,

        UserName = 2,

        Password = 3,

        Email = 4,

        UserId = 5,

        SessionId = 6,

        UnitsInfo = 7,

        RivalsCount = 8,

        UserPlayerSettings = 9,

        UserRivalsSettings = 10,

        ProfileCompleted = 11,

        ProfileInfo = 12,

        FractionsInfo = 13,

        MoveNumber = 14,

        BattleCommands = 15,

        PlayerCommand = 16,

        Checksum = 17,

        ReliefElementInfo = 18,

        BaseRelief = 19,

        Materials = 20,

        Energy = 21,

        Type = 22,

        PositionX = 23,

        PositionY = 24,

        TaskInfo = 25,

        ServerTime = 26,

        TaskId = 27,

        Data = 28,
    }
}
