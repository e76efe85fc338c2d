/*
 * Paces a lockstep battle simulation. Each Process call is one update counted against the current
 * move's budget. When the count reaches totalMoveUpdates, the move is finished: a FinishedMoveData
 * is built and the latency counter starts. Once the count passes totalMoveUpdates plus
 * totalLatencyUpdates, the next move's commands are applied if one has arrived; otherwise the
 * simulation pauses. OnNewMoveReceived stores the next move, and Init must run before Process or
 * StoreKilledUnit.
 */
using Network.Data.Battle;
using Network.ClientEngine.GameClient.Battle;
using System.Collections.Generic;


public class LockStepController
{
    private long battleMoveNumber;
    private Observer<bool> battleIsFinishedObserver = new Observer<bool>();

    private BattleCommandData[] battleCommands;

    /// <summary>
    /// Unit types recorded since the last move finish. The count is reported at the finish and then
    /// the list is cleared.
    /// </summary>
    private List<UnitType> killedUnitsQueue;
    private List<BattleCommandBase> lastCommands = new List<BattleCommandBase>();

    /// <summary>
    /// Counts Process calls from a move finish until the next move arrives.
    /// </summary>
    private LatencyCounter latencyCounter;
    private int totalMoveUpdates;
    private int totalLatencyUpdates;
    private int currentMoveUpdate;

    private NewMoveData nextMoveData;

    public Observer<bool> BattleIsFinishedObserver
    {
        get
        {
            return battleIsFinishedObserver;
        }
    }

    public long BattleMoveNumber
    {
        get
        {
            return battleMoveNumber;
        }
    }

    public IEnumerable<BattleCommandData> BattleCommands
    {
        get
        {
            return battleCommands;
        }
    }

    /// <summary>
    /// Determines whether we can move to next simulation step or should stop at current position, while wait for new moves.
    /// </summary>
    public bool IsSimulationEnabled
    {
        // Changed only in the waiting branch of Process, which logs only when the value flips.
        get; private set;
    }

    public void StoreKilledUnit(UnitType unitType)
    {
        killedUnitsQueue.Add(unitType);
    }

    public void Init()
    {
        // The update counters start at zero and are not reset here, so the first Process call
        // finishes move 0 at once.
        battleMoveNumber = 0;
        killedUnitsQueue = new List<UnitType>();
        latencyCounter = new LatencyCounter();
        IsSimulationEnabled = false;
    }

    public void DeInit()
    {
    }

    public void Process()
    {
        // Ticks before the checks, and only counts while enabled, that is between a move finish
        // and the arrival of a new move.
        latencyCounter.Tick();

        // For example, with totals 10 and 3, the move finishes at update 10. Updates 11 to 13 only
        // wait. From 14 on, each call starts the next move if one has arrived, or keeps the
        // simulation paused.
        if (currentMoveUpdate == totalMoveUpdates)
        {
            ProcessMoveFinish();
        }
        else if (currentMoveUpdate > (totalMoveUpdates + totalLatencyUpdates))
        {
            if (nextMoveData != null)
            {
                if (!IsSimulationEnabled)
                {
                    DebugExtension.Log("Lock step controller: Continue simulation after pause.");
                }

                IsSimulationEnabled = true;

                ProcessMoveStart();
            }
            else
            {
                if (IsSimulationEnabled)
                {
                    DebugExtension.Log("Lock step controller: Pause simulation because of network delays.");
                }

                IsSimulationEnabled = false;
            }
        }

        currentMoveUpdate++;
    }

    private void ProcessMoveStart()
    {
        // All commands of the new move are applied in order inside this one Process call.
        foreach (BattleCommandData data in nextMoveData.Commands)
        {
            BattleCommandBase command = BattleCommandFactory.CommandFromData(data);
            command.Apply();
        }

        totalMoveUpdates = nextMoveData.TotalMoveUpdates;
        totalLatencyUpdates = nextMoveData.TotalLatencyUpdates;
        // Reset to 0 here and raised to 1 at the end of the same Process call, so the move's first
        // counted update is 1.
        currentMoveUpdate = 0;
        nextMoveData = null;
    }

    private void ProcessMoveFinish()
    {
        FinishedMoveData data = new FinishedMoveData();
        data.MoveNumber = battleMoveNumber;
        data.CheckSum = BattleControllers.CalculateCheckSum();
        data.HasUnits = BattleControllers.GetPlayersController().GetLocalPlayer().GetUnitsOnMap().Count > 0;
        		data.KilledUnitsQuantity = (uint)killedUnitsQueue.Count;
        		// Value is read before the Reset below, so it reports how many updates were spent
        		// waiting for the previous move.
        		data.LatencyUpdates = latencyCounter.Value;
        		killedUnitsQueue.Clear ();

        // The code -2 is not 13, so the handler logs it.
        OnMoveFinishedUpprovalSent(-2);

        latencyCounter.Reset();
        // Counting restarts from zero and runs until OnNewMoveReceived disables it.
        latencyCounter.Enable(true);
    }

    public void SendBattleCommand(BattleCommandBase command)
    {
        this.lastCommands.Add(command);
        // The list is first-in first-out: the handler applies the oldest queued command and then
        // removes it.
        OnBattleCommandSent(-2);
    }

    private void OnBattleCommandSent(short errorCode)
    {
        // With code 12 the command is not applied, but it is still removed from the queue.
        if (errorCode != 12)
        {
            if (lastCommands.Count > 0)
            {
                this.lastCommands[0].Apply();
            }
        }

        this.lastCommands.RemoveAt(0);
    }

    private void OnNewMoveReceived(NewMoveData newMoveData)
    {
        // Stopping the counter keeps its value until the next move finish reads it and resets it.
        latencyCounter.Enable(false);
        battleMoveNumber = newMoveData.MoveNumber;

        this.nextMoveData = newMoveData;
    }

    private void OnMoveFinishedUpprovalSent(short errorCode)
    {
        // Ignore this error code when battle is finished faster by some player
        // and current player is not sending new commands to server.
        if (errorCode != 13)
        {
            DebugExtension.Log("Unable to send move finished approval. Error code is " + errorCode);
        }
    }

    private void OnBattleFinished(BattleResultsData battleResult)
    {
        DebugExtension.Log("OnBattleFinished " + battleResult.IsWinner);
        battleIsFinishedObserver.RaiseEvent(battleResult.IsWinner);
    }

    /// <summary>
    /// A Tick counter that starts disabled at zero and counts only while Enable(true) is in effect.
    /// </summary>
    private class LatencyCounter
    {
        private bool isEnabled;

        public LatencyCounter()
        {
            this.isEnabled = false;
            this.Reset();
        }

        public int Value
        {
            get; private set;
        }

        public void Enable(bool enable)
        {
            this.isEnabled = enable;
        }

        public void Reset()
        {
            this.Value = 0;
        }

        public void Tick()
        {
            if (isEnabled)
            {
                ++this.Value;
            }
        }
    }
}
