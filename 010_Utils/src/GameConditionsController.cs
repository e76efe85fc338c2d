/*
 * Tracks level end through the current match's location conditions. Init takes them from the
 * active campaign and initialises each; Update, unless locked, advances each one and then records
 * which win conditions hold in a history of type names. Win and lose queries combine the
 * conditions, with ForceWin and ForceLose flags overriding them. Lookups by type take the first
 * match, while counts and modifications cover every match.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameConditionsController {

    GCBase[] conditions;

    bool forceWin;
    bool forceLose;

    /// <summary>
    /// While set, Update does nothing; queries still read the conditions.
    /// </summary>
    bool lockStatus;

    
    /// <summary>
    /// Type names of win conditions that currently hold, added when one becomes true and removed
    /// when it becomes false.
    /// </summary>
    List<string> history;
	public GameConditionsController()
    {
	}
	public void Init(LevelOptions levelOptions)
    {
        lockStatus = false;
        forceWin = false;
        forceLose = false;
        conditions = SingletonMonoBehaviour<CampaignsController>.Instance.getActiveCampaign().getSelectedLevel().getCurrentMatch().locationConditions.ToArray();

        history = new List<string>();

        foreach (GCBase c in conditions)
        {
            c.Init();
        }
	}
	
	/// <summary>
	/// Needs Init first, since conditions is only set there.
	/// </summary>
	public void DeInit()
    {
		foreach (GCBase c in conditions)
			c.DeInit();
    }

    public void Lock()
    {
        lockStatus = true;
    }
    public void UnLock()
    {
        lockStatus = false;
    }
	public void Update (float timepassed)
    {
		if(!lockStatus)
		{
			foreach (GCBase c in conditions)
				c.ConditionUpdate(timepassed);

			CheckHistory();
		}
    }

    private bool CheckInHistory(string conditionStr)
    {
        bool result = false;
        foreach (string s in history)
        {
            if (conditionStr == s)
            {
                result = true;
                break;
            }
        }
        return result;
    }
    private void AddToHistory(string conditionStr)
    {
        history.Add(conditionStr);
    }

    /// <summary>
    /// Removes every copy of the name, not only the first.
    /// </summary>
    private void RemoveFromHistory(string conditionStr)
    {
        int i = 0;
        while(i < history.Count)
        {
            if (history[i] == conditionStr)
            {
                history.RemoveAt(i);
            }
            else
            {
                i++;
            }
        }
    }

    /// <summary>
    /// Entries are keyed by type name, so two win conditions of the same type share one entry and
    /// the later one in the array decides its state on each pass.
    /// </summary>
    private void CheckHistory()
    {
        foreach (GCBase c in conditions)
        {
            GCWinBase win = c as GCWinBase;
            if (win != null)
            {
                string conditionStr = win.GetType().ToString();
                if (win.CheckCondition() && !CheckInHistory(conditionStr))
                    AddToHistory(conditionStr);
                else if (!win.CheckCondition() && CheckInHistory(conditionStr))
                    RemoveFromHistory(conditionStr);
            }
        }
    }
    public List<string> GetHistory()
    {
        return history;
    }

    public bool IsGameEnd()
    {
        bool game_end = IsWinStatus() || IsLoseStatus();
        return game_end;
    }

	/// <summary>
	/// True when any lose condition holds or ForceLose was called; once one holds, later lose
	/// conditions are not evaluated.
	/// </summary>
	public bool IsLoseStatus()
    {
		bool result = false;
		foreach (GCBase c in conditions)
        {
			GCLoseBase lose = c as GCLoseBase;
			if(lose != null)
            {
				result = result || lose.CheckCondition();
			}
		}
        return result || forceLose;
	}

    public bool IsConditionExist<T>() where T : GCBase
    {
        bool exist = false;
        foreach (GCBase c in conditions)
        {
            T win = c as T;
            if (win != null)
            {
                exist = true;
                break;
            }
        }
        return exist;
    }

    /// <summary>
    /// Evaluates only the first condition of type T; false when there is none.
    /// </summary>
    public bool CheckCondition<T>() where T : GCBase
    {
        bool result = false;

        foreach (GCBase c in conditions)
        {
            T winBase = c as T;
            if (winBase != null)
            {
                result = winBase.CheckCondition();
                break;
            }
        }
        return result;
    }

    public int GetConditionsCount<T>() where T : GCBase
    {
        int result = 0;

        foreach (GCBase c in conditions)
        {
            T winBase = c as T;
            if (winBase != null)
            {
                result++;
            }
        }
        return result;
    }
    

    /// <summary>
    /// Compares with the full type name from GetType().ToString(); only the first match is
    /// evaluated.
    /// </summary>
    public bool CheckCondition(string typeStr)
    {
        bool result = false;
        
        foreach (GCBase c in conditions)
        {
            string conditionStr = c.GetType().ToString();
            if (conditionStr == typeStr)
            {
                result = c.CheckCondition();
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// The call comes before the || so every matching condition is modified, not just the first;
    /// true when any accepted the change.
    /// </summary>
    public bool ModifyConditionRT<T>(string attribute, float value) where T : GCBase
    {
        bool result = false;

        foreach (GCBase c in conditions)
        {
            T winBase = c as T;
            if (winBase != null)
            {
                result = winBase.ModifyConditionRT(attribute, value) || result;
            }
        }
        return result;
    }

    /// <summary>
    /// Returns -1 when no condition of type T exists.
    /// </summary>
    public float GetConditionRT<T>(string attribute) where T : GCBase
    {
        foreach (GCBase c in conditions)
        {
            T winBase = c as T;
            if (winBase != null)
            {
                return winBase.GetConditionRT(attribute);
            }
        }
        return -1;
    }

    /// <summary>
    /// Returns -1 when no condition has that type name.
    /// </summary>
    public float GetConditionRT( string typeStr, string attribute)
    {
        float result = -1;

        foreach (GCBase c in conditions)
        {
            string conditionStr = c.GetType().ToString();
            if (conditionStr == typeStr)
            {
                result = c.GetConditionRT(attribute);
                break;
            }
        }
        return result;
    }

	/// <summary>
	/// Win needs at least one win condition. Either all the ordinary ones hold (and there is at
	/// least one), or any force_win one holds. ForceWin overrides everything.
	/// </summary>
	public bool IsWinStatus()
    {
		bool result = true;
        bool status_exist = false;
        bool force_win = false;
        
		foreach (GCBase c in conditions)
        {
			GCWinBase win = c as GCWinBase;
			if(win != null)
            {
                if (win.force_win)
                    force_win = force_win || win.CheckCondition();
                else
                {
				    // Once result is false, later ordinary conditions are not evaluated.
				    result = result && win.CheckCondition();
                    status_exist = true;
                }
            }
		}
		return (result && status_exist) || force_win || forceWin;
	}

	/// <summary>
	/// Stays set until Init runs again, like forceLose.
	/// </summary>
	public void ForceWin()
    {
		forceWin = true;
	}
	
	public void ForceLose()
    {
		forceLose = true;
	}

}
