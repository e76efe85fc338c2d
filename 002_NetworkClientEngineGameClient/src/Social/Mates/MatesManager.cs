/*
 * Singleton front end for the mates feature. Each public method builds one social server request
 * and sends it with OnMatesMessageReceived as its reply callback, and that method is also
 * subscribed to the static MatesResponseHandler event. Events pushed by the server arrive
 * separately, through the static MatesEventHandler event, in OnMatesEventReceived. Both
 * dispatchers switch on the subcode, cast the ClientData to the type that subcode carries, and
 * invoke the matching public callback. Every callback starts as an empty lambda, so a caller needs
 * to replace only the ones it uses.
 */
using Network.ClientEngine.GameClient.Social.Mates.Handlers;
using Network.ClientEngine.GameClient.Social.Mates.Requests;
using Network.ClientEngine.GameClient.Social.Requests;
using Network.Data.Common;
using Network.Data.Social;
using System;

namespace Network.ClientEngine.GameClient.Social.Mates
{
    public class MatesManager
    {
        /// <summary>
        /// Set by the static constructor. The constructor is protected, so a subclass could create
        /// more instances, and each one would subscribe its own handlers to the static events.
        /// </summary>
        public static MatesManager Instance { get; private set; }

        /// <summary>
        /// Reply callbacks take the server result code first. The two event callbacks,
        /// OnMateInvitationReceivedCallback and OnInvitationRejectedCallback, take only the data.
        /// </summary>
        public Action<short, CharacterData> OnInviteMateCallback = (t, data) => { };
        public Action<FriendshipInvitementData> OnMateInvitationReceivedCallback = (t) => { };
        public Action<short, QuantityData> OnGetTotalInvitationsCallback = (t, data) => { };
        public Action<short, FriendshipInvitementData[]> OnGetInvitationsCallback = (t, data) => { };
        public Action<short, CharacterData> OnAddToMatesCallback = (t, data) => { };
        public Action<short, QuantityData> OnGetTotalMatesCallback = (t, data) => { };
        public Action<short, ShortUserInfoData[]> OnGetMatesCallback = (t, data) => { };
        public Action<short, CharacterData> OnRemoveMateCallback = (t, data) => { };
        /// <summary>
        /// Fires on the reply to this client's own RejectInvitation call, whereas
        /// OnInvitationRejectedCallback fires on a pushed InvitationRejected event.
        /// </summary>
        public Action<short, CharacterData> OnRejectInvitationCallback = (t, data) => { };
        public Action<FriendshipInvitementData> OnInvitationRejectedCallback = (t) => { };
        public Action<short, QuantityData> OnGetTotalRejectsCallback = (t, data) => { };
        public Action<short, FriendshipInvitementData[]> OnGetRejectsCallback = (t, data) => { };
        public Action<short> OnClearRejectsCallback = (t) => { };

        static MatesManager()
        {
            Instance = new MatesManager();
        }

        protected MatesManager()
        {
            // Nothing here unsubscribes, so both static events keep this instance and its
            // dispatchers reachable for as long as the events exist.
            MatesResponseHandler.OnMatesMessageReceived += OnMatesMessageReceived;
            MatesEventHandler.OnMatesEventReceived += OnMatesEventReceived;
        }

        public void InviteMate(FriendshipPropositionData data)
        {
            Send(new InviteMateRequest(data));
        }

        public void GetTotalInvitations()
        {
            Send(new GetTotalMateInitationsRequest());
        }

        public void GetInvitations(UInt32 offset, UInt32 count)
        {
            Send(new GetMateInvitationsRequest(offset, count));
        }

        public void AddToMates(UInt64 userCharacterId)
        {
            Send(new AddToMatesRequest(userCharacterId));
        }

        public void GetTotalMates()
        {
            Send(new GetTotalMatesRequest());
        }

        public void GetMates(UInt32 offset, UInt32 count)
        {
            Send(new GetMatesRequest(offset, count));
        }

        public void RemoveMate(UInt64 characterId)
        {
            Send(new RemoveMateRequest(characterId));
        }

        public void RejectInvitation(FriendshipPropositionData data)
        {
            Send(new RejectMateInvitationRequest(data));
        }

        public void GetTotalRejects()
        {
            Send(new GetTotalMatesRejectsRequest());
        }

        public void GetRejects(UInt32 offset, UInt32 count)
        {
            Send(new GetMatesRejectsRequest(offset, count));
        }

        public void ClearRejects()
        {
            Send(new ClearMatesRejectsRequest());
        }

        #region Private Methods

        /// <summary>
        /// Sends each request with OnMatesMessageReceived as its reply callback, so direct replies
        /// reach the same dispatcher as replies raised through the static response event.
        /// </summary>
        private void Send(SocialServerRequest request)
        {
            request.Send(OnMatesMessageReceived);
        }

        void OnMatesMessageReceived(int subCode, short resultCode, ClientData data)
        {
            switch (subCode)
            {
                case (int)SocialMessageCode.InviteMate:
                    // These casts are unchecked, so data of another type throws
                    // InvalidCastException before any callback runs.
                    var inviteToMateResult = (CharacterData)data;
                    OnInviteMateCallback(resultCode, inviteToMateResult);
                    break;

                case (int)SocialMessageCode.GetTotalMatesInvitations:
                    var getTotalInvtationsResult = (QuantityData)data;
                    OnGetTotalInvitationsCallback(resultCode, getTotalInvtationsResult);
                    break;

                case (int)SocialMessageCode.GetMatesInvitations:
                    var getInvitRequest = (ClientDataList<FriendshipInvitementData>)data;
                    // Null list data gives the callback a null array rather than an empty one;
                    // otherwise Items is turned into an array with ToArray, so a list of three
                    // invitations becomes a three-element array.
                    OnGetInvitationsCallback(resultCode, getInvitRequest != null ? getInvitRequest.Items.ToArray() : null);
                    break;

                case (int)SocialMessageCode.AddToMates:
                    var addToMatesResult = (CharacterData)data;
                    OnAddToMatesCallback(resultCode, addToMatesResult);
                    break;

                case (int)SocialMessageCode.GetTotalMates:
                    var getTotalMatesResult = (QuantityData)data;
                    OnGetTotalMatesCallback(resultCode, getTotalMatesResult);
                    break;

                case (int)SocialMessageCode.GetMates:
                    var getMatesRequest = (ClientDataList<ShortUserInfoData>)data;
                    OnGetMatesCallback(resultCode, getMatesRequest != null ? getMatesRequest.Items.ToArray() : null);
                    break;

                case (int)SocialMessageCode.RemoveMate:
                    var removeMateResult = (CharacterData)data;
                    OnRemoveMateCallback(resultCode, removeMateResult);
                    break;

                case (int)SocialMessageCode.RejectMateInvitation:
                    var rejectInvitationResult = (CharacterData)data;
                    OnRejectInvitationCallback(resultCode, rejectInvitationResult);
                    break;

                case (int)SocialMessageCode.GetTotalMatesRejects:
                    var getTotalRejectsResult = (QuantityData)data;
                    OnGetTotalRejectsCallback(resultCode, getTotalRejectsResult);
                    break;

                case (int)SocialMessageCode.GetMatesRejects:
                    var getRejectsResult = (ClientDataList<FriendshipInvitementData>)data;
                    OnGetRejectsCallback(resultCode, getRejectsResult != null ? getRejectsResult.Items.ToArray() : null);
                    break;

                // ClearMatesRejects carries no data, so only the result code is passed on.
                case (int)SocialMessageCode.ClearMatesRejects:
                    OnClearRejectsCallback(resultCode);
                    break;

                default:
                    // Enum.GetName returns null for a number outside SocialMessageCode, so only
                    // subcodes defined in that enum are logged with a readable name, and no
                    // callback fires.
                    GameNetworkClient.Instance.GetGlobalLogger().LogFormatDebug("Invalid mates command {0}.", Enum.GetName(typeof(SocialMessageCode), subCode));
                    break;
            }
        }

        /// <summary>
        /// Events carry no result code, unlike replies, but their subcodes come from the same
        /// SocialMessageCode values.
        /// </summary>
        void OnMatesEventReceived(int subCode, ClientData clientData)
        {
            switch (subCode)
            {
                case (int)SocialMessageCode.MateInvitation:
                    // Uses the same unchecked cast as the reply dispatcher, so data of the wrong
                    // type throws before the callback runs.
                    var mateInvitationResult = (FriendshipInvitementData)clientData;
                    OnMateInvitationReceivedCallback(mateInvitationResult);
                    break;

                case (int)SocialMessageCode.InvitationRejected:
                    var rejectInvitationResult = (FriendshipInvitementData)clientData;
                    OnInvitationRejectedCallback(rejectInvitationResult);
                    break;

                default:
                    // Unknown event subcodes are only logged at debug level.
                    GameNetworkClient.Instance.GetGlobalLogger().LogFormatDebug("Invalid mates event {0}.", Enum.GetName(typeof(SocialMessageCode), subCode));
                    break;
            }
        }

        #endregion
    }

}
