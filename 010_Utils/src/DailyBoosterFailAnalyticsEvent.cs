/// <summary>
/// Counts how many whole 24-hour periods have passed since the daily booster timer ran out, and
/// sends one Daily_booster_fail event for each newly passed period. The count already reported is
/// kept in local profile properties, loaded in Init and saved whenever it changes, so after a
/// restart periods reported earlier are not sent again. Taking the booster resets the count to
/// zero.
/// </summary>
public class DailyBoosterFailAnalyticsEvent : AnalyticsEventBase
{
	private const int boosterDelayBeforeFail = 24 * 60 * 60;

	private static readonly string keyForLocalProperties = "DAILY_BOOSTER_FAIL_EVENT";
	private const char propertySeparator = ';';

	private int boostersFailed;

	private int eventsToSend;

	public DailyBoosterFailAnalyticsEvent()
	{
	}

	public override void Init()
	{
		base.Init();
		LoadState();
	}

	public void BoosterIsTaken()
	{
		boostersFailed = 0;
		SaveState();
	}

	public override void Update()
	{
		HCPlayerProfileTimeEvents profileTimeEvents = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileTimeEvents>();
		if (profileTimeEvents.IsOver("daily_booster"))
		{
			int overtimeSeconds = (int)profileTimeEvents.GetOvertime("daily_booster").TotalSeconds;
			// Integer division rounds down: 50 hours of overtime is 180000 / 86400 = 2 periods.
			int boostersFailedCurrent = overtimeSeconds / boosterDelayBeforeFail;

			if (boostersFailedCurrent > boostersFailed)
			{
				// Only the difference is queued; if 1 period was already reported and 3 have now
				// passed, two events go out.
				eventsToSend = boostersFailedCurrent - boostersFailed;
				boostersFailed = boostersFailedCurrent;

				SaveState();
				SetDirty();
			}
		}

		base.Update();
	}

	protected override void Send()
	{
		while (eventsToSend > 0)
		{
			AnalyticsManager.Instance.GetProvider<AnalyticsProviderHCSDK>().SendEvent("Daily_booster_fail", null);
			--eventsToSend;
		}
	}

	private void LoadState()
	{
		HCPlayerProfileLocalProperties properties = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileLocalProperties>();

		string values = properties.GetProperty(keyForLocalProperties);
		if (values != null)
		{
			try
			{
				int boostersFailed = int.Parse(values);

				this.boostersFailed = boostersFailed;

			}
			catch (System.Exception)
			{
				DebugExtension.LogError("Error in data for DailyBoosterFailAnalyticsEvent.");
			}
		}
	}

	private void SaveState()
	{
		HCPlayerProfileLocalProperties properties = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileLocalProperties>();

		properties.SetProperty(keyForLocalProperties, boostersFailed);
	}
}
