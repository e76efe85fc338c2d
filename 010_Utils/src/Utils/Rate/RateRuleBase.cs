/*
 * Base rate rule that passes unless a subclass overrides Pass.
 */
using UnityEngine;

namespace Utils.Rate
{
	public class RateRuleBase : MonoBehaviour
	{
		public virtual bool Pass()
		{
			return true;
		}
	}
}
