/*
 * Wraps MATAnalyticsWrapper as an analytics provider. Init starts the wrapper and sets
 * IsInitialized only on a successful callback, and SendEvent passes the event name and data
 * straight to the wrapper.
 */
using Utils.CrossPromotion.MAT;

public class AnalyticsProviderMAT : AnalyticsProviderBase
{
    public override void Init()
    {
        MATAnalyticsWrapper.Instance.Init(OnInitCallback);
    }

    /// <summary>
    /// A failure only logs a warning; errorDesc is not used.
    /// </summary>
    private void OnInitCallback(bool success, string errorDesc)
    {
        if (success)
        {
            IsInitialized = true;
        }
        else
        {
            DebugExtension.LogWarning("MAT Analytics Provider Does Not Initialized !!!");
        }
    }

    public void SendEvent(string event_name, MATEventData eventData)
    {
        MATAnalyticsWrapper.Instance.SendEvent(event_name, eventData);
    }
}
