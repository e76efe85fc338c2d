/*
 * Singleton front end for clan operations. Each public method builds a request object and sends it
 * with OnClansMessageReceived as the reply callback, and the constructor also adds that same
 * method to the static ClansResponseHandler.OnClansMessageReceived. OnClansMessageReceived
 * switches on the subcode, casts the payload to the type for that operation and invokes the
 * matching public callback field. The callback fields start as no-op lambdas, so callers can
 * replace or combine them without null checks; a field set to null throws on its next matching
 * reply.
 */
using System;
using Network.ClientEngine.GameClient.Social.Clans.Handlers;
using Network.ClientEngine.GameClient.Social.Clans.Requests;
using Network.ClientEngine.GameClient.Social.Requests;
using Network.Data.Common;
using Network.Data.Social;

namespace Network.ClientEngine.GameClient.Social.Clans
{
    public class ClansManager
    {
        public static ClansManager Instance { get; private set; }

        static ClansManager()
        {
            // Running the protected constructor here is what subscribes the dispatcher to the
            // static handler event before any request is sent.
            Instance = new ClansManager();
        }

        public void CreateClan(string name, byte avatarNo)
        {
            // No method checks its arguments locally; names, ids and messages go into the request
            // as given.
            Send(new CreateClanRequest(name, avatarNo));
        }

        public void RenameClan(ulong clanId, string oldName, string newName)
        {
            Send(new RenameClanRequest(clanId, oldName, newName));
        }

        public void GetUserPrivateClan()
        {
            Send(new GetUserPrivateClanRequest());
        }

        public void GetTotalClans()
        {
            Send(new GetTotalClansRequest());
        }

        public void GetClansList(string name, uint offset, uint count)
        {
            // The name filter, offset and count pass to the request unchanged, with no range check
            // here.
            Send(new GetClansListRequest(name, offset, count));
        }

        public void InviteNewMember(ulong clanId, ulong memberCharacterId, string invitationMessage)
        {
            // The invitation message travels with both ids, so one request carries the whole
            // invite.
            Send(new InviteNewClanMemberRequest(clanId, memberCharacterId, invitationMessage));
        }

        public void GetTotalInvitations()
        {
            Send(new GetTotalClansInvitationsRequest());
        }

        public void GetTotalDesiredClans()
        {
            Send(new GetTotalDesiredClansRequest());
        }

        public void GetClansInvitations(uint offset, uint count)
        {
            Send(new GetClansInvitationsRequest(offset, count));
        }

        public void AcceptClanInvitation(ulong clanId)
        {
            Send(new AcceptClanInvitationRequest(clanId));
        }

        public void RejectClanInvitation(ulong clanId, string message)
        {
            Send(new RejectClanInvitationRequest(clanId, message));
        }

        public void GetMembers(ulong clanId, uint offset, uint count)
        {
            Send(new GetClanMembersRequest(clanId, offset, count));
        }

        public void GetStatistics(ulong clanId)
        {
            Send(new GetClanStatisticsRequest(clanId));
        }

        public void RemoveMember(ulong clanId, ulong userCharacterId)
        {
            Send(new RemoveClanMemberRequest(clanId, userCharacterId));
        }

        public void GetUserClan()
        {
            Send(new GetUserClanRequest());
        }

        public void LeaveClan(ulong clanId)
        {
            Send(new LeaveClanRequest(clanId));
        }

        public void EnterClan(ulong clanId, string message)
        {
            // Entering takes a message but reports back through OnEnterClanCallback with the
            // result code only.
            Send(new EnterClanRequest(clanId, message));
        }

        public void RevokeDesiredClan(ulong clanId)
        {
            Send(new RevokeDesiredClanRequest(clanId));
        }

        public void DissolveClan(ulong clanId)
        {
            Send(new DissolveClanRequest(clanId));
        }

        public void GetDesiredClans(uint offset, uint count)
        {
            Send(new GetDesiredClansRequest(offset, count));
        }

        protected ClansManager()
        {
            // The event is static, so every ClansManager constructed, including one built through
            // a subclass, adds another subscription and receives every clans reply.
            ClansResponseHandler.OnClansMessageReceived += OnClansMessageReceived;
        }

        /// <summary>
        /// Each callback gets the result code and the payload cast with as, so the payload is null
        /// when the data is absent or of another type.
        /// </summary>
        public Action<short, ClanData> OnCreateClanCallback = (t, @as) => { };

        public Action<short, ClanData> OnRenameClanCallback = (t, @as) => { };

        public Action<short, ClanData> OnGetUserPrivateClanCallback = (t, @as) => { };

        public Action<short, QuantityData> OnGetTotalClansCallback = (t, @as) => { };

        public Action<short, ClanData[]> OnGetClansListCallback = (t, @as) => { };

        public Action<short, CharacterData> OnInviteNewMemberCallback = (t, @as) => { };

        public Action<short, QuantityData> OnGetTotalInvitationsCallback = (t, @as) => { };

        public Action<short, QuantityData> OnGetTotalDesiredClansCallback = (t, @as) => { };

        public Action<short, ClanInvitationData[]> OnGetClanInvitationsCallback = (t, @as) => { };

        public Action<short, ClanIdData> OnAcceptClanInvitationCallback = (t, @as) => { };

        public Action<short, ClanIdData> OnRejectClanInvitationCallback = (t, @as) => { };

        public Action<short, ShortUserInfoData[]> OnGetMembersCallback = (t, @as) => { };

        public Action<short, ClanStatisticsData> OnGetStatisticsCallback = (t, @as) => { };

        public Action<short, CharacterData> OnRemoveMemberCallback = (t, @as) => { };

        public Action<short, ClanData> OnGetUserClanCallback = (t, @as) => { };

        /// <summary>
        /// The leave, enter, revoke and dissolve callbacks take only the result code; any payload
        /// on those replies is dropped.
        /// </summary>
        public Action<short> OnLeaveClanCallback = t => { };

        public Action<short> OnEnterClanCallback = t => { };

        public Action<short> OnRevokeDesiredClanCallback = t => { };

        public Action<short> OnDissolveClanCallback = t => { };

        public Action<short, ClanInvitationData[]> OnGetDesiredClansCallback = (t, @as) => { };

        private void Send(SocialServerRequest request)
        {
            // Giving the dispatcher to Send routes this request's reply through the same switch
            // that the static handler event uses.
            request.Send(OnClansMessageReceived);
        }

        private void OnClansMessageReceived(int subCode, short resultCode, ClientData data)
        {
            // The subcode alone picks the callback, and resultCode is forwarded untouched, so each
            // callback must test for success itself.
            switch (subCode)
            {
                case SubCodes.Clans.CreateClan:
                    OnCreateClanCallback(resultCode, data as ClanData);
                    break;

                case SubCodes.Clans.RenameClan:
                    OnRenameClanCallback(resultCode, data as ClanData);
                    break;

                case SubCodes.Clans.GetUserPrivateClan:
                    OnGetUserPrivateClanCallback(resultCode, data as ClanData);
                    break;

                case SubCodes.Clans.GetTotalClans:
                    OnGetTotalClansCallback(resultCode, data as QuantityData);
                    break;

                case SubCodes.Clans.GetClansList:
                    // List replies use a hard cast, so a wrongly typed payload throws here; a null
                    // one (a refused send) reaches the callback as null.
                    var clansListData = (ClientDataList<ClanData>)data;
                    OnGetClansListCallback(resultCode, clansListData != null ? clansListData.Items.ToArray() : null);
                    break;

                case SubCodes.Clans.InviteNewClanMember:
                    OnInviteNewMemberCallback(resultCode, data as CharacterData);
                    break;

                case SubCodes.Clans.GetTotalInvitations:
                    OnGetTotalInvitationsCallback(resultCode, data as QuantityData);
                    break;

                case SubCodes.Clans.GetTotalDesiredClans:
                    OnGetTotalDesiredClansCallback(resultCode, data as QuantityData);
                    break;

                case SubCodes.Clans.GetClansInvitations:
                    // Invitation lists use the same hard cast as the clans list, so a payload of
                    // another type throws here.
                    var invitationsListData = (ClientDataList<ClanInvitationData>)data;
                    OnGetClanInvitationsCallback(resultCode, invitationsListData != null ? invitationsListData.Items.ToArray() : null);
                    break;

                case SubCodes.Clans.AcceptClanInvitation:
                    OnAcceptClanInvitationCallback(resultCode, data as ClanIdData);
                    break;

                case SubCodes.Clans.RejectClanInvitation:
                    OnRejectClanInvitationCallback(resultCode, data as ClanIdData);
                    break;

                case SubCodes.Clans.GetMemers:
                    // Member lists arrive as ShortUserInfoData items and are handed on as an
                    // array, or null when there is no payload.
                    var membersListData = (ClientDataList<ShortUserInfoData>)data;
                    OnGetMembersCallback(resultCode, membersListData != null ? membersListData.Items.ToArray() : null);
                    break;

                case SubCodes.Clans.GetStatistics:
                    OnGetStatisticsCallback(resultCode, data as ClanStatisticsData);
                    break;

                case SubCodes.Clans.RemoveMember:
                    OnRemoveMemberCallback(resultCode, data as CharacterData);
                    break;

                case SubCodes.Clans.GetUserClan:
                    OnGetUserClanCallback(resultCode, data as ClanData);
                    break;

                case SubCodes.Clans.LeaveClan:
                    OnLeaveClanCallback(resultCode);
                    break;

                case SubCodes.Clans.EnterClan:
                    OnEnterClanCallback(resultCode);
                    break;

                case SubCodes.Clans.RevokeDesiredClan:
                    OnRevokeDesiredClanCallback(resultCode);
                    break;

                case SubCodes.Clans.DissolveClan:
                    OnDissolveClanCallback(resultCode);
                    break;

                case SubCodes.Clans.GetDesiredClans:
                    // Desired clans come as ClanInvitationData, the same item type as invitations,
                    // and are read with the same hard cast.
                    var desiredClansListData = (ClientDataList<ClanInvitationData>)data;
                    OnGetDesiredClansCallback(resultCode, desiredClansListData != null ? desiredClansListData.Items.ToArray() : null);
                    break;

                default:
                    // An unknown subcode is only logged at debug level. This needs
                    // GameNetworkClient.Instance created and started so the logger exists, and
                    // Enum.GetName yields null for a value outside SocialMessageCode.
                    GameNetworkClient.Instance.GetGlobalLogger().LogFormatDebug("Invalid clans command {0}.",
                        Enum.GetName(typeof (SocialMessageCode), (SocialMessageCode)subCode));
                    break;
            }
        }
    }
}
