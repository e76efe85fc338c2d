/*
 * Decides when its Offer is open by cycling through a sequence of timed phases, each Active or
 * Passive with a length in hours. The sequence comes from remote configuration, with the inspector
 * array serialized as the default. Update maps the current time to a rule, an activation index and
 * a phase start, and calls Offer.SetAvailable only when the offer's availability disagrees with
 * the rule's phase. StartTimeShift is static, so one remote value shifts the phase starts for
 * every offer.
 */
using UnityEngine;

[RequireComponent(typeof(Offer))]
[DisallowMultipleComponent]
public class OfferActivationRules : MonoBehaviour, IRemoteConfigurationSeriazable
{
	[SerializeField]
	Rule[] phaseSequence;

	Offer offer;

	static string phaseSequenceKey = "PhaseSequence";
	static string offersStartTimeShiftKey = "OffersStartTimeShift";
	
	public Rule[] PhaseSequence
	{
		get
		{
			// Parsed anew on each read, with the inspector array as fallback text such as
			// "1,24;0,48".
			return PhaseSequenceFromString
				(
					RemoteConfigurationCore.Instance.GetOfferRulesConfigurationValue
						(
							this,
							phaseSequenceKey,
							StringFromPhaseSequence(phaseSequence),
							true
					)
				);
		}
	}

	public Offer GetOffer
	{
		get
		{
			if( offer == null )
			{
				offer = GetComponent<Offer>();
			}
			return offer;
		}
	}

	/// <summary>
	/// Time from beginning of days to zero. Only seconds
	/// </summary>


	private static int StartTimeShift { get; set;}

	void Update()
	{
		Offer offer = GetOffer;

		int phaseStartTime;
		int phaseIndex;
		Rule currentRule = GetCurrentRule(out phaseStartTime, out phaseIndex);

		// Each branch fires only on a mismatch, so SetAvailable runs once per phase change rather
		// than every frame.
		if (offer.IsAvailable == true && currentRule.phase == Rule.Phase.Passive)
		{
			offer.SetAvailable(false, phaseStartTime, currentRule.Duration, -1);
		}

		if (offer.IsAvailable == false && currentRule.phase == Rule.Phase.Active)
		{
			offer.SetAvailable(true, phaseStartTime, currentRule.Duration, phaseIndex);
		}
	}

	public Rule CurrentRule
	{
		get
		{
			int phaseStartTime, phaseIndex;
			return GetCurrentRule(out phaseStartTime, out phaseIndex); ;
		}
	}

	public void SwitchToActivePhase()
	{
		for (int i = 0; i < phaseSequence.Length; i++)
		{
			phaseSequence[i].phase = Rule.Phase.Active;
		}

		// Only the inspector array is changed; PhaseSequence passes it to remote configuration as
		// the default text.
		HCPlayerProfile.Instance.Store();
	}

	private Rule GetCurrentRule(out int phaseStartTime, out int phaseIndex)
	{
        return GetRuleByTime(TimeUtils.GetTimeFromLocalZero(), out phaseStartTime, out phaseIndex);
	}

	/// <summary>
	/// Walks the full sequence. The cycle is the sum of durations, and the first rule with a
	/// positive duration ending at or after the remainder is chosen. The index is the number of
	/// passes times that phase's rules per cycle, plus its earlier rules. Example: Active 24h then
	/// Passive 48h at time 300000 gives remainder 40800, the Active rule, start 259200 plus the
	/// shift, and index 1.
	/// </summary>
	private Rule GetRuleByTime_old( int time, out int phaseStartTime, out int phaseIndex )
	{
		Rule result = new Rule();

		var sequence = PhaseSequence;
		int sequenceTotalDuration = GetRulesSequenceTotalDuration( sequence );

		int remainder = time % ( sequenceTotalDuration );

		phaseStartTime = time - remainder + StartTimeShift;

		int summaryDuration = 0;
		bool found = false;
		int[] preAppearence = new int[System.Enum.GetValues( typeof( Rule.Phase ) ).Length];
		int[] rulePhaseCount = new int[preAppearence.Length];

		for ( int pi = 0; pi < sequence.Length; ++pi )
		{
			summaryDuration += sequence[pi].Duration;
			++rulePhaseCount[(int)( sequence[pi].phase )];

			if ( sequence[pi].Duration > 0 && remainder <= summaryDuration && found == false )
			{
				result = sequence[pi];
				phaseStartTime += (summaryDuration - sequence[pi].Duration);
				found = true;
			}

			if ( found == false )
				++preAppearence[(int)( sequence[pi].phase )];
		}

		int totalPasses = time / sequenceTotalDuration;

		phaseIndex = totalPasses * rulePhaseCount[(int)( result.phase )] + preAppearence[(int)( result.phase )];

		return result;
	}

    private Rule GetRuleByTime(int time, out int phaseStartTime, out int phaseIndex)
    {
        Rule result = new Rule();

        var sequence = PhaseSequence;

        // Only the first rule is read here, and its duration is the cycle length, so an empty
        // sequence or a zero duration throws. Example: Active 24h at time 200000 gives remainder
        // 27200, start 172800 plus the shift, and index 2 from two full passes.
        int sequenceTotalDuration = sequence[0].Duration;

        int remainder = time % (sequenceTotalDuration);

        phaseStartTime = time - remainder + StartTimeShift;

        int summaryDuration = 0;
        bool found = false;
        int[] preAppearence = new int[System.Enum.GetValues(typeof(Rule.Phase)).Length];
        int[] rulePhaseCount = new int[preAppearence.Length];

        {
            summaryDuration += sequence[0].Duration;
            ++rulePhaseCount[(int)(sequence[0].phase)];

            // When the remainder is 0 nothing is found, and the result keeps the default Passive
            // rule with zero duration.
            if (sequence[0].Duration > 0 && remainder != 0 && remainder <= summaryDuration && found == false)
            {
                result = sequence[0];
                phaseStartTime += (summaryDuration - sequence[0].Duration);
                found = true;
            }

            if (found == false)
                ++preAppearence[(int)(sequence[0].phase)];
        }

        int totalPasses = time / sequence[0].Duration;

        phaseIndex = totalPasses * rulePhaseCount[(int)(result.phase)] + preAppearence[(int)(result.phase)];

        return result;
    }


    int GetRulesSequenceTotalDuration( Rule[] rules )
	{
		int totalDuration = 0;
		foreach ( Rule r in rules )
		{
			totalDuration += r.Duration;
		}

		return totalDuration;
	}

	#region Storing and reading

	public void StoreToRemoteConfiguration()
	{
		RemoteConfigurationCore.BeginOfferRulesConfigurator( this );
		RemoteConfigurationCore.StoreOfferRulesConfiguratorValue( phaseSequenceKey, StringFromPhaseSequence( phaseSequence ) );
		RemoteConfigurationCore.EndOfferRulesConfigurator();
	}

	public void ReadFromRemoteConfiguration()
	{
		// Copies the resolved remote sequence into the field so later stores and defaults use it.
		phaseSequence = PhaseSequence;
		StartTimeShift = RemoteConfigurationCore.Instance.GetShopParameterValue(offersStartTimeShiftKey, 0);
	}

	string StringFromPhaseSequence( Rule[] source )
	{
		string result = string.Empty;
		for ( int i = 0; i < source.Length; ++i )
		{
			if ( i > 0 )
				result += ';';

			// The format per rule is flag,hours with ';' between rules; Active 24h then Passive
			// 48h give "1,24;0,48".
			result += ( source[i].phase == Rule.Phase.Active ? "1" : "0" );
			result += ',';
			result += source[i].GetDurationInHours();
		}
		return result;
	}

	Rule[] PhaseSequenceFromString( string source )
	{
		string[] tokens = source.Split( new char[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries );
		Rule[] result = new Rule[tokens.Length];

		for ( int i = 0; i < tokens.Length; ++i )
		{
			string[] ruleTokens = tokens[i].Split( new char[] { ',' } );            
			result[i] = new Rule();
			// Any flag other than "1" reads as Passive. A token without a comma, or with a
			// non-numeric hour count, throws.
			result[i].phase = ( ruleTokens[0] == "1" ? Rule.Phase.Active : Rule.Phase.Passive );
			result[i].SetDurationInHours( int.Parse( ruleTokens[1] ) );
		}

		return result;
	}

	#endregion

	[System.Serializable]
	public struct Rule
	{
		public enum Phase { Passive, Active }
		public Phase phase;

		[SerializeField]
		private int duration;
		public int Duration
		{
			// Stored in hours and returned in seconds, so 24 gives 86400.
			get { return duration * 60 * 60; }
		}

		public int GetDurationInHours()
		{
			return duration;
		}
		public void SetDurationInHours( int value )
		{
			duration = value;
		}
	}
}
