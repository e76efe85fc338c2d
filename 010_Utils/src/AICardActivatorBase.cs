using UnityEngine;

// Base class for card activation checkers.
//
// Each implementation of this class must check some special condition to determine whether given card can be used by AI or not.
// For example, "Ability is ready" condition can be used for checks whether ability is on cooldown or not.
// Additional boolean field 'invertValue' allows to negate result of checking.
[DisallowMultipleComponent]
public abstract class AICardActivatorBase : MonoBehaviour
{
    [SerializeField]
    private bool invertValue;

	//=========================================================================
    public bool InvertValue
    {
        get
        {
            return invertValue;
        }
    }

    /// <summary>
    /// InvertValue flips the result of the condition, so one subclass can stand for both a check
    /// and its opposite.
    /// </summary>
    public bool IsReady()
    {
        bool isActivatorReady = CheckCondition();

        if (InvertValue)
        {
            isActivatorReady = !isActivatorReady;
        }

        return isActivatorReady;
    }

    //=========================================================================
    protected abstract bool CheckCondition();

    protected virtual void Start()
    {
    }
}
