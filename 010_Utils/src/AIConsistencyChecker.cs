/*
 * Keeps the handler children in step with the card description children by matching names, while
 * running in the editor. Each Update first destroys handlers whose name matches no description. It
 * then instantiates the "AICard" prefab from Resources for each description that has no handler,
 * naming the copy after the description. The two root objects are searched for by child name on
 * every access in edit mode, but cached in play mode. In play mode Start disables the component,
 * so syncing happens only outside play. Two query methods report a duplicated description name and
 * the first handler that fails IsHandlerCorrect.
 */
using System.Collections.Generic;
using UnityEngine;

// Class to check AI card descriptions and handlers consistency.
[RequireComponent(typeof(AIConsistencyChecker))]
[ExecuteInEditMode]
public class AIConsistencyChecker : MonoBehaviour
{
    private GameObject cardDescriptionsRoot;
    private GameObject cardHandlersRoot;

    private static readonly string handlerPrefabName = "AICard";

    /// <summary>
    /// In edit mode the getter searches the children on each call, so a renamed or recreated root
    /// is picked up. In play mode it returns the field cached in Start.
    /// </summary>
    private GameObject CardDescriptionsRoot
    {
        get
        {
            if (Application.isPlaying)
            {
                return cardDescriptionsRoot;
            }
            return GameObjectUtils.FindInChildren(gameObject, AIManager.descriptionsRootName);
        }
        set
        {
            cardDescriptionsRoot = value;
        }
    }

    private GameObject CardHandlersRoot
    {
        get
        {
            if (Application.isPlaying)
            {
                return cardHandlersRoot;
            }
            return GameObjectUtils.FindInChildren(gameObject, AIManager.handlersRootName);
        }
        set
        {
            cardHandlersRoot = value;
        }
    }

    //=========================================================================
    private void Start()
    {
        // AddHandler parents new objects to the cardHandlersRoot field directly, not the property,
        // so this assignment decides where instances go.
        cardDescriptionsRoot = GameObjectUtils.FindInChildren(gameObject, AIManager.descriptionsRootName);
        cardHandlersRoot = GameObjectUtils.FindInChildren(gameObject, AIManager.handlersRootName);

        if (Application.isPlaying)
        {
            // Disabling stops Update, so no handlers are added or removed during play.
            enabled = false;
        }
    }

    private void Update()
    {
        // Removal runs before addition, and each step collects names first and only then creates
        // or destroys objects.
        RemoveExceedingHandlers();
        AddNewHandlers();
    }

    private void AddNewHandlers()
    {
        CardDescription[] descList = CardDescriptionsRoot.GetComponentsInChildren<CardDescription>();
        AICardHandler[] handlerList = CardHandlersRoot.GetComponentsInChildren<AICardHandler>();
        List<string> newHandlersNames = new List<string>();

        foreach (CardDescription desc in descList)
        {
            // Matching is by exact GameObject name, checking every handler against every
            // description.
            bool isNewHandler = true;

            for (int i = 0; i < handlerList.Length; i++)
            {
                if (desc.name == handlerList[i].name)
                {
                    isNewHandler = false;
                    break;
                }
            }

            if (isNewHandler)
            {
                newHandlersNames.Add(desc.name);
            }
        }

        foreach (string name in newHandlersNames)
        {
            AddHandler(name);
        }
    }

    private void RemoveExceedingHandlers()
    {
        CardDescription[] descList = CardDescriptionsRoot.GetComponentsInChildren<CardDescription>();
        AICardHandler[] handlerList = CardHandlersRoot.GetComponentsInChildren<AICardHandler>();
        List<string> handlersToRemoveNames = new List<string>();

        foreach (AICardHandler handler in handlerList)
        {
            bool isExceedingHandler = true;

            for (int i = 0; i < descList.Length; i++)
            {
                if (handler.name == descList[i].name)
                {
                    isExceedingHandler = false;
                    break;
                }
            }

            if (isExceedingHandler)
            {
                handlersToRemoveNames.Add(handler.name);
            }
        }

        foreach (string name in handlersToRemoveNames)
        {
            RemoveHandler(name);
        }
    }

    //=========================================================================
    private void AddHandler(string name)
    {
        // After renaming, the new instance matches its description by name, so the next Update
        // does not create it again.
        UnityEngine.Object handlerPrefab = Resources.Load(handlerPrefabName);

        GameObject newHandler = Instantiate(handlerPrefab) as GameObject;
        newHandler.name = name;
        newHandler.transform.parent = cardHandlersRoot.transform;
        newHandler.transform.localPosition = Vector3.zero;
    }

    private void RemoveHandler(string name)
    {
        // The handler is found through AIManager using the name plus cardIdSuffix, not through the
        // handler array gathered in RemoveExceedingHandlers.
        AICardHandler handler = AIManager.Instance.GetAICardHandler(name + AIManager.cardIdSuffix);
        // Destroy is used in play mode, and DestroyImmediate in the editor outside play, where
        // Unity does not allow the deferred Destroy.
        if (Application.isPlaying)
        {
            Destroy(handler.gameObject);
        }
        else
        {
            DestroyImmediate(handler.gameObject);
        }
    }

    //=========================================================================
    public CardDescription GetIncorrectAICardDescription()
    {
        CardDescription card = null;
        CardDescription[] descList = CardDescriptionsRoot.GetComponentsInChildren<CardDescription>();

        // Every description is compared with every other, and the inner break leaves only the
        // inner loop. The result is therefore the last duplicate found. For names A, B, A it
        // returns the third entry; it returns null when all names are unique.
        foreach (CardDescription desc in descList)
        {
            for (int i = 0; i < descList.Length; i++)
            {
                if (desc != descList[i] && desc.name == descList[i].name)
                {
                    card = desc;
                    break;
                }
            }
        }

        return card;
    }

    public AICardHandler GetIncorrectAICardHandler()
    {
        AICardHandler incorrectHandler = null;

        AICardHandler[] handlerList = CardHandlersRoot.GetComponentsInChildren<AICardHandler>();
        // Returns the first failing handler in hierarchy order, or null if all pass.
        foreach (AICardHandler handler in handlerList)
        {
            if (!handler.IsHandlerCorrect())
            {
                incorrectHandler = handler;
                break;
            }
        }

        return incorrectHandler;
    }
}
