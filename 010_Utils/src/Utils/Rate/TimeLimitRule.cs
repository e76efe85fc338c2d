/*
 * Passes while SimpleRateController's first-start flag is set; otherwise it passes only when more
 * than timeLimit seconds have gone by since Awake or the last timed pass, and that timed pass
 * restarts the wait.
 */
using UnityEngine;

namespace Utils.Rate
{
	public class TimeLimitRule : RateRuleBase
	{
		[SerializeField]
		float timeLimit;

		float lastPassTime;

		void Awake()
		{
			lastPassTime = Time.time;
		}

		public override bool Pass ()
		{
			bool res = false;

			if (SingletonMonoBehaviour<SimpleRateController>.Instance.IsFirstShown)
			{
				res = true;
			}

			if (!res && Time.time > lastPassTime + timeLimit) 
			{
				lastPassTime = Time.time;
				res = true;
			}

			return res;
		}
	}
}
