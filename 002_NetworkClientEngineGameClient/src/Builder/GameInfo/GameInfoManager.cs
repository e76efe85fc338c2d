/*
 * Singleton that requests static game data from the builder server: fractions, relief elements,
 * world regions, conflicts and unit types. Each public sender sends one generic request that
 * carries only a sub-code. Replies return through a single method, which is hooked to the
 * game-info response handler and is also passed to ClientRequest.Send for send failures. That
 * method casts the payload to the list type for the sub-code, copies it into an array and calls
 * the matching callback. Callbacks default to no-op lambdas, so a caller overwrites only the ones
 * it needs.
 */
using System;

namespace Network.ClientEngine.GameClient.Builder.GameInfo
{
    public class GameInfoManager
    {
        public static GameInfoManager Instance { get; private set; }

        static GameInfoManager()
        {
            Instance = new GameInfoManager();
        }

        #region Actions
        /// <summary>
        /// Each callback receives the server's result code and either an array of items or null
        /// when there was no data, as after a failed send.
        /// </summary>
        public Action<short, Data.CityBuilder.FractionData[]> OnGetFractionsCallback = (resultCode, data) => { };
        public Action<short, Data.CityBuilder.ReliefElementData[]> OnGetReliefElementsCallback = (resultCode, data) => { };

        public Action<short, Data.CityBuilder.WorldRegionData[]> OnGetWorldRegionsCallback = (resultCode, data) => { };
        public Action<short, Data.CityBuilder.ConflictData[]> OnGetConflictsCallback = (resultCode, data) => { };

        public Action<short, Data.CityBuilder.UnitTypeData[]> OnGetUnitsTypesCallback = (resultCode, data) => { };
        #endregion

        #region RequestSenders
        public void GetFracrions()
        {
            SendRequest((int)Data.CityBuilder.CityBuilderMessageCode.GetFractions);
        }
        
        public void GetReliefElements()
        {
            SendRequest((int)Data.CityBuilder.CityBuilderMessageCode.GetReliefElements);
        }

        public void GetWorldRegions()
        {
            SendRequest((int)Data.CityBuilder.CityBuilderMessageCode.GetWorldRegions);
        }

        public void GetConflicts()
        {
            SendRequest((int)Data.CityBuilder.CityBuilderMessageCode.GetConflicts);
        }

        public void GetUnitsTypes()
        {
            SendRequest((int)Data.CityBuilder.CityBuilderMessageCode.GetUnitsTypes);
        }
        #endregion

        /// <summary>
        /// Every instance built adds another subscription to the shared static hook; the static
        /// constructor builds exactly one.
        /// </summary>
        protected GameInfoManager()
        {
            Handlers.GameInfoResposeHandler.OnGameInfoMessageReceived += OnGameInfoMessageReceived;
        }

        /// <summary>
        /// The game-info requests differ only by sub-code, so one request type carries it. If
        /// sending fails, ClientRequest.Send calls back here at once with CannotSendRequest and
        /// null data.
        /// </summary>
        private void SendRequest(int subCode)
        {
            var request = new Requests.GameInfoRequest(subCode);
            request.Send(OnGameInfoMessageReceived);
        }

        /// <summary>
        /// Dispatches on the sub-code, which the handler or the failed request supplies. Each case
        /// casts to the list type for its sub-code; a payload of another type makes the cast throw.
        /// </summary>
        void OnGameInfoMessageReceived(int subCode, short resultCode, Network.Data.Common.ClientData data)
        {
            switch(subCode)
            {
                case (int)Data.CityBuilder.CityBuilderMessageCode.GetFractions:
                    var fractions = (Data.Common.ClientDataList<Data.CityBuilder.FractionData>)data;
                    // Null data reaches the callback as a null array rather than an empty one.
                    // Otherwise the list items are copied into a new array, so the callback does
                    // not hold the list itself.
                    OnGetFractionsCallback(resultCode, fractions != null ? fractions.Items.ToArray() : null);
                    break;
                case (int)Data.CityBuilder.CityBuilderMessageCode.GetReliefElements:
                    var reliefElements = (Data.Common.ClientDataList<Data.CityBuilder.ReliefElementData>) data;
                    OnGetReliefElementsCallback(resultCode, reliefElements != null ? reliefElements.Items.ToArray() : null);
                    break;
                case (int) Data.CityBuilder.CityBuilderMessageCode.GetWorldRegions:
                    var worldRegions = (Data.Common.ClientDataList<Data.CityBuilder.WorldRegionData>)data;
                    OnGetWorldRegionsCallback(resultCode, worldRegions != null ? worldRegions.Items.ToArray() : null);
                    break;
                case (int) Data.CityBuilder.CityBuilderMessageCode.GetConflicts:
                    var conflicts = (Data.Common.ClientDataList<Data.CityBuilder.ConflictData>)data;
                    OnGetConflictsCallback(resultCode, conflicts != null ? conflicts.Items.ToArray() : null);
                    break;
                case (int) Data.CityBuilder.CityBuilderMessageCode.GetUnitsTypes:
                    var unitsTypes = (Data.Common.ClientDataList<Data.CityBuilder.UnitTypeData>) data;
                    OnGetUnitsTypesCallback(resultCode, unitsTypes != null ? unitsTypes.Items.ToArray() : null);
                    break;
                default:
                    // Sub-codes without a case are only logged at debug level, so no callback
                    // fires for them.
                    GameNetworkClient.Instance.GetGlobalLogger().LogFormatDebug("Invalid game info command {0}.", Enum.GetName(typeof(Data.CityBuilder.CityBuilderMessageCode), subCode));
                    break;
            }
        }
    }
}
