/*
 * Client front for the social server's black list: adding and removing a character, reading a page
 * of entries, and reading the list's size. Each public method wraps its arguments in a request and
 * sends it with OnBlackListMessageReceived as the reply handler. The constructor hooks the same
 * method to the black-list handlers' shared delegate. The dispatcher casts the payload to the type
 * its subcode carries and passes it, with the result code, to the matching public callback.
 */
namespace Network.ClientEngine.GameClient.Social.BlackList
{
    using Handlers;
    using UsersInfo;
    using System;
    using GameClient.Social.Requests;
    using Network.ClientEngine.GameClient.Social.BlackList.Requests;
    using Network.Data.Common;
    using Network.Data.Social;

    public class BlackListManager
    {
        public static BlackListManager Instance { get; private set; }

        static BlackListManager()
        {
            Instance = new BlackListManager();
        }
        
        /// <summary>
        /// Each callback starts as an empty delegate, so a reply that arrives before a caller
        /// assigns one is dropped without error.
        /// </summary>
        public Action<short, CharacterData> OnAddToBlackListCallback = delegate { };
        public Action<short, ShortUserInfoData[]> OnGetBlackListCallback = delegate { };
        public Action<short, CharacterData> OnRemoveFromBlackListCallback = delegate { };
        public Action<short, QuantityData> OnGetBlackListSizeCallback = delegate { };

        /// <summary>
        /// Each construction adds one more subscription to the shared delegate. The static
        /// constructor makes one instance, so there is one subscription unless further instances
        /// are built.
        /// </summary>
        protected BlackListManager()
        {
            BlackListResponseHandler.OnBlackListMessageReceived += OnBlackListMessageReceived;
        }

        public void AddToBlackList(ulong userCharacterId)
        {
            Send(new AddToBlackListRequest(userCharacterId));
        }

        public void RemoveFromBlackList(ulong userCharacterId)
        {
            Send(new RemoveFromBlackListRequest(userCharacterId));
        }

        /// <summary>
        /// The uint offset and count widen without loss to the ulong parameters that
        /// GetBlackListRequest takes.
        /// </summary>
        public void GetBlackList(uint offset, uint count)
        {
            Send(new GetBlackListRequest(offset, count));
        }

        public void GetBlackListSize()
        {
            Send(new GetBlackListSizeRequest());
        }
        
        private void Send(SocialServerRequest request)
        {
            request.Send(OnBlackListMessageReceived);
        }

        private void OnBlackListMessageReceived(int subCode, short resultCode, ClientData data)
        {
            switch (subCode)
            {
                case (int)SocialMessageCode.AddToBlackList:
                {
                    // A payload of another type throws InvalidCastException; a null payload is
                    // passed on as null.
                    CharacterData userData = (CharacterData)data;
                    OnAddToBlackListCallback(resultCode, userData);
                    break;
                }
                case (int)SocialMessageCode.GetBlackListSize:
                {
                    QuantityData count = (QuantityData)data;
                    OnGetBlackListSizeCallback(resultCode, count);
                    break;
                }
                // The list is copied into an array before it is handed on.
                case (int)SocialMessageCode.GetBlackList:
                {
                    ClientDataList<ShortUserInfoData> totalCount = (ClientDataList<ShortUserInfoData>)data;
                    // A null payload gives the callback a null array rather than an empty one.
                    OnGetBlackListCallback(resultCode, totalCount != null ? totalCount.Items.ToArray() : null);
                    break;
                }
                case (int)SocialMessageCode.RemoveFromBlackList:
                {
                    CharacterData userData = (CharacterData)data;
                    OnRemoveFromBlackListCallback(resultCode, userData);
                    break;
                }
                default:
                    // Enum.GetName returns null for a subcode with no SocialMessageCode member.
                    GameNetworkClient.Instance.GetGlobalLogger().LogFormatDebug("Invalid black list info command {0}.", Enum.GetName(typeof(SocialMessageCode), subCode));
                    break;
            }
        }
    }

}
