/*
 * Gives the client's requests and handlers their own names for operation, parameter, message and
 * return codes whose values are defined in Network.Common and the Network.Data namespaces.
 * Operation and parameter codes are byte enums or byte constants, matching the byte keys of a
 * message's parameters. Message codes, sub codes and return codes are int. Each member is a
 * compile-time constant copied from its source definition, so renumbering belongs at the source,
 * and code compiled against these names keeps the values it was built with. Several names here
 * share one value, which matters wherever two of them meet as keys or switch labels.
 */
using Network.Common;
using Network.Data.Battle;
using Network.Data.CityBuilder;
using Network.Data.Login;
using Network.Data.Social;

namespace Network.ClientEngine.GameClient
{
    // The names the requests and handlers use for codes that 004-009 define under other names;
    // each takes the value of the definition it stands for.

    internal enum PlayerMessageCode : byte
    {
        /// <summary>
        /// The (byte) casts are constant conversions, so a source code outside 0..255 stops
        /// compilation instead of wrapping.
        /// </summary>
        SocialServer = (byte)ClientOperationCode.Social,
        LoginServer = (byte)ClientOperationCode.Login,
        BuilderServer = (byte)ClientOperationCode.Builder,
        BattleServer = (byte)ClientOperationCode.Battle
    }

    /// <summary>
    /// Same value as PlayerMessageCode.BuilderServer, so comparing a received operation code with
    /// either name gives the same answer.
    /// </summary>
    internal enum ServerType : byte { CityBuilderEngine = (byte)ClientOperationCode.Builder }

    // The default handlers listen to all four servers at once.
    internal enum OperationCode : byte { GameEngine = (byte)ClientOperationCode.Social | ClientOperationCode.Login | ClientOperationCode.Builder | ClientOperationCode.Battle }

    internal enum NetworkParameterCode : byte
    {
        /// <summary>
        /// The byte underlying type lets a member be cast straight to a byte key of a message's
        /// parameter dictionary.
        /// </summary>
        Password = (byte)ClientParameterCode.Password,
        Email = (byte)ClientParameterCode.Email,
        UserId = (byte)ClientParameterCode.UserId,
        SessionId = (byte)ClientParameterCode.SessionId,
        /// <summary>
        /// MessageObject, MessageParameterCode.Data, BattleParam.BattleCommand,
        /// GameMessageParameterCode.BinaryData and ParameterCode.Data all equal
        /// ClientParameterCode.Data. In a Dictionary&lt;byte, object&gt; such as
        /// Response.Parameters they are therefore one key: a second Add under another of these
        /// names throws ArgumentException, and an indexer set overwrites.
        /// </summary>
        MessageObject = (byte)ClientParameterCode.Data
    }

    /// <summary>
    /// Password and Email equal NetworkParameterCode.Password and Email, so either enum fills the
    /// same keys.
    /// </summary>
    internal enum RegisterRequestParameterCode : byte { Password = (byte)ClientParameterCode.Password, Email = (byte)ClientParameterCode.Email }

    internal enum MessageParameterCode : byte { Data = (byte)ClientParameterCode.Data }

    internal enum BattleParam : byte { BattleCommand = (byte)ClientParameterCode.Data }

    /// <summary>
    /// A const byte, unlike the enum members above, can be used as a dictionary key without a cast.
    /// </summary>
    internal static class GameMessageParameterCode { public const byte BinaryData = (byte)ClientParameterCode.Data; }

    internal static class ParameterCode { public const byte Data = (byte)ClientParameterCode.Data; }

    /// <summary>
    /// Message codes are int enums; comparing one with Response.SubCode, an int?, needs an (int)
    /// cast of the member, and a null SubCode matches none.
    /// </summary>
    internal enum LoginServerMessageCode { Register = (int)LoginMessageCode.Register }

    /// <summary>
    /// StartBattleMove takes the value of BattleMessageCode.StartNewMove; the names differ but the
    /// code is the same.
    /// </summary>
    internal enum MessageCode { StartBattle = (int)BattleMessageCode.StartBattle, StartBattleMove = (int)BattleMessageCode.StartNewMove }

    internal enum BattleServerMessageCode { BattleFinishedEvent = (int)BattleMessageCode.BattleFinished }

    internal enum BattleSubCode { BattleCommand = (int)BattleMessageCode.BattleCommand }

    internal enum BuilderMessageCode
    {
        GetProfile = (int)CityBuilderMessageCode.GetProfile,
        UpdateProfile = (int)CityBuilderMessageCode.UpdateProfile,
        /// <summary>
        /// Local names differ from the source names here (GetReliefElementsInfo, GetConflicts); the
        /// values are the source ones.
        /// </summary>
        GetReliefElements = (int)CityBuilderMessageCode.GetReliefElementsInfo,
        GetPendingConflicts = (int)CityBuilderMessageCode.GetConflicts,
        /// <summary>
        /// Same value as SubCodes.Economics.GetPriceList, so either name identifies the price-list
        /// message.
        /// </summary>
        GetPriceList = (int)CityBuilderMessageCode.GetPriceList
    }

    internal enum SocialServerMessageCode
    {
        SearchUsers = (int)SocialMessageCode.SearchUsers,
        GetCurrentUserStatistics = (int)SocialMessageCode.CurrentUserStatistics,
        RemoveFriend = (int)SocialMessageCode.RemoveFriend,
        GetFriendshipInvitements = (int)SocialMessageCode.GetFriendshipInvitements,
        GetFriendshipRejects = (int)SocialMessageCode.GetFriendshipRejects,
        GetTotalFriendshipRejects = (int)SocialMessageCode.GetTotalFriendshipRejects,
        /// <summary>
        /// GetTotalInvitements takes the value of SocialMessageCode.GetTotalMateInvitations.
        /// </summary>
        GetTotalInvitements = (int)SocialMessageCode.GetTotalMateInvitations,
        AddToMatesRequest = (int)SocialMessageCode.AddToMates,
        RejectMateInvitation = (int)SocialMessageCode.RejectMateInvitation,
        /// <summary>
        /// MateInvitationRejectedEvent is the only member named as an event; its value is
        /// SocialMessageCode.MateInvitationRejected.
        /// </summary>
        MateInvitationRejectedEvent = (int)SocialMessageCode.MateInvitationRejected,
        ClearMatesRejects = (int)SocialMessageCode.ClearMatesRejects,
        /// <summary>
        /// These clan codes also appear in SubCodes.Clans with the same values, so the enum and the
        /// constants can be mixed in comparisons after an int cast.
        /// </summary>
        CreateClan = (int)SocialMessageCode.CreateClan,
        GetUserPrivateClan = (int)SocialMessageCode.GetUserPrivateClan,
        GetTotalClans = (int)SocialMessageCode.GetTotalClans,
        InviteNewClanMember = (int)SocialMessageCode.InviteNewClanMember,
        RejectClanInvitation = (int)SocialMessageCode.RejectClanInvitation,
        DissolveClan = (int)SocialMessageCode.DissolveClan,
        GetDesiredClans = (int)SocialMessageCode.GetDesiredClans
    }

    /// <summary>
    /// Sub codes as int constants grouped by feature; unlike the enums, they compare with an int or
    /// int? directly, without a cast.
    /// </summary>
    internal static class SubCodes
    {
        internal static class Login { public const int Logout = (int)LoginMessageCode.Logout; }

        internal static class Economics { public const int GetPriceList = (int)CityBuilderMessageCode.GetPriceList; }

        internal static class Social
        {
            /// <summary>
            /// InviteFriend takes the value of SocialMessageCode.ProposeFriedship.
            /// </summary>
            public const int InviteFriend = (int)SocialMessageCode.ProposeFriedship;
            public const int ClearFriendshipRejects = (int)SocialMessageCode.ClearFriendshipRejects;
        }

        internal static class Mates
        {
            public const int InviteMate = (int)SocialMessageCode.InviteMate;
            public const int RemoveMate = (int)SocialMessageCode.RemoveMate;
        }

        internal static class Clans
        {
            public const int CreateClan = (int)SocialMessageCode.CreateClan;
            public const int RenameClan = (int)SocialMessageCode.RenameClan;
            public const int GetUserPrivateClan = (int)SocialMessageCode.GetUserPrivateClan;
            public const int GetTotalClans = (int)SocialMessageCode.GetTotalClans;
            public const int GetClansList = (int)SocialMessageCode.GetClans;
            public const int InviteNewClanMember = (int)SocialMessageCode.InviteNewClanMember;
            public const int GetTotalInvitations = (int)SocialMessageCode.GetTotalClansInvitations;
            public const int GetClansInvitations = (int)SocialMessageCode.GetClansInvitations;
            public const int AcceptClanInvitation = (int)SocialMessageCode.AcceptClanInvitation;
            public const int RejectClanInvitation = (int)SocialMessageCode.RejectClanInvitation;
            /// <summary>
            /// GetMemers takes the value of SocialMessageCode.GetClanMembers.
            /// </summary>
            public const int GetMemers = (int)SocialMessageCode.GetClanMembers;
            public const int GetStatistics = (int)SocialMessageCode.GetClanStatistics;
            public const int RemoveMember = (int)SocialMessageCode.RemoveClanMember;
            public const int GetUserClan = (int)SocialMessageCode.GetUserClan;
            public const int LeaveClan = (int)SocialMessageCode.LeaveClan;
            public const int EnterClan = (int)SocialMessageCode.EnterClan;
            public const int DissolveClan = (int)SocialMessageCode.DissolveClan;
            public const int GetDesiredClans = (int)SocialMessageCode.GetDesiredClans;
            public const int GetTotalDesiredClans = (int)SocialMessageCode.GetTotalDesiredClans;
            public const int RevokeDesiredClan = (int)SocialMessageCode.RevokeDesiredClan;
        }
    }

    // Success codes the handlers document; they stand for ClientReturnCode values.
    internal enum ResultCode
    {
        /// <summary>
        /// Members are int while Response.ReturnCode is short, so comparing the two needs a cast of
        /// one side.
        /// </summary>
        RegisterSucceed = (int)ClientReturnCode.UserCreated,
        GetFractionsSucceed = (int)ClientReturnCode.FractionsInfoReceived,
        GetWorldRegionsSucceed = (int)ClientReturnCode.RegionsReceived,
        GetCurrentUserStatisticsSucceed = (int)ClientReturnCode.StatisticsReceived,
        GetFriendInvitementsSucceed = (int)ClientReturnCode.InvitationsReceived,
        GetFriendRejectsSucceed = (int)ClientReturnCode.RejectsReceived,
        RemovedFriendSucceed = (int)ClientReturnCode.FriendRemoved,
        AddToMatesRequstSucceed = (int)ClientReturnCode.MateAdded,
        ClearMatesRejectsRequestSucceed = (int)ClientReturnCode.RejectsCleared,
        /// <summary>
        /// RejectMateInvitationRequestSucceed and RejectClanInvitationSucceed both take
        /// ClientReturnCode.InvitationRejected. One switch therefore cannot have both as case
        /// labels, and ToString of that value may give either name.
        /// </summary>
        RejectMateInvitationRequestSucceed = (int)ClientReturnCode.InvitationRejected,
        CreateClanSucceed = (int)ClientReturnCode.ClanCreated,
        DissolveClanSucceed = (int)ClientReturnCode.ClanDissolved,
        GetDesiredClansSucceed = (int)ClientReturnCode.DesiredClansReceived,
        GetUserPrivateClanSucceed = (int)ClientReturnCode.ClanDataReceived,
        RejectClanInvitationSucceed = (int)ClientReturnCode.InvitationRejected
    }

    internal enum SocialErrorCode
    {
        /// <summary>
        /// Each member takes a ClientReturnCode value; the member names are the operations, not the
        /// codes.
        /// </summary>
        InviteFriend = (int)ClientReturnCode.FriendInvited,
        GetBlackList = (int)ClientReturnCode.BlackListReceived,
        GetTotalFriendshipRejects = (int)ClientReturnCode.QuantityReceived,
        GetClansInvitations = (int)ClientReturnCode.ClansInvitationsReceived,
        EnterClan = (int)ClientReturnCode.EntryRequestAdded
    }

    internal enum CityBuilderErrorCode
    {
        GetResources = (int)ClientReturnCode.ResourcesReceived,
        GetUnitsTypesInfo = (int)ClientReturnCode.UnitsTypesInfoReceived,
        UpdateUserUnitsInfo = (int)ClientReturnCode.UnitsInfoUpdated
    }
}
