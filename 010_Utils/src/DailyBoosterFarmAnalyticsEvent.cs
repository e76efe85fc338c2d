/// <summary>
/// Sends Daily_booster_farm when the app pauses or quits while the state set through SetState is
/// TookBooster, calling Send directly rather than through SetDirty. Init and unpausing reset the
/// state to Idle.
/// </summary>
public class DailyBoosterFarmAnalyticsEvent : AnalyticsEventBase
{
	public enum FarmState
	{
		Idle,
		TookBooster,
		BattleStarted
	}
	
	private FarmState state;

	public DailyBoosterFarmAnalyticsEvent()
	{
	}

	public void SetState(FarmState newState)
	{
		state = newState;
	}

	public override void Init()
	{
		base.Init();
		SetState(FarmState.Idle);
	}

	public override void OnAppPause()
	{
		base.OnAppPause();
		ProcessEvent();
	}

	public override void OnAppUnpause()
	{
		base.OnAppUnpause();
		SetState(FarmState.Idle);
	}

	public override void OnAppQuit()
	{
		base.OnAppQuit();
		ProcessEvent();
	}

	private void ProcessEvent()
	{
		if (state == FarmState.TookBooster)
		{
			Send();
		}
	}

	protected override void Send()
	{
		AnalyticsManager.Instance.GetProvider<AnalyticsProviderHCSDK>().SendEvent("Daily_booster_farm", null);
	}
}
