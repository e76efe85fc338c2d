using UnityEngine;

/// <summary>
/// Represent is a class that is designed 
/// to implement the functionality portion
/// of the system.
/// </summary>
/// <ingroup WinConditions
[System.Serializable]
public class GCCollectMoney : GCWinBase, IRemoteConfigurationSeriazable
{
    
    [SerializeField]
    private int moneyLimit = 0;

    private static string moneyLimitKey = "MoneyLimit";

    public int MoneyLimit
    {
        get {
            return RemoteConfigurationCore.Instance.GetMatchConditionConfigurationValue
            (this, moneyLimitKey, moneyLimit);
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
        this.description = "LEVEL_TASK_COLLECT_MONEY";
    }

    public override bool CheckCondition()
    {
        bool cond = false;
        
        Player player = BattleControllers.GetPlayersController ().GetLocalPlayer ();
        if (player != null)
        {
            // A strict comparison: with a limit of 100, the player needs 101 money.
            cond = this.MoneyLimit < player.Money;
        }
        
        return cond;
    }

    
    public int CheckMoney()
    {
        return BattleControllers.GetPlayersController().GetLocalPlayer().Money;
    }

    public override void Clone(GCBase other)
    {
        base.Clone(other);
        // other must be a GCCollectMoney.
        moneyLimit = (other as GCCollectMoney).moneyLimit;
    }

    public override bool OnGui()
    {
        return false;
    }

    public override object[] GetTokens()
    {
        object[] tokens = new object[1];
        tokens [0] = this.MoneyLimit;
        
        return tokens;
    }
    

    
    public void StoreToRemoteConfiguration()
    {
        RemoteConfigurationCore.BeginMatchConditionConfigurator (this);
        RemoteConfigurationCore.StoreMatchConditionConfiguratorValue (moneyLimitKey, moneyLimit.ToString ());
        RemoteConfigurationCore.EndMatchConditionConfigurator ();
        
    }

    
    public void ReadFromRemoteConfiguration()
    {
        this.moneyLimit = this.MoneyLimit;        
    }

    
}
