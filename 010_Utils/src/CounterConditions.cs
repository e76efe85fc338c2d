/*
 * Builds and refreshes an on-screen progress panel for the visible conditions of the currently
 * opened match. Start gets the selected level of the active campaign and its first opened match,
 * drops hidden conditions, and binds each recognised condition to the child of m_counterConditions
 * at the same list index. In that row, child 0 receives a localized label, the first child of
 * child 1 is the progress bar, and child 2 is the counter text. Update then writes
 * "current/target" to the counter each frame and passes the same two numbers to the bar. One slot
 * is kept per condition type, so a second condition of that type overwrites the first one's
 * fields.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class CounterConditions : MonoBehaviour

    
{
    /// <summary>
    /// Container whose children are the condition rows; row i must exist for the i-th visible
    /// condition and must have at least three children laid out as Start expects.
    /// </summary>
    [SerializeField]
    private GameObject m_counterConditions;

    #region Text condition DestroyEnemyUnits
    Text ConditionDestroyEnemyUnits;
    Text CountDestroyEnemyUnits;
    #endregion

    #region Text condition DestroyEnemyTurrets
    Text ConditionDestroyEnemyTurrets;
    Text CountDestroyEnemyTurrets;
    #endregion
   
    #region Text condition LostUnits
    Text ConditionLostUnits;
    Text CountLostUnits;
    #endregion

    #region Text condition LostTurrets
    Text ConditionLostTurrets;
    Text CountLostTurrets;
    #endregion
    
    #region Text condition Money
    Text ConditionMoney;
    Text CountMoney;
    #endregion

 
    /// <summary>
    /// Each of these stays null unless Start finds a visible condition of the matching type; Update
    /// skips the null ones, so their Text and progress fields are never touched.
    /// </summary>
    GCBase objConditions_1;
    GCBase objConditions_2;
    GCBase objConditions_3;
    GCBase objConditions_4;
    GCBase objConditions_5;
    
    ProgressBarCounterConditions m_levelProgress_1;
    ProgressBarCounterConditions m_levelProgress_2;
    ProgressBarCounterConditions m_levelProgress_3;
    ProgressBarCounterConditions m_levelProgress_4;
    ProgressBarCounterConditions m_levelProgress_5;

	void Start()
	{
		// Requires CampaignsController to have an active campaign with a selected level before
		// this component starts.
		LevelDescriptor levelBase = CampaignsController.Instance.getActiveCampaign().getSelectedLevel();
		
		LevelMatch currentMatch;
		
		levelBase.GetFirstOpenedMatch(out currentMatch);
		
		List<GCBase> Conditions = new List<GCBase>();
		
		// Hidden conditions are removed before indexing, so row i belongs to the i-th visible
		// condition, not to its position in locationConditions; for example, with [hidden, money]
		// the money condition binds row 0.
		foreach (GCBase condition in currentMatch.locationConditions)
		{
			if (condition.hidden == false)
			{
				Conditions.Add(condition);
			}
		}
		for (int i = 0; i < Conditions.Count; i++)
		{
			if ((Conditions[i] as GCDestroyEnemyUnits) != null)
			{
				objConditions_1 = Conditions[i];
				GameObject e = m_counterConditions.transform.GetChild(i).gameObject;
				if (e == null){return;}
				// A row is activated only when a condition binds to it; rows that no condition
				// matches keep the active state the scene gave them.
				e.SetActive(true);
				GameObject o = e.transform.GetChild(0).gameObject;
                ConditionDestroyEnemyUnits = o.GetComponent<Text>();
                // Destroy conditions use the ID_Destroy label, lost-unit and lost-turret
                // conditions use ID_Destroyed, and money uses ID_Earned.
                ConditionDestroyEnemyUnits.text = Singleton<TextUtils.LocalizationManager,  SingletoPolicyCreate>.Instance.GetString("ID_Destroy").stringValue;
                GameObject block = e.transform.GetChild(1).gameObject;
                // The progress bar is the first child of the row's second child, not a direct
                // child of the row.
                GameObject levelProgress_1 = block.transform.GetChild(0).gameObject;
                m_levelProgress_1 = levelProgress_1.GetComponent<ProgressBarCounterConditions>();
                
                GameObject d = e.transform.GetChild(2).gameObject;
                CountDestroyEnemyUnits = d.GetComponent<Text>();
			}
			if ((Conditions[i] as GCDestroyEnemyTurrets) != null)
			{
				objConditions_2 = Conditions[i];
				GameObject w = m_counterConditions.transform.GetChild(i).gameObject;
				if (w == null){return;}
				w.SetActive(true);
				GameObject p = w.transform.GetChild(0).gameObject;
                ConditionDestroyEnemyTurrets = p.GetComponent<Text>();
                ConditionDestroyEnemyTurrets.text = Singleton<TextUtils.LocalizationManager,  SingletoPolicyCreate>.Instance.GetString("ID_Destroy").stringValue;
                GameObject block = w.transform.GetChild(1).gameObject;
                GameObject levelProgress_2 = block.transform.GetChild(0).gameObject;
                m_levelProgress_2 = levelProgress_2.GetComponent<ProgressBarCounterConditions>();
                
                GameObject l = w.transform.GetChild(2).gameObject;
                CountDestroyEnemyTurrets = l.GetComponent<Text>();
			}
			if ((Conditions[i] as GCLostUnits) != null)
			{
				objConditions_3 = Conditions[i];
				GameObject r = m_counterConditions.transform.GetChild(i).gameObject;
				if (r == null){return;}
				r.SetActive(true);
				GameObject a = r.transform.GetChild(0).gameObject;
                ConditionLostUnits = a.GetComponent<Text>();
                ConditionLostUnits.text = Singleton<TextUtils.LocalizationManager,  SingletoPolicyCreate>.Instance.GetString("ID_Destroyed").stringValue;
                GameObject block = r.transform.GetChild(1).gameObject;
                GameObject levelProgress_3 = block.transform.GetChild(0).gameObject;
                m_levelProgress_3 = levelProgress_3.GetComponent<ProgressBarCounterConditions>();
                
                GameObject v = r.transform.GetChild(2).gameObject;
                CountLostUnits = v.GetComponent<Text>();
			}   
			if ((Conditions[i] as GCLostTurrets) != null)
			{
				objConditions_4 = Conditions[i];
				GameObject z = m_counterConditions.transform.GetChild(i).gameObject;
				if (z == null){return;}
				z.SetActive(true);
				GameObject x = z.transform.GetChild(0).gameObject;
                ConditionLostTurrets = x.GetComponent<Text>();
                ConditionLostTurrets.text = Singleton<TextUtils.LocalizationManager,  SingletoPolicyCreate>.Instance.GetString("ID_Destroyed").stringValue;
                GameObject block = z.transform.GetChild(1).gameObject;
                GameObject levelProgress_4 = block.transform.GetChild(0).gameObject;
                m_levelProgress_4 = levelProgress_4.GetComponent<ProgressBarCounterConditions>();
                
                GameObject s = z.transform.GetChild(2).gameObject;
                CountLostTurrets = s.GetComponent<Text>();
			}
			if ((Conditions[i] as GCCollectMoney) != null)
			{
				objConditions_5 = Conditions[i];
				GameObject q = m_counterConditions.transform.GetChild(i).gameObject;
				if (q == null){return;}
				q.SetActive(true);
				GameObject u = q.transform.GetChild(0).gameObject;
                ConditionMoney = u.GetComponent<Text>();
                ConditionMoney.text = Singleton<TextUtils.LocalizationManager,  SingletoPolicyCreate>.Instance.GetString("ID_Earned").stringValue;
                GameObject block = q.transform.GetChild(1).gameObject;
                GameObject levelProgress_5 = block.transform.GetChild(0).gameObject;
                m_levelProgress_5 = levelProgress_5.GetComponent<ProgressBarCounterConditions>();
                
                GameObject c = q.transform.GetChild(2).gameObject;
                CountMoney = c.GetComponent<Text>();
			}	
        }
    }

    /// <summary>
    /// Runs every frame. For each bound slot it shows the current and target values; for example, 3
    /// of 10 enemy units destroyed shows "3/10" and passes (3, 10) to StartAnimation.
    /// </summary>
    void Update()
    {
        if(objConditions_1 != null)
        {
            CountDestroyEnemyUnits.text = (objConditions_1 as GCDestroyEnemyUnits).ReturnDeathEcho() + "/" + (objConditions_1 as GCDestroyEnemyUnits).Count;
            m_levelProgress_1.StartAnimation((objConditions_1 as GCDestroyEnemyUnits).ReturnDeathEcho(), (objConditions_1 as GCDestroyEnemyUnits).Count);
        }
        if (objConditions_2 != null)
        {
            CountDestroyEnemyTurrets.text = (objConditions_2 as GCDestroyEnemyTurrets).ReturnDeathEcho() + "/" + (objConditions_2 as GCDestroyEnemyTurrets).Count;
            m_levelProgress_2.StartAnimation((objConditions_2 as GCDestroyEnemyTurrets).ReturnDeathEcho(), (objConditions_2 as GCDestroyEnemyTurrets).Count);
        }
        if (objConditions_3 != null)
        {
            CountLostUnits.text = (objConditions_3 as GCLostUnits).ReturnDeathEcho() + "/" + (objConditions_3 as GCLostUnits).Count;
            m_levelProgress_3.StartAnimation((objConditions_3 as GCLostUnits).ReturnDeathEcho(), (objConditions_3 as GCLostUnits).Count);
        }
        if (objConditions_4 != null)
        {
            CountLostTurrets.text = (objConditions_4 as GCLostTurrets).ReturnDeathEcho() + "/" + (objConditions_4 as GCLostTurrets).Count;
            m_levelProgress_4.StartAnimation((objConditions_4 as GCLostTurrets).ReturnDeathEcho(), (objConditions_4 as GCLostTurrets).Count);
        }
        if (objConditions_5 != null)
        {
            // The current amount is the local player's money from CheckMoney. The target comes
            // from MoneyLimit, which is read through RemoteConfigurationCore with the serialized
            // limit given as the default.
            CountMoney.text = (objConditions_5 as GCCollectMoney).CheckMoney() + "/" + (objConditions_5 as GCCollectMoney).MoneyLimit;
            m_levelProgress_5.StartAnimation((objConditions_5 as GCCollectMoney).CheckMoney(), (objConditions_5 as GCCollectMoney).MoneyLimit);
        }
    }
}
