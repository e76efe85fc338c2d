/// <summary>
/// Counts as initialized at once and forwards events to HCSDKWrapper. SendEvent logs every call but
/// only sends while HCSDKWrapper.IsReady() is true, so events raised earlier are logged and not
/// sent from here. A null parameters string picks the overload without parameters; an empty string
/// is still passed as parameters.
/// </summary>
public class AnalyticsProviderHCSDK : AnalyticsProviderBase
{
    public override void Init()
    {
        IsInitialized = true;
    }

    public void SendEvent(string eventType, string parameters)
    {
        if (parameters == null)
        {
            DebugExtension.Log("AnalyticsProviderHCSDK.SendEvent: event=" + eventType);
        }
        else
        {
            DebugExtension.Log("AnalyticsProviderHCSDK.SendEvent: event=" + eventType + ", parameters=" + parameters);
        }

        if (HCSDKWrapper.IsReady())
        {
            if (parameters == null)
            {
                HCSDKWrapper.Instance.TrackAnalyticsEvent(eventType);
            }
            else
            {
                HCSDKWrapper.Instance.TrackAnalyticsEvent(eventType, parameters);
            }
        }
    }
}
