/*
 * Base for one sub-achievement. Derived types override Init and onEvent to track progress, then
 * call OnComplete, which asks the AchievementDescriptor on the parent object to recheck
 * completion.
 */
using UnityEngine;

public class BaseAchievement : MonoBehaviour
{
    [SerializeField]
    string unicID;

    protected bool isComplete;

    public bool IsComplete { get { return isComplete; } }
    public string UnicID { get { return unicID; } }

    public virtual void Init(AchievementManager mngr)
    {
    }

    public virtual void onEvent(AchievementManager.AchievementEvent e, object[] p)
    {
    }

    protected void OnComplete()
    {
        AchievementDescriptor descriptor = transform.parent.GetComponent<AchievementDescriptor>();
        if (descriptor != null)
        {
            descriptor.CheckComplete();
        }
    }

    public void SetComplete(bool c)
    {
        isComplete = c;
    }

	/// <summary>
	/// Unity calls Reset when the component is added or reset in the Inspector, which gives it a
	/// default ID.
	/// </summary>
	void Reset ()
    {
        unicID = "TASK1";
	}

    public virtual bool OnGui()
    {
        return false;
    }
}
