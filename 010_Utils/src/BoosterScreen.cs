/*
 * Runs the booster-opening screen as a state machine over BSState. Start chooses Prepare or
 * Disable from the unopened booster count. Update moves Prepare to Idle and Push to ScrollButton
 * when their clips end, then slides the card tail during ScrollButton before entering Open. The
 * animation event handlers take Open to WaitOpen and fill the cards, and WaitOpen ends in Finished
 * once all three cards report opened. ActivationButton starts the next booster, and the exit
 * button leaves only when no boosters remain.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class BoosterScreen : MonoBehaviour 
{
	//ui
	public Button ExitButton;
	public TBCardTail CardTail;
	public Text CountText;
	public Transform finishMarker;
	public UIBoosterCard topCard;
	public UIBoosterCard middleCard;
	public UIBoosterCard bottomCard;
	public BoosterNeedCloseDialog needCloseDialog;

	//logic
	private Animation MainAnimation;
	private Vector3 startPosition;
	private Vector3 endPosition;
	/// <summary>
	/// Seconds taken to slide the card tail from its start position to finishMarker.
	/// </summary>
	private float timeToScroll = 0.5f;
	private float timerScroll;

	HudCardController[] ui_cards;
	private BoosterInterface binterface;    

	public enum BSState
	{
		bsDisable, // need avaliable button
		bsPrepare, // wait preper animation time
		bsIdle,
		bsPush,
		bsScrollButton,
		bsOpen,
		bsWaitOpen,
		bsFinished   //show results
	}

	public BSState State{get; private set;}

	//class for interfeqces
	private class BoosterInterface
	{
		/// <summary>
		/// Stays null when no HCPlayerProfile instance exists; the methods below then return a
		/// count of 10 and three fixed card IDs.
		/// </summary>
		private HCPlayerprofileBooster pBooster;
		int boostersCount;

		public BoosterInterface()
		{
			boostersCount=10;
			if(HCPlayerProfile.Instance!=null)
			{
				pBooster = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerprofileBooster>();
			}
		}

		public int GetUnopenedBoostersCnt()
		{
			int ret_val = boostersCount;
			if(pBooster!=null) ret_val = pBooster.GetUnopenedBoostersCnt();
			return ret_val;
		}

		public List<string> UnpackNextBooster()
		{
			List<string> ret_val=null;
			if(pBooster!=null) 
			{
				ret_val = pBooster.UnpackNextBooster();
			}
			else
			{
				ret_val = new List<string>();
				ret_val.Add("CardAddArty");
				ret_val.Add("CardAddTank");
				ret_val.Add("CardAreaMining");
			}
			return ret_val;
		}
	}



	// Use this for initialization
	void Start () 
	{
		needCloseDialog.gameObject.SetActive(false);

		//get all cards
		ui_cards = GetComponentsInChildren<HudCardController>();

		binterface = new BoosterInterface();

		MainAnimation = GetComponent<Animation>();

		startPosition = CardTail.transform.localPosition;
		endPosition = finishMarker.localPosition;

		if(binterface.GetUnopenedBoostersCnt() != 0)
		{
			SetState(BSState.bsPrepare);
		}
		else
		{
			SetState(BSState.bsDisable);
		}
	}

	private void SetCount(int cnt)
	{
		if(CountText!=null && binterface!=null)
		{
			CountText.text = cnt.ToString();
		}
	}

	
	public void ActivationButton()
	{
		// Other states ignore the button, so presses during animations have no effect.
		if(State == BSState.bsIdle)
		{
			SetState(BSState.bsPush);
		}
		else if(State == BSState.bsFinished)
		{
			// After a finished booster, prepare the next one if any remain.
			if(binterface.GetUnopenedBoostersCnt() != 0)
			{
				SetState(BSState.bsPrepare);
			}
			else
			{
				SetState(BSState.bsDisable);
			}
		}
	}



	private void SetUICards()
	{
		List<string> cards = binterface.UnpackNextBooster();
		// Card IDs map to ui_cards by index, in the order GetComponentsInChildren returned them;
		// on a count mismatch no card is set and only a log line is written.
		if(cards.Count == ui_cards.Length)
		{
			for(int i=0; i < ui_cards.Length; i++)
			{
				ui_cards[i].SetUndragMode();
				CardDescription description = CardDescriptionsController.GetCardDescriptionById(cards[i]);
				ui_cards[i].SetCard(description);
			}
		}
		else
		{
			DebugExtension.Log("something wrong.... "+ cards.Count.ToString()+" "+ui_cards.Length.ToString());
		}
	}

	private void SetState(BSState _state)
	{
		// State changes requested before Start has created binterface are ignored.
		if(binterface != null)
		{

			switch(_state)
			{
				case BSState.bsDisable:		
					SetCount(binterface.GetUnopenedBoostersCnt());
					MainAnimation.Play("BoosterScreenDisabled");
					ExitButton.interactable = true;
					State = _state;
				break;
			
				case BSState.bsIdle:
					CardTail.SetBlinkOn();
					MainAnimation.Play("BoosterScreenIdle");
					State = _state;
					break;


				case BSState.bsPush:
					// Displays one less than the stored count ahead of OpenEnd, where the booster
					// is actually unpacked.
					SetCount(binterface.GetUnopenedBoostersCnt()-1);
					MainAnimation.Play("BoosterScreenPush");
					ExitButton.interactable = false;
					State = _state;
					break;

				case BSState.bsOpen:
					MainAnimation.Play("BoosterScreenOpen");
					ExitButton.interactable = false;
					State = _state;
					break;

				case BSState.bsScrollButton:
					MainAnimation.Play("BoosterScreenScrollButton");
					timerScroll = 0.0f;
					State = _state;
					break;

				case BSState.bsPrepare:
					SetCount(binterface.GetUnopenedBoostersCnt());
					CardTail.SetBlinkOff();
					MainAnimation.Play("BoosterScreenPrepare");
					ExitButton.interactable = true;
					State = _state;
					break;

				// Entered from OpenEnd; no clip is played here.
				case BSState.bsWaitOpen:
					ExitButton.interactable = true;
					State = _state;
					break;

				case BSState.bsFinished:		
					State = _state;
				break;
			}
		}
	}

	// Update is called once per frame
	void Update () 
	{
		switch(State) 
		{
			case BSState.bsDisable:			
				break;
			
			case BSState.bsIdle:			
				//do nothing
				break;
			
			case BSState.bsPush:			
				// Each animation state polls its clip and advances once it stops playing.
				if(!MainAnimation.IsPlaying("BoosterScreenPush"))
				{
					SetState(BSState.bsScrollButton);
				}
				break;

			case BSState.bsPrepare:			
				if(!MainAnimation.IsPlaying("BoosterScreenPrepare"))
				{
					ExitButton.interactable = true;
					SetState(BSState.bsIdle);
				}
				break;

			case BSState.bsScrollButton:	
				Vector3 t_pos = startPosition;
				bool endScrollButton = false;

				timerScroll = timerScroll + Time.deltaTime;
				if(timerScroll >= timeToScroll)
				{
					timerScroll= timeToScroll;
					endScrollButton = true;
				}


				// Example: after 0.25 s of 0.5 s the tail is halfway along x, while y and z keep
				// the start position. The timer is clamped so the last frame lands exactly on the
				// end.
				t_pos.x = Mathf.Lerp(startPosition.x,endPosition.x,(timerScroll/timeToScroll));
				CardTail.transform.localPosition = t_pos;

				if(endScrollButton)
				{
					SetState(BSState.bsOpen);
				}
				break;

			case BSState.bsOpen:
				// Open does not advance here; only OpenEnd moves it on to WaitOpen.
				if(!MainAnimation.IsPlaying("BoosterScreenOpen"))
				{
					ExitButton.interactable = true;
				}
				break;


			case BSState.bsWaitOpen:	
				// Cards become opened only through their SetOpened, so this waits until all three
				// have been set.
				if(bottomCard.IsOpened() && middleCard.IsOpened() && topCard.IsOpened())
				{
					SetState(BSState.bsFinished);
				}
				break;
		
			case BSState.bsFinished:		
				break;
		}


	}




	/////////////////////// Events from animation /////////////////////////

	private void OnANimationOffSkull()
	{
		// Not called from this class's code; the section heading marks these handlers as animation
		// events.
		CardTail.SetBlinkOff();
	}


	private void PlayCardIdle()
	{
		bottomCard.PlayIdle();
		middleCard.PlayIdle();
		topCard.PlayIdle();
		// Locked cards ignore presses until OpenEnd unlocks them.
		bottomCard.LockCard();
		middleCard.LockCard();
		topCard.LockCard();
	}

	private void OpenEnd()
	{
		// Cards are filled before they are unlocked, so none can be pressed open before its
		// content is set.
		SetUICards();
		SetState(BSState.bsWaitOpen);
		bottomCard.UnlockCard();
		middleCard.UnlockCard();
		topCard.UnlockCard();
	}



	///////////////////////     button     ////////////////
	public void ExitButtonPress()
	{
		// Leaving is allowed only from resting states and only when no unopened boosters remain;
		// otherwise a message explains why.
		if( State == BSState.bsDisable || 
			State == BSState.bsFinished || 
			State == BSState.bsPrepare || 
			State == BSState.bsIdle)
		{
			if(binterface.GetUnopenedBoostersCnt() == 0)
			{
                string[] parameters = GlobalControllers.Instance.LevelLoadController.ParametersAsArray;
                string from = parameters[0];
                // parameters[0] names the scene to return to; a second entry, if present, is
                // passed on as the screenshot argument.
                string screenshot = (parameters.Length > 1) ? parameters[1] : string.Empty;
                GlobalControllers.Instance.LevelLoadController.LoadLevel(from, string.Empty, screenshot);
                return;
			}
		}

		if(State == BSState.bsWaitOpen)
		{
			GlobalControllers.Instance.PersistentGUIController.ShowMessageBox("ID_NEED_ALL_OPEN", 1);
		}
		else
		{
			GlobalControllers.Instance.PersistentGUIController.ShowMessageBox("ID_OPEN_ALL_BOOSTERS", 1);
		}
	}



}
