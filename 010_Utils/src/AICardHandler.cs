/*
 * Runs one AI card. Start finds the sibling activator aggregator and target selector, then checks
 * that the selector's kind matches the card's target focus from AIManager, and throws if it does
 * not. CanCardBeApplied needs both activator readiness and a target from the selector. ApplyCard
 * asks the selector for a target and passes it to the game card controller in a form chosen by the
 * target type. It then resets the application timer and increments the counter. FixedUpdate
 * advances that timer only after the first application.
 */
using System;
using UnityEngine;

// Handles card behaviour in AI.
// To use a card, it must have this class attached as a component.
//
// Checks that the attached AI target selector fits the target focus of given card.
[RequireComponent(typeof(AIActivatorAggregator))]
public class AICardHandler : MonoBehaviour
{
    //=========================================================================
	public float TimeSinceLastApplication
    {
        get;
        private set;
	}

    public int ApplicationsCount
    {
        get;
        private set;
    }

    private AIActivatorAggregator activator;
    private AITargetSelectorBase selector;

    //=========================================================================
    private void Start()
    {
        activator = GetComponent<AIActivatorAggregator>();
        selector = GetComponent<AITargetSelectorBase>();

        if (!IsHandlerCorrect())
        {
            throw new Exception("Incorrect AICardHandler was found.");
        }

        // -1 means the card has never been applied; FixedUpdate skips negative values, so the
        // timer only starts counting once ApplyCard sets it to 0.
        TimeSinceLastApplication = -1.0f;
        ApplicationsCount = 0;
    }

    private void FixedUpdate()
    {
        if (TimeSinceLastApplication >= 0.0f)
        {
            TimeSinceLastApplication += Time.fixedDeltaTime;
        }
    }

    //=========================================================================
    public bool CanCardBeApplied()
    {
        return activator.IsReady() && selector.HasTarget();
    }

    public void ApplyCard(int hostPlayerId)
    {
        Player owner = BattleControllers.GetPlayersController().GetPlayerById(hostPlayerId);

        // The card id is the GameObject name plus AIManager.cardIdSuffix, the same key
        // IsHandlerCorrect uses to look up the card description.
        string cardId = name + AIManager.cardIdSuffix;

        AITarget target = selector.GetTarget();

        // Default targets pass no extra data, Object targets pass the target object with a null
        // position, and Area targets pass the area center.
        switch (target.TargetType)
        {
            case AITarget.Type.Default:
                BattleControllers.GetGameCardController().UseCard(cardId, owner, false);
                break;

            case AITarget.Type.Object:
                BattleControllers.GetGameCardController().UseCard(cardId, owner, false, null, target.TargetObject);
                break;

            case AITarget.Type.Area:
                BattleControllers.GetGameCardController().UseCard(cardId, owner, false, target.TargetAreaCenter);
                break;
        }

        // Reset happens after the card is used, so TimeSinceLastApplication counts fixed time
        // since the latest application.
        TimeSinceLastApplication = 0.0f;
        ApplicationsCount++;
    }

    public bool IsHandlerCorrect()
    {
        AITargetSelectorBase attachedSelector = GetComponent<AITargetSelectorBase>();

        if (attachedSelector == null)
        {
            return false;
        }

        bool res = false;
        string cardId = name + AIManager.cardIdSuffix;
        CardDescription usedCardDescription = AIManager.Instance.GetAICardDescription(cardId);
        Type handlerType = attachedSelector.GetType();
        
        // Auto accepts exactly AITargetSelectorDefault and no subclass of it. OnUnit accepts any
        // concrete object selector subclass, and OnZone and OnPoint share the area selector check.
        // Any other focus leaves res false.
        switch (usedCardDescription.TargetFocus)
        {
            case CardDescription.Focus.Auto:
                res = (!handlerType.IsAbstract && handlerType == typeof(AITargetSelectorDefault));
                break;
            case CardDescription.Focus.OnUnit:
                res = (!handlerType.IsAbstract && typeof(AITargetSelectorObjectBase).IsAssignableFrom(handlerType));
                break;
            case CardDescription.Focus.OnZone:
            case CardDescription.Focus.OnPoint:
                res = (!handlerType.IsAbstract && typeof(AITargetSelectorAreaBase).IsAssignableFrom(handlerType));
                break;
        }

        return res;
    }
}
