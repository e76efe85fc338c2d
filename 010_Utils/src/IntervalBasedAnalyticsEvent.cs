/// <summary>
/// Base for events that report which bucket a numeric indicator falls in. SetIndicator finds the
/// first interval containing the value and marks the event dirty in two cases: when that interval's
/// index beats the highest index stored in local properties, in which case the new maximum is
/// saved, or when the interval is not track-once. A subclass's Send then calls GetCurrentInterval,
/// which repeats the lookup on the same indicator. Values outside every interval do nothing, and
/// GetCurrentInterval returns null for them.
/// </summary>
public abstract class IntervalBasedAnalyticsEvent : AnalyticsEventBase
{
	private string keyForProperties;
	private Interval[] intervals;

	private float indicator;

	protected IntervalBasedAnalyticsEvent(string keyForProperties, Interval[] intervals)
	{
		this.keyForProperties = keyForProperties;
		this.intervals = intervals;
	}

	private int GetIntervalIndexForIndicator(float indicator)
	{
		int indexFound = -1;

		for (int i = 0; i < intervals.Length; ++i)
		{
			// Both bounds are inclusive and the first match wins, so where intervals overlap the
			// lower index is used.
			if (intervals[i].Check(indicator))
			{
				indexFound = i;
				break;
			}
		}

		return indexFound;
	}

	private int GetMaxIndex()
	{
		HCPlayerProfileLocalProperties properties = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileLocalProperties>();

		int maxIndex = properties.GetProperty(keyForProperties, -1);  //-1 is default for no data

		return maxIndex;
	}

	private void SetMaxIndex(int index)
	{
		HCPlayerProfileLocalProperties properties = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileLocalProperties>();

		properties.SetProperty(keyForProperties, index);
	}

	protected void SetIndicator(float indicator)
	{
		this.indicator = indicator;

		int index = GetIntervalIndexForIndicator(indicator);
		if (index >= 0)
		{
			int maxIndex = GetMaxIndex();
			if (index > maxIndex)
			{
				SetMaxIndex(index);
				SetDirty();
			}
			else if(!intervals[index].TrackOnce)
			{
				SetDirty();
			}
		}
	}

	protected Interval GetCurrentInterval()
	{
		int index = GetIntervalIndexForIndicator(indicator);
		if (index >= 0)
		{
			return intervals[index];
		}

		return null;
	}

	protected class Interval
	{
		public Interval(float min, float max, bool trackOnce = true)
		{
			Min = min;
			Max = max;
			TrackOnce = trackOnce;
		}

		public float Min { get; private set; }
		public float Max { get; private set; }
		public bool TrackOnce { get; private set; }

		public bool Check(float value)
		{
			return Min <= value && value <= Max;
		}
	}
}
