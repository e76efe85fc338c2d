/*
 * Shows one reward card in the card reward list and reports double taps to its
 * UILevelInfoCardReward. Awake builds an undraggable card view, and Init has to supply the
 * controller before taps arrive. SetCardId shows the card, or hides the whole item when the id is
 * null or unknown.
 */
using UnityEngine;

public class UILevelInfoCard : MonoBehaviour
{
    [SerializeField]
    GameObject cardPrefab;
    [SerializeField]
    GameObject cardRoot;

    HudCardController card;
    float timer;
    /// <summary>
    /// The timer starts at 1, so a first tap never counts. After a double tap it is reset to 1, so
    /// a third quick tap starts a new pair.
    /// </summary>
    float timeToDetectDoubletap = 0.5f;
            
    UILevelInfoCardReward controller;

    void Awake()
    {
        var go = UIUtils.CreateUIElementFromPrefab(cardPrefab, cardRoot, string.Empty);
        if(go != null)
        {
            card = go.GetComponentInChildren<HudCardController>();
            if(card != null)
            {
                card.SetUndragMode();  
            }
        }
    }

    void Start()
    {
        timer = 1.0f;
    }
	
    public void Init(UILevelInfoCardReward _controller)
    {   
        controller = _controller;     
    }
    
    public void SetCardId(string cardId)
    {
        CardDescription cd = null;
        if (cardId != null)
        {
            cd = CardDescriptionsController.GetCardDescriptionById(cardId);
        }

        if (cd != null)
        {       
            gameObject.SetActive(true);
            card.SetCard(cd);
        }
        else
        {
            gameObject.SetActive(false);
        }        
    }   
    
    public void OnButton()
    {        
        // Two taps less than half a second apart send the card position and id to the controller.
        if(timer < timeToDetectDoubletap)
        {
            var pos = card.transform.position;
            controller.DoubleClickDetect(pos, card.cardId);
            timer = 1.0f;
        }
        else
        {
            timer = 0;
        }
    }
    
    void Update()
    {
        timer += Time.deltaTime;
    }

}
