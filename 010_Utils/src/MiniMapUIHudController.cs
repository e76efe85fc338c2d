/*
 * Slides the minimap panel, which is this object's parent, open and closed. Start records the
 * panel's open offsets and size, derives a closed position with offsetMin.x at 0, and can start
 * closed. ToggleMinimap tweens offsetMin between the two positions and recomputes offsetMax from
 * the saved size, so the panel keeps its dimensions. It also disables the button while the tween
 * runs and swaps the arrow icons at the end. SetWorking turns the minimap controller and the
 * controlled objects on or off together.
 */
using UnityEngine;
using UnityEngine.UI;

public class MiniMapUIHudController : MonoBehaviour
{

    public GameObject arrowClose;
    public GameObject arrowOpen;
    public bool closeOnStart = false;
    public float leanTime = 1.0f;
    public GameObject[] controlledObjects;

    protected bool isMinimapVisible = true;
    protected Vector2 initialMapSize;
    protected Vector2 initialMapOffsetMin;
    protected Vector2 closedMapOffsetMin;

    protected RectTransform minimapPanelRect;

    private void Start()
    {
        var parent = gameObject.transform.parent;
        var parentGO = parent.gameObject;
        minimapPanelRect = parentGO.GetComponent<RectTransform>();
        // offsetMax minus offsetMin stays constant, so moving offsetMin translates the panel
        // without resizing it. For example, offsets (100,20) and (300,220) give a size of
        // (200,200); closing to x 0 makes offsetMax (200,220).
        initialMapSize = minimapPanelRect.offsetMax - minimapPanelRect.offsetMin;
        initialMapOffsetMin = minimapPanelRect.offsetMin;
        // Closing moves the panel only horizontally: y is kept and x becomes 0.
        closedMapOffsetMin.y = initialMapOffsetMin.y;
        closedMapOffsetMin.x = 0;

        if (closeOnStart)
        {
            isMinimapVisible = false;
            minimapPanelRect.offsetMin = closedMapOffsetMin;
            minimapPanelRect.offsetMax = minimapPanelRect.offsetMin + initialMapSize;
            arrowOpen.SetActive(true);
            arrowClose.SetActive(false);
            SetWorking(false);
        }
        else
        {

            this.arrowOpen.SetActive(false);
            this.arrowClose.SetActive(true);
            SetWorking(true);
        }

        var minimap = BattleControllers.GetMinmapController();
        // Skipped when no minimap controller is returned.
        if (minimap)
        {
            minimap.SwitchRenderTarget(MinimapCameraController.RenderTarget.AlternateTexture);
        }
    }

    private void SetWorking(bool working)
    {
        var minimap = BattleControllers.GetMinmapController();
        if (minimap)
        {
            minimap.SetEnabled(working);
        }

        foreach (GameObject hideObject in controlledObjects)
        {
            hideObject.SetActive(working);
        }
    }

    public void ToggleMinimap()
    {
        var minimap = BattleControllers.GetMinmapController();
        if (minimap)
        {
            minimap.SwitchRenderTarget(MinimapCameraController.RenderTarget.AlternateTexture);
        }

        if (isMinimapVisible)
        {
            isMinimapVisible = false;
            // Disabling the button prevents a second toggle while the tween runs. The completion
            // callback re-enables it.
            GetComponent<Button>().enabled = false;
            // The Vector2 offsets are widened to Vector3 for the tween and narrowed back to x and
            // y in the update callback.
            LeanTween.value(minimapPanelRect.gameObject,
                            minimapPanelRect.offsetMin,
                            closedMapOffsetMin, leanTime).setOnUpdate((Vector3 val) =>
                {
                    minimapPanelRect.offsetMin = new Vector2(val.x, val.y);
                    minimapPanelRect.offsetMax = minimapPanelRect.offsetMin + initialMapSize;
                }).setOnComplete(() =>
                {
                    GetComponent<Button>().enabled = true;
                    arrowOpen.SetActive(true);
                    arrowClose.SetActive(false);
                    // On closing, the minimap and controlled objects are switched off only after
                    // the slide ends, so they stay visible while the panel moves out.
                    SetWorking(false);
                });

        }
        else
        {
            isMinimapVisible = true;
            // On opening, they are switched on first, so they are visible while the panel slides
            // in.
            SetWorking(true);
            GetComponent<Button>().enabled = false;
            LeanTween.value(minimapPanelRect.gameObject,
                            minimapPanelRect.offsetMin,
                            initialMapOffsetMin, leanTime).setOnUpdate((Vector3 val) =>
                {
                    minimapPanelRect.offsetMin = new Vector2(val.x, val.y);
                    minimapPanelRect.offsetMax = minimapPanelRect.offsetMin + initialMapSize;
                }).setOnComplete(() =>
                {
                    GetComponent<Button>().enabled = true;
                    arrowOpen.SetActive(false);
                    arrowClose.SetActive(true);
                });

        }
    }
}
