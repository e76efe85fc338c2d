/*
 * Byte-backed result codes a client receives, each named for an action that succeeded or for data
 * that arrived. Values run 1 through 58 without gaps, and 0 has no member, so a default or
 * zero-initialized value matches none of them.
 */
namespace Network.Common
{
    public enum ClientReturnCode : byte
    {
        UserCreated = 1,

        UserLoggedIn = 2,

        UserLogout = 3,

        RivalsReceived = 4,

        UnitsInfoUpdated = 5,

        UnitsInfoReceived = 6,

        SearchBattleCanceled = 7,

        ProfileIReceived = 8,

        ProfileUpdated = 9,

        FractionsInfoReceived = 10,

        SearchBattleRequestAdded = 11,

        CommandReceived = 12,

        MoveFinishedApproved = 13,

        ReliefElementsReceived = 14,

        ReliefReceived = 15,

        ResourcesReceived = 16,

        TaskAdded = 17,

        TaskDeleted = 18,

        TasksReceived = 19,

        UsersListReceived = 20,

        StatisticsReceived = 21,

        RegionsReceived = 22,

        ConflictsReceived = 23,

        FriendInvited = 24,

        InvitationsReceived = 25,

        FriendsReceived = 26,

        InvitationRejected = 27,

        RejectsReceived = 28,

        FriendAdded = 29,

        FriendRemoved = 30,

        BlackUserAdded = 31,

        BlackUserRemoved = 32,

        BlackListReceived = 33,

        UnitsTypesInfoReceived = 34,

        QuantityReceived = 35,


        /// <summary>
        /// Numbering goes straight on from QuantityReceived at 35; the extra blank line above does
        /// not skip a value.
        /// </summary>
        RejectsCleared = 36,

        MateInvited = 37,

        MateAdded = 38,

        MatesReceived = 39,

        MateRemoved = 40,

        ClanCreated = 41,

        PricesReceived = 42,

        ClanRenamed = 43,

        ClanDataReceived = 44,

        ClansListReceived = 45,

        ClanMemberInvited = 46,

        ClansInvitationsReceived = 47,

        InvitationAccepted = 48,

        MembersReceived = 49,

        MemberRemoved = 50,

        EntryRequestAdded = 51,

        ClanDissolved = 52,

        DesiredClansReceived = 53,

        DesiredClanRevoked = 54,
        
        /// <summary>
        /// The chat codes 55 to 58 are the highest; because the type is a byte, any new code can be
        /// no higher than 255.
        /// </summary>
        ChatCreated = 55,

        ChatAccepted = 56,

        ChatRejected = 57,

        MessageSent = 58,
    }
}
