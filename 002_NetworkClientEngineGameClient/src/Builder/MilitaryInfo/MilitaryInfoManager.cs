/*
 * Client entry point for reading and updating the player's unit information on the builder server.
 * Each public method builds a request and sends it with the dispatcher as its reply handler. The
 * private constructor also hooks that dispatcher to the military-info handlers' shared static
 * delegate. The dispatcher picks the callback by subcode, and only the read reply carries data.
 */
namespace Network.ClientEngine.GameClient.Builder.MilitaryInfo
{
    using Handlers;
    using Requests;
    using System;

    using Network.ClientEngine.GameClient.Builder.Requests;
    using Network.Data.CityBuilder;
    using Network.Data.Common;

    public sealed class MilitaryInfoManager
    {
        public static MilitaryInfoManager Instance { get; private set; }

        static MilitaryInfoManager()
        {
            Instance = new MilitaryInfoManager();
        }
        
        /// <summary>
        /// The array is null when the reply carried no payload; otherwise it holds the list's
        /// items.
        /// </summary>
        public Action<short, UserUnitsInfoData[]> OnGetUserUnitsInfoCallback = delegate { };
        public Action<short> OnUpdateUserUnitsInfoCallback = delegate { };

        /// <summary>
        /// Subscribes once, because only the static constructor creates an instance.
        /// </summary>
        private MilitaryInfoManager()
        {
            MilitaryInfoResponseHandler.OnMilitaryInfoMessageReceived += OnMilitaryInfoMessageReceived;
        }

        public void GetUserUnitsInfo()
        {
            Send(new GetUserUnitsInfoRequest());
        }

        public void UpdateUserUnitsInfo(UserUnitsInfoData[] info)
        {
            Send(new UpdateUserUnitsInfoRequest(info));
        }

        private void Send(BuilderServerRequest request)
        {
            request.Send(OnMilitaryInfoMessageReceived);
        }

        private void OnMilitaryInfoMessageReceived(int subCode, short resultCode, ClientData data)
        {
            switch (subCode)
            {
                // The list is copied into an array.
                case (int)CityBuilderMessageCode.GetUnitsInfo:
                    {
                        // A payload of another type throws InvalidCastException. A null payload
                        // stays null and gives the callback a null array.
                        ClientDataList<UserUnitsInfoData> userInfo = (ClientDataList<UserUnitsInfoData>)data;
                        OnGetUserUnitsInfoCallback(resultCode, userInfo != null ? userInfo.Items.ToArray() : null);
                        break;
                    }

                // The update reply hands on only the result code.
                case (int)CityBuilderMessageCode.UpdateUserUnitsInfo:
                    {
                        OnUpdateUserUnitsInfoCallback(resultCode);
                        break;
                    }

                default:
                    // Enum.GetName gives null for an undefined subcode, so the logged name
                    // argument is null in that case.
                    GameNetworkClient.Instance.GetGlobalLogger().LogFormatDebug("Invalid military info command {0}.", Enum.GetName(typeof(CityBuilderMessageCode), subCode));
                    break;
            }
        }
    }
}
