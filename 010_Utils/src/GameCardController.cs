/*
 * Checks and plays cards for players, keeping one deck per player that holds the hand, the current
 * phase and the free-card flags. A play in UseCard checks cost, blocking and phase, then runs the
 * card's action script once, filters buildings and units of all players into a reused buffer, and
 * runs the per-object script on each match. Cards with a response time are queued and run the same
 * three steps when their timer expires. Per-object scripts can add commands through AddCommand;
 * unfinished command lists become tasks that CallFixedUpdate steps each fixed frame. Init must run
 * before any deck or play call, since it creates the dictionaries, buffers and task list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameCardController
{
	/// <summary>
	/// One record per card play, appended by UseCard whenever the cost, block and phase checks
	/// pass, whatever the play itself returns.
	/// </summary>
	public class HCCardHistory
	{
		public string card_id;
		public Player OwnerPlayer;

		public HCCardHistory(string _CardId,Player _player)
		{
			card_id = _CardId;
			OwnerPlayer = _player;
		}
	}

	/// <summary>
	/// Capacity of filteredObjects; ProcessFilter logs an error and drops matches past 1024.
	/// </summary>
	private const int objectsBufferSize = 1024;
	/// <summary>
	/// Raised by UseCard with the card id and player right after the history record is added.
	/// </summary>
	private Observer<string, Player> useCardObserver = new Observer<string, Player>();
	public Observer<string, Player> UseCardObserver {get{return useCardObserver;}}

	/// <summary>
	/// Slot in the preallocated filter buffer, pairing a matched object with the player whose lists
	/// it came from.
	/// </summary>
	class ScriptObject
	{
		public Player ownPlayer;
		public ObvoNexGameObject sgo;
	};

	/// <summary>
	/// A play waiting out the card's scriptResponseTime; timer counts down by the fixed delta time
	/// until it reaches zero or below.
	/// </summary>
	class HCDelayedCard
	{
		public Player player;
		public CardDescription cardDescription;
		public CardDescription.Focus focus;
		public Vector3 touch;
		public ObvoNexGameObject sgo;
		public float timer;
	};

	public List<HCCardHistory> cardsHistory;
	private Dictionary<Player, DeckOfCards> decks;
	/// <summary>
	/// When true, every deck built by InitPlayerDeck takes customDeck instead of the list passed
	/// in.
	/// </summary>
	private bool redefineDeck = false;
	private List<string> customDeck = null;

	/// <summary>
	/// Reused for every play; only the first filteredObjectsCnt entries belong to the current play,
	/// later ones keep older references.
	/// </summary>
	ScriptObject[] filteredObjects;
	int filteredObjectsCnt;

	Vector3	debugLastCardPosition;
	string zoneEffectCard;
	Vector3 zoneEffectPosition;

	/// <summary>
	/// Copied from the level options and indexed by the current phase in GetChangePhaseCost.
	/// </summary>
	int[] phaseCosts = null;

	/// <summary>
	/// Holds the commands one filtered object's script produced; ProcessScript fills only commands,
	/// ownPlayer and cardDescription.
	/// </summary>
	class ScriptTask
	{
		public int ObjectId;
		public Player ownPlayer;
		public ObvoNexGameObject gameObject;
		public Vector3 touch;
		public List<HSBaseCommand> commands;
		public CardDescription cardDescription;
	}

	/// <summary>
	/// Collecting list for AddCommand; ProcessScript sets it to null before each object's script,
	/// so each object's commands become a separate task.
	/// </summary>
	List<HSBaseCommand> currentCommands;

	List<HCDelayedCard> delayedCards = new List<HCDelayedCard>();

	List<ScriptTask> tasks;

	public void Init(LevelOptions levelOptions)
    {
		// Slots are created up front so ProcessFilter only overwrites their fields and allocates
		// nothing per play.
		filteredObjects = new ScriptObject[objectsBufferSize];

		for(int i=0; i<objectsBufferSize; i++)
			filteredObjects[i] = new ScriptObject();

		filteredObjectsCnt = 0;

		decks = new Dictionary<Player,DeckOfCards>();

		tasks = new List<ScriptTask>();

		cardsHistory = new List<HCCardHistory>();

		redefineDeck = levelOptions.RedefineDeck;
		if(redefineDeck)
		{
			customDeck = new List<string>();
			foreach(HCString s in levelOptions.cards)
				customDeck.Add(s.CutPath());
		}

		int phaseCostCnt = levelOptions.phaseCosts.Length;
		phaseCosts = new int[phaseCostCnt];
		for (int i=0; i<phaseCostCnt; i++)
		{
			phaseCosts[i] = levelOptions.phaseCosts[i];
		}

		// Drops plays still queued from an earlier Init so they cannot fire in the new level.
		delayedCards.Clear();
	}


	/// <summary>
	/// Builds a deck only once per player; a second call logs a warning and keeps the existing
	/// deck. Only the local player's deck reports added cards through OnCardAdd.
	/// </summary>
	public void InitPlayerDeck(Player player, List<string> cards)
	{
		if(!decks.ContainsKey(player))
		{
			DeckOfCards deck = new DeckOfCards();
			decks[player] = deck;

			List<string> cardsToAdd = cards;
			if(redefineDeck)
				cardsToAdd = customDeck;

			if(cardsToAdd != null)
			{
				foreach(string s in cardsToAdd)
					deck.AddAvailableCard(s);
			}

			if(BattleControllers.GetPlayersController().IsPlayerLocal(player))
				deck.OnCardAdd.Subscribe( OnCardAdd );

			deck.GenerateDeck(0,ApplicationSettings.cardsInHand,ApplicationSettings.cardsInHand, false);
		}
		else
		{
			DebugExtension.LogWarning("Deck for player already created");
		}
	}

	/// <summary>
	/// Unlike InitPlayerDeck, replaces any existing deck, ignores redefineDeck and subscribes no
	/// add notification.
	/// </summary>
	public void SetPlayerDeck(Player player, List<string> cards)
	{
			DeckOfCards deck = new DeckOfCards();
			decks[player] = deck;
			deck.SimppleInit(cards);
	}

	/// <summary>
	/// Finds the owner of the deck by scanning every pair, then tells that player about the new
	/// card.
	/// </summary>
	void OnCardAdd(DeckOfCards deck, string cardId)
	{
		foreach(KeyValuePair<Player, DeckOfCards> pair in decks)
		{
			if(pair.Value == deck)
				pair.Key.OnAddCard(cardId);
		}
	}

	/// <summary>
	/// Returns null for a player with no deck.
	/// </summary>
	public List<string> GetCardsInHand(Player player)
	{
		List<string> cards = null;

		if(decks.ContainsKey(player))
		{
			DeckOfCards deck = decks[player];
			cards = deck.GetCardsInHand();
		}

		return cards;
	}

	/// <summary>
	/// Starts each of the card's object effects on the target; does nothing when the object has no
	/// effects parent.
	/// </summary>
	void ProcessEffect(CardDescription cd, ObvoNexGameObject sgo)
	{
		ObjectEffectsParentObject oepo = sgo.GetObjectEffects();
		if(oepo != null)
		{
			foreach(CardDescription.EffectDescription ed in cd.objectEffects)
			{
				oepo.ActivateEffect(ed.GetEffectType(), ed.startDelay, ed.duration, ed.radius);
			}
		}
	}
	
	void ProcessZoneEffect(Player player, CardDescription cd, Vector3 point)
	{
		// Kept only for GetDebugInfo.
		zoneEffectCard = cd.id;
		zoneEffectPosition = point;

		AreaEffectsParentObject aepo = player.CreateAreaEffectsObject();

		if(aepo != null)
		{
			aepo.transform.position = point;
			foreach(CardDescription.EffectDescription ed in cd.areaEffects)
			{
				aepo.ActivateEffect(ed.GetEffectType(), ed.startDelay, ed.duration, ed.radius);
			}
		}

	}

	/// <summary>
	/// Commands added while a per-object script runs land in currentCommands, which ProcessScript
	/// then wraps into a task.
	/// </summary>
	public void AddCommand(HSBaseCommand command)
	{
		if(currentCommands == null)
			currentCommands = new List<HSBaseCommand>();

		currentCommands.Add(command);
	}

	/// <summary>
	/// Steps commands in list order; a command returning true is done and removed in place, so i
	/// stays put. A command with interrupt set ends the pass whether or not it finished, so with
	/// [A(interrupt), B] only A runs this tick. Returns true once the list is empty.
	/// </summary>
	bool ProcessTask(ScriptTask task, float deltaTime)
	{
		for(int i=0; i<task.commands.Count; )
		{
			HSBaseCommand command = task.commands[i];
			bool result = command.Process(deltaTime);
			if( result )
			{
				task.commands.RemoveAt(i);
			}
			else
			{
				i++;
			}

			if(command.interrupt)
				break;
		}
		
		return task.commands.Count == 0;
	}


	/// <summary>
	/// A task is removed as soon as its list is empty; index advances only past kept tasks.
	/// </summary>
	void ProcessTasks(float deltaTime)
	{
		int index =0;
		while(index < tasks.Count)
		{
			ScriptTask task = tasks[index];
			if(task.commands.Count > 0)
				ProcessTask(task, deltaTime);

			if(task.commands.Count == 0)
			{
				tasks.RemoveAt(index);
			}
			else
			{
				index++;
			}
		}
	}

	/// <summary>
	/// Runs the action script once per filtered object, resetting its context fields each time
	/// because the same script object is shared by every run.
	/// </summary>
	void ProcessScript(Player ownPlayer, CardDescription cd, Vector3 touch, ObvoNexGameObject taped)
	{
		int focusObjectId = 0;
		
		if(taped != null)
			focusObjectId = taped.GetId();

		for(int i=0; i<filteredObjectsCnt; i++)
		{
			// Without this reset, commands from the previous object would be added to this
			// object's task.
			currentCommands = null;

			cd.actionScript.ownerPlayerId = ownPlayer.GetId();
			cd.actionScript.touchVector3 = touch;
			cd.actionScript.cardController = this;
			cd.actionScript.focusObject = focusObjectId;
			cd.actionScript.cardId = cd.id;

			cd.actionScript.ProcessScript(filteredObjects[i].sgo.GetId());

			if(currentCommands != null)
			{
				ScriptTask task = new ScriptTask();
				task.commands = currentCommands;
				task.ownPlayer = ownPlayer;
				task.cardDescription = cd;

				// Steps the task at once with zero delta; tasks that finish immediately never
				// enter the task list.
				if(!ProcessTask(task, 0.0f))
				{
					tasks.Add(task);
				}
			}

			// Object effects go to every filtered object, whether or not its script added
			// commands.
			ProcessEffect(cd, filteredObjects[i].sgo);
		}
	}

	/// <summary>
	/// Card-level script, run once per play before filtering; also records the touch for debug
	/// output and starts object effects on the focused object when one is given.
	/// </summary>
	void ProcssCardScript(Player ownPlayer, CardDescription cd, Vector3 touch, ObvoNexGameObject sgo)
	{
		debugLastCardPosition = touch;

		cd.actionScript.touchVector3 = touch;
		cd.actionScript.ownerPlayerId = ownPlayer.GetId();
		cd.actionScript.areaEffects = cd.areaEffects;
		cd.actionScript.cardId = cd.id;

		if(sgo != null)
		{
			cd.actionScript.focusObject = sgo.GetId();
			ProcessEffect(cd, sgo);
		}
		
		cd.actionScript.ProcessCardScript();
	}
	
	/// <summary>
	/// Rebuilds the buffer from scratch: each player's buildings, then units, kept when the filter
	/// script accepts the object's id.
	/// </summary>
	void ProcessFilter(Player ownPlayer, CardDescription cd, Vector3 touch, ObvoNexGameObject taped)
	{
		filteredObjectsCnt = 0;
		
		cd.filterScript.touchVector3 = touch;
		cd.filterScript.ownerPlayerId = ownPlayer.GetId();

		if(taped != null)
			cd.filterScript.focusObject = taped.GetId();
		else
			cd.filterScript.focusObject = 0;

		// Covers all players, not only the card's owner, so a filter can pick any side's objects.
		ICollection players = BattleControllers.GetPlayersController().GetPlayers();
		foreach(Player player in players)
		{
			List<StaticGameObject> buildings = player.GetBuildingsOnMap();

			foreach(ObvoNexGameObject sgo in buildings)
			{
				if(cd.filterScript.ProcessFilter(sgo.GetId()))
				{
					if (filteredObjectsCnt < objectsBufferSize)
					{
						filteredObjects[filteredObjectsCnt].ownPlayer = player;
						filteredObjects[filteredObjectsCnt].sgo = sgo;
						filteredObjectsCnt++;
					}
					else
					{
						DebugExtension.LogError("internal user script buffer out of range");
					}
				}
			}

			List<Unit> units = player.GetUnitsOnMap();
			
			foreach(ObvoNexGameObject sgo in units)
			{
				if(cd.filterScript.ProcessFilter(sgo.GetId()))
				{
					if (filteredObjectsCnt < objectsBufferSize)
					{
						filteredObjects[filteredObjectsCnt].ownPlayer = player;
						filteredObjects[filteredObjectsCnt].sgo = sgo;
						filteredObjectsCnt++;
					}
					else
					{
						DebugExtension.LogError("internal user script buffer out of range");
					}
				}
			}
		}
	}

	void AddDeferredCard(float time, Player player, CardDescription.Focus focus, CardDescription cd, Vector3 touch, ObvoNexGameObject sgo)
	{
		HCDelayedCard dcard = new HCDelayedCard();

		dcard.timer = time;
		dcard.player = player;
		dcard.focus = focus;
		dcard.cardDescription = cd;
		dcard.touch = touch;
		dcard.sgo = sgo;

		delayedCards.Add(dcard);
	}

	/// <summary>
	/// Same checks as UseCard, plus reasons. Reasons stay null when the card is playable or its id
	/// is unknown. They ignore the free flags: with freeCard set, no money and use blocked, the
	/// list holds NotEnoughMoney and BlockedUseCard.
	/// </summary>
	public bool IsCanUseCard(string card_id, Player player, out CardUnavaliableReson[] reasons)
	{
		bool result = false;
		reasons = null;

		bool freeCard = false;
		bool freePhaseCard = false;
		// Defaults used for a player with no deck: phase 1 and no free flags.
		int currentPhase = 1;
		List<CardUnavaliableReson> reasonsList = new List<CardUnavaliableReson>();
		
		CardDescription cd = CardDescriptionsController.GetCardDescriptionById(card_id);
		
		if(cd)
		{
			if(decks.ContainsKey(player))
			{
				freeCard = decks[player].freeCard;
				currentPhase = decks[player].currentPhase;
				freePhaseCard = decks[player].freePhaseCard;
			}			
			
			if(freeCard || player.CanPay(cd.cost))
			{
				if(player.IsUseCardNotBlocked())
				{
					if(freePhaseCard || currentPhase >= cd.phase)
					{
						result = true;
					}
				}
			}

			if(!result)
			{
				if(!player.CanPay(cd.cost))
					reasonsList.Add(CardUnavaliableReson.NotEnoughMoney);

				if(!player.IsUseCardNotBlocked())
					reasonsList.Add(CardUnavaliableReson.BlockedUseCard);

				if(currentPhase < cd.phase)
					reasonsList.Add(CardUnavaliableReson.IncorrectPhase);

				if(reasonsList.Count > 0)
				{
					reasons = new CardUnavaliableReson[reasonsList.Count];
					reasonsList.CopyTo(reasons);
				}
			}
		}

		return result;
	}

	/// <summary>
	/// Same checks as the overload above, without building a reason list.
	/// </summary>
	public bool IsCanUseCard(string card_id, Player player)
	{
		bool result = false;

		bool freeCard = false;
		bool freePhaseCard = false;
		int currentPhase = 1;

		CardDescription cd = CardDescriptionsController.GetCardDescriptionById(card_id);
		
		if(cd)
		{
			if(decks.ContainsKey(player))
			{
				freeCard = decks[player].freeCard;
				currentPhase = decks[player].currentPhase;
				freePhaseCard = decks[player].freePhaseCard;
			}			
			
			if(freeCard || player.CanPay(cd.cost))
			{
				if(player.IsUseCardNotBlocked())
				{
					if(freePhaseCard || currentPhase >= cd.phase)
					{
						result = true;
					}
				}
			}
		}

		return result;
	}


	/// <summary>
	/// Returns true only when the card was consumed, that is removed from the hand, or
	/// RemoveFromHand is false. The three script steps run in a fixed order: card script, filter,
	/// per-object script. A zero scriptResponseTime runs them now, any other value queues the play.
	/// </summary>
	public bool UseCard(string card_id, Player player, bool RemoveFromHand = true, Vector3? customPoint = null, ObvoNexGameObject customSGO = null)
	{
		bool result = false;

		bool freeCard = false;
		bool freePhaseCard = false;
		int currentPhase = 1;

		CardDescription cd = CardDescriptionsController.GetCardDescriptionById(card_id);

		if(cd)
		{
			if(decks.ContainsKey(player))
			{
				freeCard = decks[player].freeCard;
				currentPhase = decks[player].currentPhase;
				freePhaseCard = decks[player].freePhaseCard;
			}

			if(freeCard || player.CanPay(cd.cost))
			{
				if(player.IsUseCardNotBlocked())
				{
					if(freePhaseCard || currentPhase >= cd.phase)
					{
						// A focus value with no case here leaves result false, yet the history
						// entry and event below still happen.
						switch(cd.TargetFocus)
						{
						case CardDescription.Focus.Auto:
							if(cd.scriptResponseTime == 0.0f)
							{
								ProcssCardScript(player, cd, Vector3.zero, null);
								ProcessFilter(player, cd, Vector3.zero, null);
								ProcessScript(player, cd, Vector3.zero, null);
							}
							else
							{
								AddDeferredCard(cd.scriptResponseTime, player, cd.TargetFocus, cd, Vector3.zero, null);
							}

							if(RemoveFromHand)
								result = RemoveCardFromHand(player, card_id);
							else
								result = true;
							break;
						case CardDescription.Focus.OnUnit:
							// An explicit target takes precedence over the object under the touch.
							ObvoNexGameObject sgo = customSGO;
							if(sgo == null)
								sgo = BattleControllers.GetInputController().GetUnitUnderTouch();

							// With no target, nothing runs and result stays false.
							if(sgo != null)
							{
								if(cd.scriptResponseTime == 0.0f)
								{
									ProcssCardScript(player, cd, Vector3.zero, sgo);
									ProcessFilter(player, cd, Vector3.zero, sgo);
									ProcessScript(player, cd, Vector3.zero, sgo);
								}
								else
								{
									AddDeferredCard(cd.scriptResponseTime, player, cd.TargetFocus, cd, Vector3.zero, sgo);
								}

								if(RemoveFromHand)
									result = RemoveCardFromHand(player, card_id);
								else
									result = true;
							}
							break;
						case CardDescription.Focus.OnZone:
						case CardDescription.Focus.OnPoint:
							Vector3 point = Vector3.zero;
							
							if(customPoint.HasValue)
							{
								point = customPoint.Value;
							}
							else
							{
								point = BattleControllers.GetInputController().GetTapPositionOnTerrain();
							}

							if(cd.scriptResponseTime == 0.0f)
							{
								ProcssCardScript(player, cd, point, null);
								ProcessFilter(player, cd, point, null);
								ProcessScript(player, cd, point, null);
							}
							else
							{
								AddDeferredCard(cd.scriptResponseTime, player, cd.TargetFocus, cd, point, null);
							}
							
				
							// The zone effect starts at play time even when the scripts are
							// deferred.
							ProcessZoneEffect(player, cd, point);

							if(RemoveFromHand)
								result = RemoveCardFromHand(player, card_id);
							else
								result = true;
							break;
						}

						// Free flags are consumed only by a play that succeeded.
						if(freeCard && result == true && decks.ContainsKey(player))
						{
							decks[player].freeCard = false;
						}

						if(freePhaseCard && result == true && decks.ContainsKey(player))
						{
							decks[player].freePhaseCard = false;
						}


						// Only freeCard skips payment; a freePhaseCard play of cost 5 still pays
						// 5.
						if(result == true && freeCard == false)
						{
							player.Pay(cd.cost);
						}

						cardsHistory.Add(new HCCardHistory(card_id, player));
						UseCardObserver.RaiseEvent(card_id, player);
					}
				}
			}
		}

		return result;
	}

	/// <summary>
	/// Raises the phase by one up to 3 and tells the player; does nothing without a deck.
	/// </summary>
	public void AddPhase(Player player)
	{
		if(decks.ContainsKey(player))
		if(decks[player].currentPhase < 3)
		{
			decks[player].currentPhase++;
			player.SelectPhase(decks[player].currentPhase);
		}
	}

	public void SetOneFreeCard(Player player)
	{
		if(decks.ContainsKey(player))
			decks[player].freeCard = true;
	}
	
	public void SetOneFreePhaseCard(Player player)
	{
		if(decks.ContainsKey(player))
			decks[player].freePhaseCard = true;
	}

	/// <summary>
	/// On success, reports the removal (unless callNotify is false), then reports each card
	/// CheckCardsInHand returns as added.
	/// </summary>
	private bool RemoveCardFromHand(Player player, string card_id, bool callNotify = true)
	{
		bool result = false;
		if(decks.ContainsKey(player))
		{
			if( decks[player].RemoveCardFromHand(card_id) )
			{
				result = true;
				if(callNotify)
					player.OnRemoveCard(card_id);
				List<string> newCards = decks[player].CheckCardsInHand();

				if(newCards != null)
				{
					foreach(string id in newCards)
					{
						player.OnAddCard(id);
					}
				}
			}
		}
		
		return result;
	}

	/// <summary>
	/// Clears only tasks and commands; decks, history and delayed cards remain. Init must run again
	/// before CallFixedUpdate, which reads tasks.
	/// </summary>
	public void DeInit()
    {
		tasks = null;

		currentCommands = null;
	}

	public List<HCCardHistory> GetGameSessionHistory()
    {
		return cardsHistory;
	}	

	public void CallFixedUpdate()
	{
		// Tasks step before delayed cards; a card firing this tick steps its new tasks once with
		// zero delta and gets real delta from the next tick.
		ProcessTasks(Time.fixedDeltaTime);
		ProcessDelayedCards(Time.fixedDeltaTime);
	}

	/// <summary>
	/// Example: timer 0.5 with a fixed delta of 0.02 fires after about 25 ticks. Removing a fired
	/// entry leaves index on the next entry.
	/// </summary>
	void ProcessDelayedCards(float deltaTime)
	{
		int index =0;
		while(index < delayedCards.Count)
		{
			delayedCards[index].timer -= deltaTime;
			if(delayedCards[index].timer <= 0.0f)
			{
				ProcssCardScript(delayedCards[index].player, delayedCards[index].cardDescription, delayedCards[index].touch, delayedCards[index].sgo);
				ProcessFilter(delayedCards[index].player, delayedCards[index].cardDescription, delayedCards[index].touch, delayedCards[index].sgo);
				ProcessScript(delayedCards[index].player, delayedCards[index].cardDescription, delayedCards[index].touch, delayedCards[index].sgo);
				delayedCards.RemoveAt(index);
			}
			else
			{
				index++;
			}
		}
	}

	/// <summary>
	/// Reads phaseCosts[currPhase], the entry after the current phase. When there is no such
	/// entry, the cost is 0.
	/// </summary>
	public int GetChangePhaseCost(Player player)
	{
		int cost = 0;
		if(decks.ContainsKey(player))
		{
			int currPhase = decks[player].currentPhase;
			// Example: phaseCosts {0, 10, 20} gives 10 in phase 1, 20 in phase 2 and 0 in phase 3.
			if(phaseCosts != null && currPhase >= 1 && currPhase < phaseCosts.Length)
			{
				cost = phaseCosts[currPhase];
			}
		}
		return cost;
	}
	
	public int GetPhase(Player player)
	{
		// Players without a deck report phase 1.
		int phase = 1;
		
		if(decks.ContainsKey(player))
		{
			phase = decks[player].currentPhase;
		}
		
		return phase;
	}

	public string GetDebugInfo()
	{
		string info = string.Empty;
		info = "LastCardPosition: " + debugLastCardPosition.ToString() + "\n";
		info += "EffectCard(zone): " + zoneEffectCard + "\n" ;
		info += "EffectPosition: " + zoneEffectPosition.ToString() + "\n" ;

		return info;
	}
	
	/// <summary>
	/// Same step as AddPhase, applied to the local player.
	/// </summary>
	public void ForcePhase()
	{
		Player player = BattleControllers.GetPlayersController().GetLocalPlayer();
		if(player != null)
		{
			if(decks.ContainsKey(player))
			if(decks[player].currentPhase < 3)
			{
				decks[player].currentPhase++;
				player.SelectPhase(decks[player].currentPhase);
			}
		}
	}

	/// <summary>
	/// The cards CheckCardsInHand returns are discarded here, so unlike RemoveCardFromHand no
	/// OnAddCard calls are made.
	/// </summary>
	public void SwitchDeckMode(Player player, DeckOfCards.DeckMode mode)
	{
		if(player != null)
		{
			if(decks.ContainsKey(player))
			{
				decks[player].SetMode(mode);
				decks[player].CheckCardsInHand();
			}
		}
	}
}
