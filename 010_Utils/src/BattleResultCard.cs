/*
 * Holds one card on the battle result dialog. Awake instantiates the HudCardFull prefab from
 * Resources under cardPrefabRoot, and Start finds the parent UIHUDBattleResultDialog. A press
 * sends the card's position and id to that dialog. Open plays the OpenCard animation only while
 * the card is not marked as opened.
 */
using UnityEngine;
using UnityExtensions;

public class BattleResultCard : MonoBehaviour 
{
    public GameObject cardPrefabRoot;

    bool opened = false;

    UIHUDBattleResultDialog dialog;

    HudCardController card;

    void Awake()
    {
        opened = false;
        GameObject cardObject = Instantiate(Resources.Load("HudCardFull") as GameObject, Vector3.zero, Quaternion.Euler(0f, 0f, 0f)) as GameObject;
        card = cardObject.GetComponent<HudCardController>();
        cardObject.transform.SetParent(cardPrefabRoot.transform);
        cardObject.transform.localPosition = Vector3.zero;
        cardObject.transform.localScale = new Vector3(1f, 1f, 1f);
    }
	
    void Start()
    {
        dialog = gameObject.FindInParents<UIHUDBattleResultDialog>();
    }

    void PlayOpen()
    {
        GetComponent<Animation>().Play("OpenCard");
    }

    public void Press()
    {
        dialog.ClickOnCard(card.transform.position, card.cardId);
    }

    public void Open()
    {
        if (!opened)
        {
            PlayOpen();
        }
    }

    public bool IsOpened()
    {
        return opened;
    }

    public void SetOpened()
    {
        opened = true;
    }

    /// <summary>
    /// Card effects start only while the dialog's opening is unfinished. Nothing happens if no
    /// parent dialog was found.
    /// </summary>
    public void NextCard()
    {
        if (dialog != null)
            if (!dialog.OpeningFinished)
                dialog.BeginCardEffects();
    }
}
