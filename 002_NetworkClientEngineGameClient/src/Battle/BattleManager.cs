/*
 * Client-side hub for battle traffic. Public methods build a request and send it, and server
 * replies and pushed events come back through two static delegates that the private constructor
 * subscribes to. Replies are routed by subcode to callbacks that take only a result code, while
 * pushed events are cast to their payload type and handed to callbacks that take data. The single
 * instance is created in the static constructor, so the subscriptions are made once, when the type
 * is first used. Callers assign the public Action fields to get results; each starts as an empty
 * delegate, so invoking it before assignment does nothing.
 */
namespace Network.ClientEngine.GameClient.Battle
{
    using Handlers;
    using Requests;
    using System;

    using Network.Data.Battle;
    using Network.Data.Common;

    public class BattleManager
    {
        public static BattleManager Instance { get; private set; }

        static BattleManager()
        {
            Instance = new BattleManager();
        }

        /// <summary>
        /// These are public fields, not events, so assigning one replaces any earlier handler.
        /// Setting one to null makes its case throw when it is invoked.
        /// </summary>
        public Action<short> OnSearchBattleCallback = delegate { };
        public Action<StartBattleData> OnStartBattleCallback = delegate { };
        public Action<NewMoveData> OnStartMoveCallback = delegate { };
        public Action<BattleResultsData> OnBattleFinishedCallback = delegate { };
        public Action<short> OnSendBattleCommandCallback = delegate { };
        public Action<short> OnSendMoveFinishedApprovalCallback = delegate { };

        /// <summary>
        /// Hooks the replies and the events to the two dispatchers below, which run for every
        /// battle message whatever request caused it.
        /// </summary>
        private BattleManager()
        {
            BattleServerResponseHandler.OnBattleMessageReceived += OnBattleMessageReceived;
            BattleServerEventHandler.OnBattleEventReceived += OnBattleEventReceived;
        }

        public void SearchBattle()
        {
            Send(new SearchBattleRequest());
        }

        public void SendBattleCommand(BattleCommandData command)
        {
            Send(new SendBattleCommandRequest(command));
        }

        public void SendMoveFinishedApproval(FinishedMoveData data)
        {
            Send(new SendMoveFinishedApprovalRequest(data));
        }

        /// <summary>
        /// Every request goes out with OnBattleMessageReceived as its reply handler, the same
        /// method the constructor hooks to the shared response delegate.
        /// </summary>
        private void Send(BattleServerRequest request)
        {
            request.Send(OnBattleMessageReceived);
        }

        /// <summary>
        /// All three reply cases ignore data and pass on only the result code.
        /// </summary>
        private void OnBattleMessageReceived(int subCode, short resultCode, ClientData data)
        {
            switch (subCode)
            {
                case (int)BattleMessageCode.SearchBattle:
                    {
                        OnSearchBattleCallback(resultCode);
                        break;
                    }

                case (int)BattleMessageCode.BattleCommand:
                    {
                        OnSendBattleCommandCallback(resultCode);
                        break;
                    }

                case (int)BattleMessageCode.MoveFinished:
                    {
                        OnSendMoveFinishedApprovalCallback(resultCode);
                        break;
                    }

                default:
                    // Enum.GetName returns null for a subcode that has no enum member, so the name
                    // argument is null then.
                    GameNetworkClient.Instance.GetGlobalLogger().LogFormatDebug("Invalid battle info command {0}.", Enum.GetName(typeof(BattleMessageCode), subCode));
                    break;
            }
        }

        /// <summary>
        /// Handles messages the server pushes without a request, so there is no result code, only
        /// the payload.
        /// </summary>
        private void OnBattleEventReceived(int subCode, ClientData data)
        {
            switch (subCode)
            {
                // Marks the start of a battle.
                case (int)BattleMessageCode.StartBattle:
                    {
                        // This is an explicit cast, so a payload of another type throws
                        // InvalidCastException, while a null payload reaches the callback as null.
                        StartBattleData startBattleData = (StartBattleData)data;
                        OnStartBattleCallback(startBattleData);
                        break;
                    }

                // Marks the start of a new move.
                case (int)BattleMessageCode.StartNewMove:
                    {
                        NewMoveData newMoveData = (NewMoveData)data;
                        OnStartMoveCallback(newMoveData);
                        break;
                    }

                // Carries the final battle results.
                case (int)BattleMessageCode.BattleFinished:
                    {
                        BattleResultsData battleResult = (BattleResultsData)data;
                        OnBattleFinishedCallback(battleResult);
                        break;
                    }
                default:
                    // Subcodes with no case are only logged; no callback runs.
                    GameNetworkClient.Instance.GetGlobalLogger().LogFormatDebug("Invalid battle info event {0}.", Enum.GetName(typeof(BattleMessageCode), subCode));
                    break;
            }
        }
    }
}
