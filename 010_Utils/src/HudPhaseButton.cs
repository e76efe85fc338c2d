/*
 * Runs the HUD phase button for the local player. Update polls the player's phase and swaps the
 * indicator sprite when it changes. FixedUpdate starts the ready animations once the button is
 * interactable and the player can change phase; CheckPhaseReady stops them when that no longer
 * holds. SwitchPhase publishes the phase cost as a text token, then either asks for confirmation
 * and calls TryChangePhase or shows a no-resource notification. Phase-error events toggle an error
 * highlight.
 */
using UnityEngine;
using UnityEngine.UI;

public class HudPhaseButton: MonoBehaviour
{
    private Player player;
    [SerializeField]
    private GameObject phaseIndicator;
    [SerializeField]
    private Sprite[] phaseSprites;
    [SerializeField]
    private RectTransform errorAnimation;
    private Image phaseImage;
    private int prevPhase = -1;
    [SerializeField]
    private RectTransform readyImages;
    [SerializeField]
    private Button button;
    private bool phaseReadyRunning = false;


	private void Start()
    {
        var playerCtrl = BattleControllers.GetPlayersController();
        this.player = playerCtrl.GetLocalPlayer();
        this.phaseImage = this.phaseIndicator.GetComponent<Image>();
        EventManager.Subsribe(GlobalEvents.PhaseErrorActivate, this.ActivateErrorAnimation);
        EventManager.Subsribe(GlobalEvents.PhaseErrorDeactivate, this.DeactivateErrorAnimation);
        
        UpdatePhase();
    }

    void OnDestroy()
    {
        EventManager.Unsubsribe(GlobalEvents.PhaseErrorActivate, this.ActivateErrorAnimation);
        EventManager.Unsubsribe(GlobalEvents.PhaseErrorDeactivate, this.DeactivateErrorAnimation);
    }

    private void UpdatePhase()
    {
        this.prevPhase = this.player.Phase;
        // Phases are read as 1-based: phase 1 shows phaseSprites[0]. The array therefore needs an
        // entry for every phase the player can reach.
        this.phaseImage.sprite = this.phaseSprites[this.prevPhase - 1];
    }

    private void ActivateErrorAnimation(object param) 
    {
        if (!this.errorAnimation.gameObject.activeSelf) 
            this.errorAnimation.gameObject.SetActive(true);
    }

    private void DeactivateErrorAnimation(object param) 
    {
        if (this.errorAnimation.gameObject.activeSelf) 
            this.errorAnimation.gameObject.SetActive(false);
    }

    void Update()
    {
        if (this.prevPhase != this.player.Phase)
        {
            UpdatePhase();
        }
    }

    void FixedUpdate()
    {
        // phaseReadyRunning stops this block from restarting the clips on every fixed step. Only
        // CheckPhaseReady clears it.
        if (button.interactable && !phaseReadyRunning && player.IsCanChangePhase())
        {
            readyImages.gameObject.SetActive(true);
            GetComponent<Animation>().Play("PhaseReady2");
            // PhaseReady1 runs on layer 1 at weight 0.4 so it blends over PhaseReady2.
            // CheckPhaseReady stops only PhaseReady2.
            GetComponent<Animation>()["PhaseReady1"].layer = 1;
            GetComponent<Animation>().Play("PhaseReady1");
            GetComponent<Animation>()["PhaseReady1"].weight = 0.4f;
            phaseReadyRunning = true;
        }
    }

    public void CheckPhaseReady()
    {
        if (!player.IsCanChangePhase())
        {
            readyImages.gameObject.SetActive(false);
            GetComponent<Animation>().Stop("PhaseReady2");
            phaseReadyRunning = false;
        }
    }

    public void SwitchPhase()
    {
        // Already at MaxPhase, so nothing is shown.
        if (player.Phase >= player.MaxPhase)
        {
            return;
        }
        GameCardController gameCardController = BattleControllers.GetGameCardController();
        if (gameCardController != null)
        {
            int changePhaseCost = gameCardController.GetChangePhaseCost(player);
            // The token is set before the message box opens, so the box text containing
            // %phase_cost% can show the current cost.
            object key = changePhaseCost;
            TextUtils.TextTokenManager.GlobalInsance.SetToken("%phase_cost%", key);
        }

        if (player.IsCanChangePhase())
        {
            GlobalControllers.Instance.PersistentGUIController.ShowMessageBox("ID_CHANGE_PHASE_YES_NO", 9, delegate (int btnId)
            {
                // Button ids 1 and 2 both confirm. Any other id closes the box without changing
                // phase.
                if (btnId == 1 || btnId == 2)
                {
                    player.TryChangePhase();
                }
            }, false, null);
        }
        else
        {
            NotityController.ShowMessageSafe("ID_CHANGE_PHASE_NO_RESOURCE", NotityController.MessageType.simple);
        }
    }
}
