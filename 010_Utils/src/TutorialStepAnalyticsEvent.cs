/// <summary>
/// Each CheckAndActivate increments an in-memory counter and stores e.g. "&lt;scene&gt; 3". Send
/// reports that as the GameAnalytics design event "Tutorial: &lt;scene&gt; 3".
/// </summary>
public class TutorialStepAnalyticsEvent : AnalyticsEventBase
{
    private string result;

    private int count;

    public void CheckAndActivate(string sceneName)
    {
        result = sceneName + " " + (++count);
        SetDirty();
    }

    protected override void Send()
    {
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Tutorial: " + result);
    }
}
