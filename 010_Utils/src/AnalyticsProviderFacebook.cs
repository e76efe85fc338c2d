/*
 * Connects the Facebook analytics wrapper to the analytics provider base: Init starts the wrapper,
 * and the callback sets IsInitialized only on success.
 */
using Utils.CrossPromotion.Facebook;
public class AnalyticsProviderFacebook : AnalyticsProviderBase
{
    public override void Init()
    {
        FacebookAnalyticsWrapper.Instance.Init(OnInitCallback);
    }

    /// <summary>
    /// A failure only logs a warning. IsInitialized is left unchanged and errorDesc is not logged.
    /// </summary>
    private void OnInitCallback(bool success, string errorDesc)
    {
        if (success)
        {
            IsInitialized = true;
        }
        else
        {
            DebugExtension.LogWarning("Facebook Analytics Provider Does Not Initialized !!!");
        }
    }
}
