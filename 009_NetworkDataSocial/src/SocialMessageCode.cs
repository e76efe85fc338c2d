/*
 * Numbers the social operations exchanged between client and server: user search and statistics,
 * friendship, black list, mates and clans. The primary codes run contiguously from 1000 to 1052.
 * The second block gives extra names that reuse those numbers rather than adding new ones.
 */
namespace Network.Data.Social
{
    public enum SocialMessageCode
    {
        /// <summary>
        /// Starts at 1000, and each later code is one higher. A new operation needs a number not
        /// yet used, such as 1053, or it becomes an alias of an existing code.
        /// </summary>
        SearchUsers = 1000,
        CurrentUserStatistics = 1001,
        UserStatistics = 1002,
        ProposeFriedship = 1003,
        FriendshipProposed = 1004,
        GetFriendshipInvitements = 1005,
        GetFriends = 1006,
        RejectFriendship = 1007,
        FriendshipInvitementRejected = 1008,
        GetFriendshipRejects = 1009,
        AddFriend = 1010,
        RemoveFriend = 1011,
        AddToBlackList = 1012,
        RemoveFromBlackList = 1013,
        GetBlackList = 1014,
        GetTotalFriendshipPropositions = 1015,
        GetTotalFriendshipRejects = 1016,
        ClearFriendshipRejects = 1017,
        GetBlackListSize = 1018,
        InviteMate = 1019,
        MateInvited = 1020,
        GetTotalMateInvitations= 1021,
        GetMateInvitations = 1022,
        AddToMates = 1023,
        GetTotalMates = 1024,
        GetMates = 1025,
        RemoveMate = 1026,
        RejectMateInvitation = 1027,
        MateInvitationRejected = 1028,
        GetTotalMatesRejects = 1029,
        GetMatesRejects = 1030,
        ClearMatesRejects = 1031,
        GetTotalFriends = 1032,
        /// <summary>
        /// Clan operations occupy 1033 to 1052, after the friendship, black list and mate codes.
        /// </summary>
        CreateClan = 1033,
        RenameClan = 1034,
        GetUserPrivateClan = 1035,
        GetTotalClans = 1036,
        GetClans = 1037,
        InviteNewClanMember = 1038,
        GetTotalClansInvitations = 1039,
        GetClansInvitations = 1040,
        AcceptClanInvitation = 1041,
        RejectClanInvitation = 1042,
        GetClanMembers = 1043,
        GetClanStatistics = 1044,
        RemoveClanMember = 1045,
        GetUserClan = 1046,
        LeaveClan = 1047,
        EnterClan = 1048,
        DissolveClan = 1049,
        GetDesiredClans = 1050,
        GetTotalDesiredClans = 1051,
        RevokeDesiredClan = 1052,

        // Other names the requests and handlers use for the codes above.
        InviteFriend = ProposeFriedship,
        /// <summary>
        /// An alias has the same value as its target, so a switch cannot list both as case labels,
        /// and Enum.ToString on such a value may return either name.
        /// </summary>
        FriendshipInvitement = FriendshipProposed,
        FriendshipInvitationEvent = FriendshipProposed,
        FriendshipRejected = FriendshipInvitementRejected,
        RejectFriendshipInvitation = RejectFriendship,
        RejectFriendshipInvitement = RejectFriendship,
        AddToFriends = AddFriend,
        GetTotalFriendshipInvitements = GetTotalFriendshipPropositions,
        GetFriendshipInvitementsRejects = GetFriendshipRejects,
        GetTotalBlackList = GetBlackListSize,
        MateInvitation = MateInvited,
        InvitationRejected = MateInvitationRejected,
        GetTotalMatesInvitations = GetTotalMateInvitations,
        GetMatesInvitations = GetMateInvitations,
        GetCurrentUserStatistics = CurrentUserStatistics,
        GetUserStatistics = UserStatistics,
        /// <summary>
        /// Despite the Request suffix, this is 1051, the same value as GetTotalDesiredClans.
        /// </summary>
        GetTotalDesiredClansRequest = GetTotalDesiredClans,
    }
}
