using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Singleton class designed to manage artificial intelligence behaviour. Has to be attached to AI prefabs.
/// </summary>
[RequireComponent(typeof(AIConsistencyChecker))]
public class AIManager : MonoBehaviour
{
	/// <summary>
	/// Type of selection among the cards in Ready state.
	/// </summary>
	private enum CardSelectionType
	{
		First,
		Random
	}

	/// <summary>
	/// Suffix used to represent card IDs of AI cards.
	/// </summary>
	public static readonly string cardIdSuffix = "@AIRoot";

	/// <summary>
	/// Name of the root GameObject of all the AI card descriptions.
	/// </summary>
	public static readonly string descriptionsRootName = "CardDescriptions";

	/// <summary>
	/// Name of the root GameObject of all the AI card handlers.
	/// </summary>
	public static readonly string handlersRootName = "CardHandlers";

	/// <summary>
	/// Used to prevent the AI from applying cards while locked.
	/// </summary>
	private bool isLocked = false;
	/// <summary>
	/// Type of selection among the cards in Ready state.
	/// </summary>
	[SerializeField]
	private CardSelectionType cardSelectionType = CardSelectionType.First;
	/// <summary>
	/// Reference to the only AIManager instance. Kept as a weak reference so manager can be destructed normally.
	/// </summary>
	private static System.WeakReference instance;
	private int currentCardNumber = 0;
	private float timeSinceLastCard = 0;
	private GameObject cardDescriptionsRoot;
	private GameObject cardHandlersRoot;
	/// <summary>
	/// ID of the Player object this AI is in charge of.
	/// </summary>
	private int hostPlayerId;
	/// <summary>
	/// Used to check whether this MonoBehaviour has ever been initialized.
	/// </summary>
	private bool wasInitialized = false;

	/// <summary>
	/// Single AI manager instance.
	/// </summary>
	public static AIManager Instance
	{
		// In Play Mode only the weak reference set in Awake is used, so this returns null before
		// Awake or once the manager is collected; in the editor it falls back to a scene search.
		get
		{
			if (Application.isPlaying)
			{
				return (instance != null && instance.IsAlive) ? instance.Target as AIManager : null;
			}
			else
			{
				return FindObjectOfType<AIManager>();
			}
		}
	}

	/// <summary>
	/// Number of last AI-controlled card was invoked/activated.
	/// </summary>
	public int CurrentCardNumber
	{
		get
		{
			return currentCardNumber;
		}
	}

	/// <summary>
	/// Time elapsed since last AI-controlled card was invoked/activated.
	/// </summary>
	public float TimeSinceLastCard
	{
		get
		{
			return timeSinceLastCard;
		}
	}

	/// <summary>
	/// Container for AI card descriptions.
	/// Returns cached pointer to the container GameObject if called at Play Mode. Otherwise it does a search in scene hierarchy.
	/// </summary>
	private GameObject CardDescriptionsRoot
	{
		get
		{
			// Before Awake has set the instance this searches the hierarchy even at Play Mode,
			// while CardHandlersRoot below always uses the cache at Play Mode.
			return Application.isPlaying && instance != null ? cardDescriptionsRoot : GameObjectUtils.FindInChildren(gameObject, descriptionsRootName, true);
		}
		set
		{
			cardDescriptionsRoot = value;
		}
	}

	/// <summary>
	/// Container for AI card handlers.
	/// Returns cached pointer to the container GameObject if called at Play Mode. Otherwise it does a search in scene hierarchy.
	/// </summary>
	private GameObject CardHandlersRoot
	{
		get
		{
			// At Play Mode this is null until Init has run.
			return Application.isPlaying ? cardHandlersRoot : GameObjectUtils.FindInChildren(gameObject, handlersRootName, true);
		}
		set
		{
			cardHandlersRoot = value;
		}
	}

	/// <summary>
	/// ID of the Player object this AI is in charge of.
	/// </summary>
	public int HostPlayerId
	{
		get
		{
			return hostPlayerId;
		}
	}

	/// <summary>
	/// Prepares AI to interact with game at Play Mode.
	/// </summary>
	public void Init()
	{
		// Init runs once per component; later calls keep the first host player ID and deck.
		if (wasInitialized)
		{
			return;
		}

		isLocked = false;
		wasInitialized = true;

		// Cache containers of AI cards. Finding them in scene hierarchy each time they are needed will not work - they are children of inactive GameObjects among other problems.
		cardDescriptionsRoot = GameObjectUtils.FindInChildren(gameObject, descriptionsRootName, true);
		cardHandlersRoot = GameObjectUtils.FindInChildren(gameObject, handlersRootName, true);

		// Get ID of the AI Player object. This is safe because when this function is called all of the scene objects have passed theirs Awake functions.
		foreach (Player player in BattleControllers.GetPlayersController().GetPlayers())
		{
			if (!player.IsFreedomPlayer() && !BattleControllers.GetPlayersController().IsPlayerLocal(player))
			{
				hostPlayerId = player.GetId();
				break;
			}
		}

		// Override definitions of AI cards before battle start.
		var aiCardsIds = GetAICardIdsList();
		foreach (string aiCardId in aiCardsIds)
		{
			// GetAICardDescription returns null for an ID without the suffix or with no matching
			// child; these IDs are built with the suffix from the same root, so each one matches.
			var definition = GetAICardDescription(aiCardId);
			definition.cost = 0;
			definition.phase = 1;
		}

		// Actually add AI cards to player's deck. Since they should always be accessible - there is no need to shuffle them with other options.
		GameCardController gameCardController = BattleControllers.GetGameCardController();
		// The deck holds only AI card IDs, each carrying the suffix that GetAICardDescription and
		// GetAICardHandler strip off.
		Player player1 = BattleControllers.GetPlayersController().GetPlayerById(hostPlayerId);
		gameCardController.SetPlayerDeck(player1, aiCardsIds);

		// Both counters start from zero so delay and card number activators measure from Init, not
		// from scene load.
		timeSinceLastCard = 0;
		currentCardNumber = 0;
	}

	/// <summary>
	/// Called on an active AIAManager instance. Sets weak reference to the singleton instance.
	/// </summary>
	private void Awake()
	{
		// Create weak reference so an AI object may disappear while application is running normally.
		if (instance != null && instance.IsAlive && instance.Target != this)
		{
			DebugExtension.LogError("Instance reference is not empty.");
		}
		instance = new System.WeakReference(this);
	}

	/// <summary>
	/// Called on an active AIAManager instance. Clears weak reference to the singleton instance.
	/// </summary>
	private void OnDestroy()
	{
		// Clean up the weak reference so the AI object may disappear while application is running normally.
		if (instance != null)
		{
			// Only clears the reference when it points to this object or to nothing alive, so
			// destroying a stale duplicate keeps the live instance.
			if (!instance.IsAlive || (instance.IsAlive && instance.Target == this))
			{
				instance = null;
			}
		}
	}

	/// <summary>
	/// Controls all AI card behaviour and implicitly interacts with battle end condition.
	/// </summary>
	private void FixedUpdate()
	{
		// Nothing runs and the timer stays still until Init has run and while Lock is on.
		if (!wasInitialized || isLocked)
		{
			return;
		}

		// Check whether the battle is locked or over.
		if (BattleControllers.IsGameOver() || BattleControllers.IsLocked())
		{
			return;
		}

		// The timer only advances while the battle is running and unlocked, so paused time does
		// not count toward card delays.
		timeSinceLastCard += Time.fixedDeltaTime;

		// Check whether AI is in "CanApplyCards" state - may not apply anything if it is not.
		if (BattleControllers.GetPlayersController().GetPlayerById(HostPlayerId).CanApplyCards())
		{
			// Get all the cards which are deemed ready for activation.
			List<AICardHandler> readyCards = new List<AICardHandler>();
			// Every child of the handlers root must carry an AICardHandler.
			for (int i = 0; i < cardHandlersRoot.transform.childCount; i++)
			{
				Transform childTransform = cardHandlersRoot.transform.GetChild(i);
				AICardHandler childAIHandler = childTransform.GetComponent<AICardHandler>();

				if (childAIHandler.CanCardBeApplied())
				{
					readyCards.Add(childAIHandler);
				}
			}

			// At most one card is applied per fixed step.
			ApplyCard(readyCards);
			readyCards.Clear();
		}
	}

	/// <summary>
	/// Applies a card using selection algorithm set in the inspector.
	/// </summary>
	/// <param name="readyCards">Cards to choose from.</param>
	private void ApplyCard(List<AICardHandler> readyCards)
	{
		// With no ready cards, the counter and timer stay as they are.
		if (readyCards.Count > 0)
		{
			int id = -1;
			switch (cardSelectionType)
			{
				// Get first ready card.
				case CardSelectionType.First:
					id = 0;
					break;

				// Get random card.
				case CardSelectionType.Random:
					// The upper bound is exclusive for integers, so id lies in 0 to Count - 1.
					id = Random.Range(0, readyCards.Count);
					break;
			}

			readyCards[id].ApplyCard(hostPlayerId);
			// Counts up after each application; AIActivatorCardNumber compares against this value.
			currentCardNumber++;
			timeSinceLastCard = 0;
		}
	}

	/// <summary>
	/// Searches for AI card description of a given AI card ID. GameObject with the description is a child of "CardDescription" GameObject.
	/// </summary>
	/// <param name="cardId">AI card ID to search for.</param>
	/// <returns>CardDescription instance if it has been found. Otherwise returns null.</returns>
	public CardDescription GetAICardDescription(string cardId)
	{
		CardDescription description = null;
		if (cardId.EndsWith(cardIdSuffix))
		{
			// Example: "Strike@AIRoot" looks for a child named "Strike".
			string nameToFind = cardId.Substring(0, cardId.Length - cardIdSuffix.Length);

			Transform containerTransform = CardDescriptionsRoot.transform;
			for (int i = 0; i < containerTransform.childCount; i++)
			{
				Transform childTransform = containerTransform.GetChild(i);
				CardDescription childDescription = childTransform.GetComponent<CardDescription>();

				if (childDescription != null && nameToFind == childDescription.name)
				{
					description = childDescription;
					break;
				}
			}

		}
		return description;
	}

	/// <summary>
	/// Searches for AI card handler of a given AI card ID. GameObject with the handler is a child of "CardHandlers" GameObject.
	/// </summary>
	/// <param name="cardId">AI card ID to search for.</param>
	/// <returns>AICardHandler instance if it has been found. Otherwise returns null.</returns>
	public AICardHandler GetAICardHandler(string cardId)
	{
		AICardHandler handler = null;
		if (cardId.EndsWith(cardIdSuffix))
		{
			string nameToFind = cardId.Substring(0, cardId.Length - cardIdSuffix.Length);

			Transform containerTransform = CardHandlersRoot.transform;
			for (int i = 0; i < containerTransform.childCount; i++)
			{
				Transform childTransform = containerTransform.GetChild(i);
				AICardHandler childHandler = childTransform.GetComponent<AICardHandler>();

				if (childHandler != null && nameToFind == childHandler.name)
				{
					handler = childHandler;
					break;
				}
			}

		}
		return handler;
	}

	/// <summary>
	/// Collects a sequence of AI card IDs. The sequence is initialized on each call, so all changes to the result will be lost.
	/// </summary>
	/// <returns>Card id list.</returns>
	public List<string> GetAICardIdsList()
	{
		List<string> sequence = new List<string>();
		// Reads the cached root, so this only works after Init; GetComponentsInChildren also finds
		// nested descriptions, not just direct children.
		CardDescription[] decsriptions = cardDescriptionsRoot.GetComponentsInChildren<CardDescription>();
		foreach (CardDescription description in decsriptions)
		{
			sequence.Add(description.name + cardIdSuffix);
		}
		return sequence;
	}

	/// <summary>
	/// Prevents AI from being controlled by this manager. Can be reverted with UnLock function.
	/// </summary>
	public void Lock()
	{
		isLocked = true;
	}

	/// <summary>
	/// Cancels the effect of Lock function.
	/// </summary>
	public void UnLock()
	{
		isLocked = false;
	}
}
