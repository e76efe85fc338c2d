/// <summary>
/// Subclasses call SetDirty when something happens, and the manager's periodic Update calls Send
/// once and clears the flag, so several SetDirty calls between ticks yield one Send.
/// CheckIfEventTracked and SetEventAsTracked keep per-key booleans in the local profile, and a
/// missing key reads as false.
/// </summary>
public abstract class AnalyticsEventBase
{
    private bool isDirty;


    protected abstract void Send();


    protected void SetDirty()
    {
        isDirty = true;
    }

    public virtual void Init()
    {

    }

    public virtual void OnAppPause()
    {

    }

    public virtual void OnAppUnpause()
    {

    }

    public virtual void OnAppQuit()
    {

    }

    public virtual void Update()
    {
        if (isDirty)
        {
            Send();
            isDirty = false;
        }
    }

    protected bool CheckIfEventTracked(string eventKey)
    {
        var profileComponent = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileLocalProperties>();
        return profileComponent.GetProperty(eventKey, false);
    }

    protected void SetEventAsTracked(string eventKey)
    {
        var profileComponent = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileLocalProperties>();
        profileComponent.SetProperty(eventKey, true);
    }
}
