using UnityEngine;

/// <summary>
/// Represent is a class that is designed 
/// to implement the functionality portion
/// of the system.
/// </summary>
/// <ingroup WinConditions
public class GCAchieveStage : GCWinBase , IRemoteConfigurationSeriazable
{
    [SerializeField]
    private int phase = 0;

    private static string phaseKey = "Phase";

    /// <summary>
    /// The remote match-condition value overrides the inspector phase.
    /// </summary>
    public int Phase
    {
        get {
            return RemoteConfigurationCore.Instance.GetMatchConditionConfigurationValue
            (this, phaseKey, phase);
        }
    }

    /// <summary>
    /// !Attention: Use this method instead of Awake to
    /// avoid a fiasco when different programmers write
    /// their own Awake methods and to avoid a situation
    /// when Awake is not called at all!
    /// </summary>
    public void Reset()
    {
        this.description = "LEVEL_TASK_ACHIEVE_STAGE";
    }

    public override bool CheckCondition()
    {
        bool cond = false;
        
        Player player = BattleControllers.GetPlayersController ().GetLocalPlayer ();
        if (player != null)
        {
            // Met once the local player's phase reaches the target; for example a target of 3 is
            // met at phase 3.
            cond = Phase <= player.Phase;
        }
        
        // Stays false while there is no local player.
        return cond;
    }
    
    /// <summary>
    /// other must be a GCAchieveStage, or the cast yields null and throws.
    /// </summary>
    public override void Clone(GCBase other)
    {
        base.Clone(other);
        // Copies the raw field, not the remote-resolved Phase.
        phase = (other as GCAchieveStage).phase;
    }

    public override bool OnGui()
    {
        return false;
    }

    public override object[] GetTokens()
    {
        object[] tokens = new object[1];
        tokens [0] = this.Phase;

        return tokens;
    }

    public void StoreToRemoteConfiguration()
    {
        RemoteConfigurationCore.BeginMatchConditionConfigurator (this);
        RemoteConfigurationCore.StoreMatchConditionConfiguratorValue (phaseKey, phase.ToString ());
        RemoteConfigurationCore.EndMatchConditionConfigurator ();
    }

    public void ReadFromRemoteConfiguration()
    {
        this.phase = this.Phase;
    }
}
