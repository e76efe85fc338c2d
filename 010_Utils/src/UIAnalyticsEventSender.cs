/*
 * Lets a UI object raise one analytics event chosen in the inspector. SendEvent fetches the
 * matching event type from AnalyticsManager and calls its Activate.
 */
using UnityEngine;

public class UIAnalyticsEventSender : MonoBehaviour {

    /// <summary>
    /// Unity serializes this enum by its numeric value, so reordering or inserting members changes
    /// which event existing objects send.
    /// </summary>
    [SerializeField]
    private EventType eventType;

    private enum EventType
    {
        TapShopButton,
        AutoDeck,
        LibraryButton,
        ButtonAwards,
        ButtonSocial,
        ButtonNews
    }

    public void SendEvent()
    {
        // A value outside the enum matches no case and sends nothing.
        switch (eventType)
        {
            case EventType.TapShopButton:
                var tapShopEvnt = AnalyticsManager.Instance.GetEvent<TapShopButtonAnalyticsEvent>();
                tapShopEvnt.Activate();
                break;
            case EventType.AutoDeck:
                var autoDeckEvnt = AnalyticsManager.Instance.GetEvent<AutoDeckAnalyticsEvent>();
                autoDeckEvnt.Activate();
                break;
            case EventType.LibraryButton:
                var libraryEvnt = AnalyticsManager.Instance.GetEvent<LibraryButtonAnalyticsEvent>();
                libraryEvnt.Activate();
                break;
            case EventType.ButtonAwards:
                var awardEvnt = AnalyticsManager.Instance.GetEvent<AwardsButtonAnalyticsEvent>();
                awardEvnt.Activate();
                break;
            case EventType.ButtonSocial:
                var socialEvnt = AnalyticsManager.Instance.GetEvent<SocialButtonAnalyticsEvent>();
                socialEvnt.Activate();
                break;
            case EventType.ButtonNews:
                var newsButEvnt = AnalyticsManager.Instance.GetEvent<NewsButtonAnalyticsEvent>();
                newsButEvnt.Activate();
                break;

        }
    }
}
