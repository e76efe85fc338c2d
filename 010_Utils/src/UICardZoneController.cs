/*
 * Shows and animates a targeting zone while a HUD card whose target focus is a card is being
 * dragged. Start subscribes to the begin-drag and end-drag events, and OnDestroy removes both. On
 * begin, it picks blue or red ring and base textures from the card's zone type, shows the card's
 * zone panel and starts a looping scale tween. On end, it hides the panel of the card found on the
 * drop target and cancels tweens on this object.
 */
using UnityEngine;

public class UICardZoneController : MonoBehaviour {
    [SerializeField]
    private  MeshRenderer   innerRing;
    [SerializeField]
    private  MeshRenderer   outerRing;
    [SerializeField]
    private  float          maxScale;
    [SerializeField]
    private  float          minScale;

    [SerializeField]
    private  Texture        blueSolid;
    [SerializeField]
    private  Texture        redSolid;
    [SerializeField]
    private  Texture        blueSlashed;
    [SerializeField]
    private  Texture        redSlashed; 

    /// <summary>
    /// Starts as Enemy, so textures are only swapped when the dragged card's zone type differs from
    /// the last one seen; the first Enemy drag keeps whatever textures the renderers already have.
    /// </summary>
    private  CardDescription.ZoneType currentZoneType = CardDescription.ZoneType.Enemy;

    // Use this for initialization
    void Start () {
        EventManager.Subsribe(GlobalEvents.HudCardBeginDrag,    BeginCardDrag);
        EventManager.Subsribe(GlobalEvents.HudCardEndDrag,      EndCardDrag);
    }

    void OnDestroy()
    {
        EventManager.Unsubsribe(GlobalEvents.HudCardBeginDrag,  BeginCardDrag);
        EventManager.Unsubsribe(GlobalEvents.HudCardEndDrag,    EndCardDrag);
    }

    void BeginCardDrag(object param)
    {
        GameObject card = param as GameObject;
        HudCardController cardController = card.GetComponent<HudCardController>();

        if (cardController != null && cardController.Description.TargetFocus == CardDescription.TargetFocusType.Card)
        {
            if (currentZoneType != cardController.Description.zoneType)
            {
                currentZoneType = cardController.Description.zoneType;

                if (cardController.Description.zoneType == CardDescription.ZoneType.Friend)
                {
                    innerRing.material.mainTexture = blueSlashed;
                    outerRing.material.mainTexture = blueSlashed;
                    GetComponent<MeshRenderer>().material.mainTexture = blueSolid;
                }
                else if (cardController.Description.zoneType == CardDescription.ZoneType.Enemy)
                {
                    innerRing.material.mainTexture = redSlashed;
                    outerRing.material.mainTexture = redSlashed;
                    GetComponent<MeshRenderer>().material.mainTexture = redSolid;
                }
            }
            
            cardController.ZonePanel.SetActive(true);

            // Runs from minScale to maxScale over one second and back, endlessly; binding it to
            // this gameObject is what lets LeanTween.cancel in EndCardDrag stop it.
            LeanTween.value(gameObject, onAnimation, minScale, maxScale, 1f).setLoopPingPong();
        }
    }

    void onAnimation(float value)
    {
        // Mirrors the inner ring's scale, so the rings move in opposite directions: with minScale
        // 1, maxScale 2 and value 1.25, the outer scale is 2 - 0.25 = 1.75.
        float outerScale = maxScale - (value - minScale);
        innerRing.transform.localScale = new Vector3(value,             1f, value);
        outerRing.transform.localScale = new Vector3(outerScale,        1f, outerScale);
    }

    void EndCardDrag(object param)
    {
        DropInformation information = param as DropInformation;
        // This local shadows the component's own gameObject, which is why the cancel below must
        // use this.gameObject.
        GameObject gameObject = information.dropTarget;

        HudCardController cardController = gameObject.GetComponent<HudCardController> ();

        if (cardController != null && cardController.Description.TargetFocus == CardDescription.TargetFocusType.Card)
        {            
            cardController.ZonePanel.SetActive(false);
            LeanTween.cancel(this.gameObject);
        }
    }
}
