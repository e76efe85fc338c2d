/*
 * Prompt that asks the player to pick a target for a card: which message it shows depends on the
 * fitting mode. It hides again once the local player's card is applied or rejected.
 */
using UnityEngine;
using UnityEngine.UI;

using TextUtils;

public class HudCardTargetSelector : MonoBehaviour {

	[SerializeField]
	private Image m_cardIcon;
	[SerializeField]
	private TextLocalization m_mesaage;
	[SerializeField]
	private string m_stringIdSelectObject;
	[SerializeField]
	private string m_stringIdSelectPoint;
	[SerializeField]
	private string m_stringIdSelectZone;
	// Use this for initialization
	void Start () 
	{
		// The selector starts hidden; Start still runs first, so the subscriptions below are made
		// while it is inactive.
		gameObject.SetActive( false );
		Player player = BattleControllers.GetPlayersController().GetLocalPlayer();
		// Handlers are wrapped in WeakDelegate, and each subscription is removed in OnDestroy.
		player.ApplyCardObserver.Subscribe(new WeakDelegate<string>._Delegate( OnCardApllied));
		player.RejectCardObserver.Subscribe(new WeakDelegate<string>._Delegate( OnCardRejected));
	}

	void OnDestroy()
	{
		// Unsubscribing is skipped when the battle controllers are no longer initialised, since
		// the player cannot then be looked up.
		if( BattleControllers.IsInited() )
		{
			Player player = BattleControllers.GetPlayersController().GetLocalPlayer();
			player.ApplyCardObserver.UnSubscribe(new WeakDelegate<string>._Delegate( OnCardApllied));
			player.RejectCardObserver.UnSubscribe(new WeakDelegate<string>._Delegate( OnCardRejected));
		}
	}

	private void OnCardApllied( string cardId )
	{
		// Only an applied card plays the use sound; both outcomes hide the prompt.
		AudioController.Play("card_use");
		gameObject.SetActive( false );
	}

	private void OnCardRejected( string cardId )
	{		
		gameObject.SetActive( false );
	}

	public void Show( Transform pos, Player.HEFittingCardMode fittingCardMode)
	{
		switch( fittingCardMode )
		{
		case Player.HEFittingCardMode.None:
			gameObject.SetActive( false );
			// Mode None hides the prompt and returns before the cancel-button event is sent; any
			// unlisted mode keeps the previous message.
			return;
		case Player.HEFittingCardMode.Unit:
			m_mesaage.TextID = m_stringIdSelectObject;
			break;
		case Player.HEFittingCardMode.Point:
			m_mesaage.TextID = m_stringIdSelectPoint;
			break;
		case Player.HEFittingCardMode.Zone:
			m_mesaage.TextID = m_stringIdSelectZone;
			break;
		}
		EventManager.SendEvent(GlobalEvents.ShowCancelUseCardButton, null);
		gameObject.SetActive( true );
	}
}
