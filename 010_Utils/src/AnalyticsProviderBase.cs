/// <summary>
/// AnalyticsManager calls Init once the SDK is ready; only subclasses can set IsInitialized.
/// </summary>
public abstract class AnalyticsProviderBase
{
    public abstract void Init();

    public bool IsInitialized
    {
        get;
        protected set;
    }
}
