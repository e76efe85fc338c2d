using UnityEngine;

/// <summary>
/// Represent base class that is designed 
/// to implement the functionality portion
/// of the system.
/// </summary>
/// <ingroup Rewards
public class RewardBase : MonoBehaviour
{
    /// <summary>
    /// For use into level report dialog.
    /// </summary>
    public string description;

    [SerializeField]
    private bool showInProgress = false;

    /// <summary>
    /// The remote value is a string, so it must parse as a boolean; bool.Parse throws on any other
    /// text.
    /// </summary>
    public bool ShowInProgress
    {
        get {
            string str = RemoteConfigurationCore.Instance.GetMatchRewardConfigurationValue
                        (this,showInPogressKey,showInProgress.ToString (),true);
            return bool.Parse(str);
        }
    }



    virtual public void Apply()
    {
    }

    virtual public bool OnGui()
    {
        return false;
    }

    virtual public object[] GetTokens()
    {
        return null;
    }

    /// <summary>
    /// This key is shared by every reward type; the Begin call of the subclass decides which entry
    /// it is stored under.
    /// </summary>
    private static string showInPogressKey = "ShowInProgress";

    /// <summary>
    /// Writes only inside an open match-reward configurator, which the subclass opens and closes.
    /// </summary>
    public void StoreToRemoteConfiguration()
    {
        RemoteConfigurationCore.StoreMatchRewardConfiguratorValue (showInPogressKey, showInProgress.ToString ());
    }

    public void ReadFromRemoteConfiguration()
    {
        this.showInProgress = this.ShowInProgress;
    }
}
