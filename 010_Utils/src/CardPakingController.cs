/*
 * Pre-renders the player's deck into one texture atlas shared by card widgets. Awake builds one
 * small card per distinct deck id under the canvas panel. On the first Update, Render points an
 * orthographic camera at the panel and draws it into a RenderTexture; a coroutine then destroys
 * the camera and canvas at frame end and fills any widgets queued in the meantime. FillCard either
 * fills a widget at once or queues it, and fillCard maps each widget's material onto its card's
 * cell of the atlas.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class CardPakingController : MonoBehaviour
{
    [SerializeField] private Canvas c;
    [SerializeField] private GameObject smallCardsPrefab;
    [SerializeField] private GameObject bigCardPrefab;
    [SerializeField] private Transform canvasCardPanel;
    [SerializeField] private Camera camera;
    public Texture2D texture;
    private int fillCardsDelay = 4;
    private Dictionary<string, int> savedCards;
    private List<HudCardControllerPrerendered> cardsToFill;
    private Vector2 cardSize;
    private RenderTexture tmp;

    private void Awake()
    {
        HCPlayerProfileCards profileCards = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileCards>();
        if (profileCards != null)
        {
            List<string> newProfileCards = profileCards.GetPlayerDeck();
            int id = 0;

            // Maps each card id to its cell index 0, 1, 2… in deck order; duplicates and ids with
            // no description get no cell.
            savedCards = new Dictionary<string, int>();
            foreach (var cdID in newProfileCards)
            {
                if (!savedCards.ContainsKey(cdID))
                {
                    CardDescription cd = CardDescriptionsController.GetCardDescriptionById(cdID);
                    if (cd == null)
                        continue;

                    GameObject card = Instantiate(smallCardsPrefab.gameObject);
                    card.transform.SetParent(canvasCardPanel);
                    card.transform.localScale = Vector3.one;
                    card.transform.localPosition = Vector3.zero;
                    HudCardController hcc = card.GetComponent<HudCardController>();
                    hcc.SetCard(cd);
                    CardAvailableController cac = card.GetComponent<CardAvailableController>();
                    cac.DisableBackFrames();

                    SetLayerRecursively(card, LayerMask.NameToLayer("CardRenderPack"));

                    if (id == 0)
                    {
                        cardSize = new Vector2((card.transform as RectTransform).rect.width,
                            (card.transform as RectTransform).rect.height);
                    }

                    savedCards.Add(cdID, id);
                    id++;
                }
            }
        }

        cardsToFill = new List<HudCardControllerPrerendered>();
    }

    void SetLayerRecursively(GameObject obj, int newLayer)
    {
        if (obj == null)
            return;
        obj.layer = newLayer;

        foreach (Transform child in obj.transform)
        {
            if (child == null)
                continue;
            SetLayerRecursively(child.gameObject, newLayer);
        }
    }

    public void FillCard(HudCardControllerPrerendered card)
    {
        // With no deck cells there is nothing to show, so the widget is left as it is.
        if (savedCards != null && savedCards.Count > 0)
        {
            if (tmp != null)
            {
                fillCard(card);
            }
            else
            {
                // Render has not produced the texture yet; TakeScreenShot fills these later.
                cardsToFill.Add(card);
            }
        }
    }


    private IEnumerator TakeScreenShot()
    {
        // Defers the teardown to the end of the frame in which Render ran.
        yield return new WaitForEndOfFrame();

        camera.targetTexture = null;
        canvasCardPanel = null;
        GameObject.DestroyImmediate(camera.gameObject);
        camera = null;
        GameObject.DestroyImmediate(c.gameObject);
        c = null;
        foreach (var card in cardsToFill)
        {
            fillCard(card);
        }

        cardsToFill.Clear();
    }

    private void fillCard(HudCardControllerPrerendered card)
    {
        card.prerenderedImage.texture = tmp;
        // A copy keeps each widget's offsets from changing the shared material.
        Material m = new Material(card.prerenderedImage.material);
        card.prerenderedImage.material = m;
        // The atlas has 6 columns and 1 row, or 2 rows once there are more than 6 cards.
        card.prerenderedImage.material.SetInt("_xTotal", 6);
        if (savedCards.Count > 6)
        {
            card.prerenderedImage.material.SetInt("_yTotal", 2);
        }
        else
        {
            card.prerenderedImage.material.SetInt("_yTotal", 1);
        }

        // Throws if the widget's card id was not in the deck when Awake ran. Ids 0-5 take the
        // first row and higher ids the second; id 8 gives an xOffset of 2/6 ≈ 0.333.
        int id = savedCards[card.cardId];
        if (id > 5)
        {
            card.prerenderedImage.material.SetFloat("_xOffset",
                1f / 6 * (id - 6));
            card.prerenderedImage.material.SetFloat("_yOffset", -0.0015f);
        }
        else
        {
            card.prerenderedImage.material.SetFloat("_xOffset", 1f / 6 * id);
            if (savedCards.Count > 6)
            {
                card.prerenderedImage.material.SetFloat("_yOffset", 0.5f);
            }
            else
            {
                card.prerenderedImage.material.SetFloat("_yOffset", 0f);
            }
        }
    }

    private void Update()
    {
        // Counts from 4 to 3 on the first frame, which triggers Render once, then runs down to -1
        // and stops.
        if (fillCardsDelay > -1)
        {
            fillCardsDelay--;
        }

        if (fillCardsDelay == 3)
        {
            Render();
        }
    }

    private void Render()
    {
        Rect r = (canvasCardPanel as RectTransform).rect;
        tmp = new RenderTexture((int)r.width, (int)r.height, 0);
        tmp.antiAliasing = 1;
        // This is the panel's centre when its position is the top-left corner; the camera keeps
        // its own z.
        Vector3 pos = new Vector3(canvasCardPanel.position.x + r.width / 2, canvasCardPanel.position.y - r.height / 2,
            camera.transform.position.z);
        camera.transform.position = pos;
        // The ortho size is half the visible height and the aspect matches the panel, so the view
        // covers exactly the panel's rect.
        camera.orthographicSize = r.height / 2;
        camera.aspect = r.width / r.height;
        camera.targetTexture = tmp;
        camera.Render();

        StartCoroutine(TakeScreenShot());
    }
}
