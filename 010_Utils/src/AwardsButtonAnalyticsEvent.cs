/// <summary>
/// Sends Button_awards at most once per profile: Activate skips when the flag is set, and Send sets
/// it after posting.
/// </summary>
public class AwardsButtonAnalyticsEvent : AnalyticsEventBase
{
    private static readonly string eventKey = "AWARDS_BUTTON_EVENT";


    public void Activate()
    {
        if (!CheckIfEventTracked(eventKey))
        {
            SetDirty();
        }
    }

    protected override void Send()
    {
        AnalyticsManager.Instance.GetProvider<AnalyticsProviderHCSDK>().SendEvent("Button_awards", null);
        SetEventAsTracked(eventKey);
    }
}
