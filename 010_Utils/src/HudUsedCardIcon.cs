/*
 * Shows one entry in the used-cards history. SetCard loads the card's description and history
 * sprite, then picks a frame sprite for the local player or the opponent. ButtonSelected switches
 * between the active frame and the resting one. A click is reported as the configured global event
 * carrying this GameObject, which leaves selection to whoever listens.
 */
using UnityEngine;
using UnityEngine.UI;

public class HudUsedCardIcon : MonoBehaviour
{
    [SerializeField]
    private Image frameObject;
    [SerializeField]
    private Sprite frameActive;
    [SerializeField]
    private Sprite frameUser;
    [SerializeField]
    private Sprite frameOpponent;
    [SerializeField]
    private Sprite frameNeutral;
    [SerializeField]
    private bool useNeutralFrame;
    [SerializeField]
    private Image IconImage;
    [SerializeField]
    private GlobalEvents clickEvent;

    private Player player;
    private CardDescription cardDescription;
    private bool isActive = false;

    [SerializeField]
    private float height = 110;
    private bool isLocalPlayer = true;

    public CardDescription Descriptor
    {
        get { return cardDescription; }
    }

    public void SetCard(string cardId, Player player)
    {
        // Comment: Correct image may be fonud by card id, bit we need to store card description to show it in expanded mode
        Vector2 size = IconImage.rectTransform.sizeDelta;
        cardDescription = CardDescriptionsController.GetCardDescriptionById(cardId);
        IconImage.sprite = cardDescription.historySprite;
        // Restores the size saved before the sprite swap, so the icon keeps its layout size
        // whatever sprite it gets.
        IconImage.rectTransform.sizeDelta = size;

        // While selected, only the active frame is applied and isLocalPlayer keeps its previous
        // value (true at first). A later deselect uses that value.
        if (this.isActive)
        {
            this.frameObject.sprite = this.frameActive;
        }
        else
        {
            this.isLocalPlayer = BattleControllers.GetPlayersController().GetLocalPlayer() == player;
            if (isLocalPlayer)
            {
                this.frameObject.sprite = this.frameUser;
            }
            else
            {
                this.frameObject.sprite = this.frameOpponent;
            }
        }
    }

    public bool ButtonSelected
	{
        get
        {
            return this.isActive;
        }
        set
        {
            // Only a real change touches the frame. On deselect, useNeutralFrame takes priority
            // over the owner-based frame.
            if (this.isActive != value)
            {
                this.isActive = value;

                if (this.isActive)
                {
                    this.frameObject.sprite = this.frameActive;
                }
                else
                {
                    if (useNeutralFrame)
                    {
                        this.frameObject.sprite = this.frameNeutral;
                    }
                    else
                    {
                        if (this.isLocalPlayer)
                        {
                            this.frameObject.sprite = this.frameUser;
                        }
                        else
                        {
                            this.frameObject.sprite = this.frameOpponent;
                        }
                    }
                }
            }
        }
    }

    public void OnClick()
    {
        // Listeners receive this GameObject as the event parameter.
        EventManager.SendEvent(clickEvent, gameObject);
    }

}
