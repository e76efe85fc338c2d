/*
 * Presents one offer, a card plus a skull count at a price with a countdown, in one of three modes
 * chosen in the Inspector: a lot in the shop grid, the shop's banner, or the purchase dialog. The
 * offer and the shop are held through weak references, so their getters return null once either
 * object has been collected. Assigning Offer moves the availability-observer subscription to the
 * new offer (not in dialog mode) and redraws through UpdateOffer. UpdateOffer also runs on a
 * language change and on an availability change. Lot cells push an available offer into the shop's
 * banner cell, and that banner accepts it only if it starts later than the offer it already shows.
 */
using System;
using TextUtils;
using UnityEngine;
using UnityEngine.UI;

public class ShopOfferCell : MonoBehaviour
{
    private enum WorkMode
    {
        Lot,
        Banner,
        Dialog
    }

    [SerializeField]
    private TextLocalization nameText;
    [SerializeField]
    private TextLocalization descriptionText;
    [SerializeField]
    private Text[] skullsCountTexts;
    [SerializeField]
    private Text priceText;
    [SerializeField]
    private Text timeLeftText;
    [SerializeField]
    private WorkMode workMode;
    [SerializeField]
    private GameObject cardPreviewLoaderPrefab;
    [SerializeField]
    private GameObject cardPreviewLoaderAnchor;
    [SerializeField]
    private GameObject mostPopularRoot;
    [SerializeField]
    private GameObject bestValueRoot;
    [SerializeField]
    private GameObject saleRoot;

    protected LocalizationManager.LanguageChangedHandler eventHandlerDelegate;

    private WeakReference offerRef;
    private WeakReference shopRef;


    void Start()
    {
        // The delegate is kept in a field so OnDestroy can remove the same instance. The handler's
        // string argument fills UpdateOffer's optional parameter.
        eventHandlerDelegate = new LocalizationManager.LanguageChangedHandler(this.UpdateOffer);

        LocalizationManager lm = LocalizationManager.Instance;
        lm.langugeChanged += eventHandlerDelegate;
    }

    public Offer Offer
    {
        get
        {
            // Returns null when no offer has been set or the referenced offer has been collected.
            return offerRef != null && offerRef.IsAlive ? offerRef.Target as Offer : null;
        }
        set
        {
            // In banner mode a new offer replaces the shown one only if it starts strictly later.
            // With the current offer starting at 100, a new one starting at 100 or 90 makes the
            // setter return with nothing changed. Null always passes, and that is how a banner is
            // cleared.
            if (workMode == WorkMode.Banner && Offer != null && value != null && Offer.OfferStartTime >= value.OfferStartTime)
            {
                return;
            }

            // The old offer is unsubscribed before the reference is replaced, so a cell listens to
            // at most one offer. Dialog cells never subscribe.
            if (Offer != null && workMode != WorkMode.Dialog)
            {
                Offer.AvailabilityIsChangedObserver.UnSubscribe(OnOfferChanged);
            }

            if (value != null)
            {
                offerRef = new WeakReference(value);
                if (workMode != WorkMode.Dialog)
                {
                    Offer.AvailabilityIsChangedObserver.Subscribe(OnOfferChanged);
                }
            }
            else
            {
                offerRef = null;
            }

            // Every accepted assignment redraws, and assigning null hides the cell through
            // UpdateOffer.
            UpdateOffer();
        }
    }

    public ShopScreen Shop
    {
        get
        {
            // A shop set to null gives a reference whose Target is null, so the getter returns
            // null.
            return shopRef != null && shopRef.IsAlive ? shopRef.Target as ShopScreen : null;
        }
        set
        {
            shopRef = new WeakReference(value);
        }
    }

    private void Awake()
    {
        // With both prefab and anchor set, a card preview is created under the anchor, highlighted
        // beige in banner mode and blue in the other modes.
        if (cardPreviewLoaderPrefab != null && cardPreviewLoaderAnchor != null)
        {
            GameObject cardPreviewLoaderGO = UIUtils.CreateUIElementFromPrefab(cardPreviewLoaderPrefab, cardPreviewLoaderAnchor);
            CardPreviewLoader cardLoader = cardPreviewLoaderGO.GetComponent<CardPreviewLoader>();
            if (workMode == WorkMode.Banner)
            {
                cardLoader.ShowHighlight(CardPreviewLoader.HighlightType.Beige);
            }
            else
            {
                cardLoader.ShowHighlight(CardPreviewLoader.HighlightType.Blue);
            }          
        }      
    }

    private void Update()
    {
        UpdatePriceText();
        UpdateOfferTime();

        // Lot cells hand their offer to the shop's banner on every frame it is available. The
        // banner's start-time check decides whether it takes the offer.
        if (workMode == WorkMode.Lot)
        {
            if (Offer.IsAvailable)
            {
                Shop.SetActiveOffer(Offer);
            }
            mostPopularRoot.SetActive(Offer.IsMostPopular);
            bestValueRoot.SetActive(Offer.IsBestValue);
            saleRoot.SetActive(Offer.GetPriceDescriptor().IsSale());
        }
    }

    private void OnDestroy()
    {
        if (Offer != null && workMode != WorkMode.Dialog)
        {
            Offer.AvailabilityIsChangedObserver.UnSubscribe(OnOfferChanged);
        }

        // The language handler is removed only while the localization singleton does not report
        // that it is quitting, and only if an instance is returned.
        if (eventHandlerDelegate != null && !Singleton<LocalizationManager, SingletoPolicyCreate>.IsQuiting)
        {
            LocalizationManager lm = LocalizationManager.Instance;
            if (lm != null)
            {
                lm.langugeChanged -= eventHandlerDelegate;
            }
        }
    }

    public void OnClick()
    {
        // Opens the purchase dialog by giving the shop's dialog cell this cell's offer.
        Shop.ShowBuyOfferDialog(Offer);
    }

    public void OnCloseDialog()
    {
        // Clearing the offer hides the dialog cell through UpdateOffer.
        Offer = null;
    }

    public void OnBuy()
    {
        // Availability is checked again when the button is pressed; an ended offer shows a message
        // box instead of purchasing. In both cases the dialog clears its offer and so hides
        // itself.
        if (Offer.IsAvailable)
        {
            Offer.TryToPurchase();
        }
        else
        {
            GlobalControllers.Instance.PersistentGUIController.ShowMessageBox("ID_OFFER_IS_OVER", UIMessageBox.BtnOk, OnMessageBoxOk);
        }

        Offer = null;
    }

    private void OnMessageBoxOk(int result)
    {
    }

    private void OnOfferChanged()
    {
        UpdateOffer();
    }

    private void UpdateOffer(string str = null)
    {
        Offer offer = Offer;
        if (offer != null)
        {
            if (offer.IsAvailable)
            {
                gameObject.SetActive(true);

                CardDescription card = CardDescriptionsController.GetCardDescriptionById(offer.OfferContents.cardId);
                // Banner cells show only the card name. Other modes put the card name into the
                // %card% token, and the skull count into %count% in the description, before
                // setting the caption and description IDs.
                if (workMode == WorkMode.Banner)
                {
                    nameText.TextID = card.cardNameId;
                }
                else
                {
                    TextTokenManager tmgr = nameText.GetComponent<TextTokenManager>();
                    tmgr.SetToken("%card%", LocalizationManager.Instance.GetString(card.cardNameId).stringValue);
                    nameText.TextID = offer.captionTID;

                    if (descriptionText != null)
                    {
                        tmgr = descriptionText.GetComponent<TextTokenManager>();
                        tmgr.SetToken("%card%", LocalizationManager.Instance.GetString(card.cardNameId).stringValue);
                        tmgr.SetToken("%count%", offer.OfferContents.skullsCount.ToString());

                        descriptionText.TextID = offer.descTID;
                    }
                }

                 // A card view among the children, if there is one, shows the offered card.
                 HudCardController hudCardController = GetComponentInChildren<HudCardController>();
                if (hudCardController != null)
                {
                    hudCardController.SetCard(CardDescriptionsController.GetCardDescriptionById(offer.OfferContents.cardId));
                }

                SetSkullsCount(offer.OfferContents.skullsCount);

                UpdatePriceText();
                UpdateOfferTime();

                // Lot cells also push the offer into the banner as soon as it is drawn, not only
                // from Update.
                if (workMode == WorkMode.Lot)
                {
                    Shop.SetActiveOffer(Offer);
                }
            }
            else if (workMode != WorkMode.Dialog)
            {
                // An unavailable offer clears a banner, whose setter calls UpdateOffer again and
                // hides it through the null branch. A lot cell just hides, and a dialog cell is
                // left as it is.
                if (workMode == WorkMode.Banner)
                {
                    Offer = null;
                }
                else
                {
                    gameObject.SetActive(false);
                }
            }
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    private void UpdateOfferTime()
    {
        Offer offer = Offer;
        if (offer != null && offer.IsAvailable && timeLeftText != null)
        {
            // The remaining-time array is written from the last element to the first and joined
            // with colons. Indexes 0 to 2 are padded to two digits and higher indexes are not, so
            // {5, 3, 12, 1} gives 1:12:03:05.
            int [] time = offer.GetRemainingTime();
            string timeStr = string.Empty;
            for (int i = time.Length - 1; i >= 0; i--)
            {
                if (i < time.Length - 1)
                {
                    timeStr += ':';
                }

                if (i > 2)
                {
                    timeStr += time[i].ToString();
                }
                else
                {
                    timeStr += time[i].ToString("D2");
                }
            }
            timeLeftText.text = timeStr;
        }
    }

    private void SetSkullsCount(int count)
    {
        string skulls = count.ToString();
        // Every text in the array gets the same count.
        for (int i = 0; i < skullsCountTexts.Length; i++)
        {
            skullsCountTexts[i].text = skulls;
        }        
    }

    private void UpdatePriceText()
    {
        // Cells without a price text skip the update.
        if (priceText != null)
        {
            priceText.text = Offer.GetPriceDescriptor().GetPriceString();
        }
    }
}
