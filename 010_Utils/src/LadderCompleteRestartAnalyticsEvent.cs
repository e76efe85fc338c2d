/// <summary>
/// Stores the ladder ID passed to Activate and sends Ladder_complete_restart with the value
/// ID=&lt;ladderId&gt;.
/// </summary>
public class LadderCompleteRestartAnalyticsEvent : AnalyticsEventBase
{
	private string ladderId;

	public LadderCompleteRestartAnalyticsEvent()
	{
	}

	public void Activate(string ladderId)
	{
		this.ladderId = ladderId;
		SetDirty();
	}
	
	protected override void Send()
	{
		string value = "ID=" + ladderId;

		AnalyticsManager.Instance.GetProvider<AnalyticsProviderHCSDK>().SendEvent("Ladder_complete_restart", value);
	}
}
