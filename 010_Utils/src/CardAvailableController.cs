/*
 * Keeps a card's available or unavailable frame in sync with whether the local player can use it,
 * rechecking every FixedUpdate. Small cards toggle two frame objects. Big cards (bigCard) switch
 * the FrameState of a HudCardBackController and take the card from a child. Init is lazy and is
 * run by Start or by the first UpdateCard, whichever comes first.
 */
using UnityEngine;

public class CardAvailableController : MonoBehaviour
{
    private Player player;
    private GameCardController controller;

    private HudCardController card;
    private HudCardBackController cardBack;

    public bool bigCard;
    public CardUnavaliableReson[] reasons;

    [SerializeField]
    private RectTransform avaliableFrame;
    [SerializeField]
    private RectTransform unAvaliableFrame;
    [SerializeField]
    private GameObject framesPanel;

    private bool isInitialized;

    private void Awake()
    {
        isInitialized = false;
    }

    // Use this for initialization
    void Start()
    {
		// UpdateCard may already have run Init if it was called from outside before Start.
		if(!isInitialized)
		{
			Init();
		}
        UpdateCard();
    }

    private void Init()
    {
        PlayersController playersController = BattleControllers.GetPlayersController(); 
        
        player = playersController.GetLocalPlayer();
        controller = BattleControllers.GetGameCardController() as GameCardController;

        // Big cards hold the card controller on a child object rather than on this one.
        if (bigCard)
        {
            cardBack = GetComponent<HudCardBackController>();
            card = GetComponentInChildren<HudCardController>();
        }
        else
        {
            card = GetComponent<HudCardController>();
        }

        isInitialized = true;
    }

    void FixedUpdate()
    {
        UpdateCard();
    }

    public void UpdateCard()
    {
		if(!isInitialized)
		{
			Init();
		}

        // With no local player nothing is changed.
        if (player != null)
        {

			// The out parameter overwrites the public reasons array on each call.
			if(controller.IsCanUseCard(card.Description.id, player, out reasons))
            {
                if (bigCard)
                {
                    // Only an Unavailable frame becomes Available.
                    if (cardBack.FrameState == HudCardBackController.CardFrameState.Unavailable)
                        cardBack.FrameState = HudCardBackController.CardFrameState.Available;
                }
                else
                {
                    avaliableFrame.gameObject.SetActive(true);
                    unAvaliableFrame.gameObject.SetActive(false);
                }
            }
            else
            {
                if (bigCard)
                {
                    // Only Available turns Unavailable; other frame states are left alone.
                    if (cardBack.FrameState == HudCardBackController.CardFrameState.Available)
                        cardBack.FrameState = HudCardBackController.CardFrameState.Unavailable;
                }
                else
                {
                    avaliableFrame.gameObject.SetActive(false);
                    unAvaliableFrame.gameObject.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Hides the frames panel; UpdateCard does not re-enable it.
    /// </summary>
    public void DisableBackFrames()
    {
        framesPanel.SetActive(false);
    }
}
