/*
 * A history icon that marks selection by tinting its frame rather than swapping sprites. Start
 * records the frame's original colour, and ButtonSelected switches between that colour and
 * selectedColor. SetCard loads the card description and its small sprite, keeping the image's
 * layout size. A click goes out as the configured global event with this GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

public class HudUsedCardIconNew : MonoBehaviour
{
    [SerializeField]
    private Image frameObject;
    [SerializeField]
    private Image IconImage;
    [SerializeField]
    private Color selectedColor;
    [SerializeField]
    private GlobalEvents clickEvent;

    private Player player;
    private CardDescription cardDescription;
    private bool isActive = false;
    private Color origColor;

    [SerializeField]
    private float height = 110;
    private bool isLocalPlayer = true;

    void Start()
    {
        // ButtonSelected restores this colour when the icon is deselected.
        origColor = frameObject.color;
    }

    public CardDescription Descriptor
    {
        get { return cardDescription; }
    }

    public void SetCard(string cardId, Player player)
    {
        // Comment: Correct image may be fonud by card id, bit we need to store card description to show it in expanded mode
        Vector2 size = IconImage.rectTransform.sizeDelta;
        cardDescription = CardDescriptionsController.GetCardDescriptionById(cardId);
        IconImage.sprite = cardDescription.smallSprite;
        // Puts back the size the image had before the sprite swap.
        IconImage.rectTransform.sizeDelta = size;
    }

    public bool ButtonSelected
	{
        get
        {
            return this.isActive;
        }
        set
        {
            // Setting the same value again changes nothing.
            if (this.isActive != value)
            {
                this.isActive = value;

                if (this.isActive)
                {
                    frameObject.color = selectedColor;
                }
                else
                {
                    frameObject.color = origColor;                            
                }
            }
        }
    }

    public void OnClick()
    {
        EventManager.SendEvent(clickEvent, gameObject);
    }
}
