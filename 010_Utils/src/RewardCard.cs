/*
 * A reward that gives cards to the player profile: either every listed card ID, or one ID picked
 * at random. The effective list and random flag are read through RemoteConfigurationCore. CardIDs
 * parses a remote string split on ';' or ',' and falls back to the serialized list when that
 * string is null or empty, while StoreToRemoteConfiguration writes the list joined with ';'.
 * ReadFromRemoteConfiguration copies the effective values into the fields. Apply and GetTokens
 * read the fields directly, so in random mode Apply must run before GetTokens can report the
 * chosen card.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Represent is a class that is designed 
/// to implement the functionality portion
/// of the system.
/// </summary>
/// <ingroup Rewards
public class RewardCard : RewardBase, IRemoteConfigurationSeriazable
{
    [SerializeField]
    private List<string> cardIDs = null;

    [SerializeField]
    private bool random = false;

    /// <summary>
    /// Set only by Apply in random mode; until then it stays empty, and so does the token that
    /// GetTokens returns.
    /// </summary>
    private string randomCardID = string.Empty;

    private static string cardIDsKey = "CardIDs";

    private static string randomModeKey = "RandomMode";

    public string RandomCardID
    {
        get{ 
            return randomCardID;
        }
        private set{ 
            randomCardID = value;
        }
    }



    public bool RandomCard
    {
        get{
            // The serialized flag is passed as text and parsed back, so a remote value must be a
            // string that bool.Parse accepts, such as "True" or "false".
            string str= RemoteConfigurationCore.Instance.GetMatchRewardConfigurationValue
                        (this,randomModeKey,random.ToString (),true);
            return bool.Parse (str);
        }
    }

    public List<string> CardIDs
    {
        get{
            // A null default selects the string overload. A null or empty result keeps the
            // serialized list instead of producing an empty one.
            string str = RemoteConfigurationCore.Instance.GetMatchRewardConfigurationValue
                (this, cardIDsKey, (string)null, true);
            List<string> ret = cardIDs;

            if (string.IsNullOrEmpty (str) == false)
            {
                ret = StringToCardIDs (str);
            }
            return ret;
        }
    }

    public override void Apply()
    {
		HCPlayerProfileCards cards = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileCards>();
        if (random)
        {
            // Random.Range with int arguments excludes the upper bound, so with 3 IDs the index is
            // 0, 1 or 2; an empty list would make the indexer throw.
            int index = Random.Range(0, cardIDs.Count);
            RandomCardID = cardIDs[index];
			cards.TakeCard(randomCardID, 1);
        }
        else
        {
            // Each entry is granted once, so an ID listed twice grants two cards.
            foreach (string card in cardIDs)
			cards.TakeCard(card, 1);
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
        this.description = "LEVEL_REWARD_CARD";
        // Creates the list when the component is first added or reset in the editor, so Apply,
        // GetTokens and CardIDsToString have a list to iterate.
        if (cardIDs == null)
        {
            cardIDs = new List<string>();
        }
    }

    public override bool OnGui()
    {
        return false;
    }



    public override object[] GetTokens()
    {
        object[] tokens = null;
        if (random)
        {
            tokens = new object[1];
            tokens[0] = randomCardID;
        }
        else
        {

            // In list mode there is one token per card ID, in list order.
            tokens = new object[cardIDs.Count];
            cardIDs.ToArray().CopyTo(tokens, 0);
        }

        return tokens;
    }

    public void StoreToRemoteConfiguration()
    {
        RemoteConfigurationCore.BeginMatchRewardConfigurator (this);
        base.StoreToRemoteConfiguration ();

        // The base ShowInProgress value and this reward's two keys are all written between the
        // same Begin and End calls.
        RemoteConfigurationCore.StoreMatchRewardConfiguratorValue (cardIDsKey, CardIDsToString (cardIDs));
        RemoteConfigurationCore.StoreMatchRewardConfiguratorValue (randomModeKey, random.ToString ());
        RemoteConfigurationCore.EndMatchRewardConfigurator ();
    }

    public void ReadFromRemoteConfiguration()
    {
        this.cardIDs = this.CardIDs;
        this.random = this.RandomCard;
        // for rewardBase.
        base.ReadFromRemoteConfiguration ();
    }


    /// <summary>
    /// Joins the IDs with ';' and removes the trailing separator: [a, b] gives "a;b", and an empty
    /// list gives an empty string.
    /// </summary>
    private string CardIDsToString(List<string> cardIDs)
    {
        string str = string.Empty;

        foreach (string s in cardIDs) 
        {
            str = str + s + ";"; 
        }

        if (str.EndsWith (";")) 
        {
            // remove last.
            str = str.Remove (str.Length-1);
        }

        return str;
    }

    private List<string> StringToCardIDs(string source)
    {
        // Accepts ';' or ',' as separators and drops empty pieces, so "a;,b;" gives [a, b].
        return new List<string> (source.Split (new char[]{';', ','}, System.StringSplitOptions.RemoveEmptyEntries));
    }
}
