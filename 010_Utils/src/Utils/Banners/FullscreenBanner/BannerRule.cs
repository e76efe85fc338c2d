/*
 * Base banner rule: Init does nothing and Pass always allows, so subclasses override them.
 */
using UnityEngine;

namespace Utils.Banners.FullscreenBanner
{
	public class BannerRule : MonoBehaviour
	{
		[HideInInspector] [SerializeField] protected Rules _ruleType = Rules.None;

		public BannerRule()
		{
			_ruleType = Rules.None;
		}

		public virtual void Init()
		{
		}

		public virtual bool Pass()
		{
			return true;
		}
	}
}
