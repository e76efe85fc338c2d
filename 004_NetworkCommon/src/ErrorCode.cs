/*
 * Int-backed outcome codes: NoError is 0 and every failure is a distinct negative value, from -1
 * down to -42, with none skipped. Because all failures are negative, a test for a value below zero
 * catches each listed failure.
 */
namespace Network.Common
{
    public enum ErrorCode : int
    {
        NoError = 0,

        InternalServerError = -1,

        OperationInvalid = -2,

        OperationDenied = -3,

        UserNameInUse = -4,

        IncorrectUserNameOrPassword = -5,

        UserNotConfirmed = -6,

        UserBanned = -7,

        UserJustLoggedIn = -8,

        UserIsNotLoggedId = -9,

        NickNameInUse = -10,

        CannotSendRequest = -11,

        PlayerNotBattleParticipant = -12,

        PlayerCheater = -13,

        Mistiming = -14,

        NoResources = -15,

        FriendshipAlreadyExists = -16,

        FriendshipAlreadyProposed = -17,

        FriendshipNotProposed = -18,

        FriendshipNotExists = -19,

        UserIsInBlackList = -20,

        NotInBlackList = -21,

        MateAlreadyInvited = -22,

        AlreadyMates = -23,

        NoMateInvitation = -24,
        /// <summary>
        /// These three members have no blank lines between them but continue the same descending
        /// sequence, from -25 to -27.
        /// </summary>
        DifferentFractions = -25,
        NotMates = -26,
        NoMoney = -27,

        ClanNameInUse = -28,

        UserHasClan = -29,

        WrongClanName = -30,

        UserNotClanLider = -31,

        NotClanName = -32,

        MemberAlreadyInvited = -33,

        UserAlreadyWantsBeClanMamber = -34,

        UserAlreadyClanMember = -35,

        UserNotInvited = -36,

        UserNotClanMember = -37,

        TryToRemoveClanLider = -38,

        ClanIsAlreadyDissolved = -39,

        UserEntryRequestToClanRejected = -40,

        /// <summary>
        /// Chat failures hold the lowest values, so a new code would continue below -42.
        /// </summary>
        ChatNotExists = -41,

        UserNotChatParticipant = -42,
    }
}
