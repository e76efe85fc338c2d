/*
 * Picks one product for a fullscreen banner on the first frame and announces it once its price is
 * known. If every rule passes, it tries the starter pack first, then the newest active offer, then
 * a fallback product. The UIShowFullscreenBanner event goes out on the first frame the product's
 * price string is non-empty.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Utils.Banners.FullscreenBanner
{
	public class FullscreenBannerController : SingletonMonoBehaviour<FullscreenBannerController>
	{
		public static bool IsDone { get; private set; }

		[SerializeField] private int _offerVisabilityDuration;
		[SerializeField] private string fallbackProductId;
		[SerializeField] private string starterPackProductId;
		[SerializeField] private BannerRule[] _rules;
		private Product _targetProduct;

		private void Update()
		{
			if (!IsDone)
			{
				InitRules();
				if (CheckRules()) Process();
				// Set even when a rule fails or nothing is chosen; because it is static, the check
				// never runs again for any later instance.
				IsDone = true;
			}

			if (IsDone && _targetProduct != null && _targetProduct.GetPriceDescriptor().GetPriceString() != string.Empty)
			{
				DebugExtension.Log("Processed price");
				PostProcess();
				_targetProduct = null;
			}
		}

		private void InitRules()
		{
			foreach (var rule in _rules) rule.Init();
		}

		private bool CheckRules()
		{
			foreach (var rule in _rules)
			{
				// Stops at the first failing rule; an empty rule array passes.
				if (!rule.Pass()) return false;
			}

			return true;
		}

		private void Process()
		{
			if (TryShowStarterPack())
				return;

			if (TryShowOffers())
				return;

			ShowFallbackProduct();
		}

		private void PostProcess()
		{
			EventManager.SendEvent(GlobalEvents.UIShowFullscreenBanner, _targetProduct);
		}

		private bool TryShowStarterPack()
		{
			if (!ProductsManager.Instance.ProductsIds.Contains(starterPackProductId))
				return false;

			var starterPack = ProductsManager.Instance.GetProductById(starterPackProductId);
			if (starterPack.IsPurchased)
				return false;

			_targetProduct = starterPack;
			return true;
		}

		private bool TryShowOffers()
		{
			var products = ProductsManager.Instance.GetAllOffers();
			List<Offer> availableOffers = new List<Offer>();
			foreach (var p in products)
			{
				var offer = p as Offer;
				if (offer == null)
					continue;
				
				var currentRule = offer.GetActivationRules().CurrentRule;
				if (p.IsAvailable &&
				    currentRule.phase == OfferActivationRules.Rule.Phase.Active &&
				    TimeUtils.GetTimeFromLocalZero() - offer.OfferStartTime < _offerVisabilityDuration)
					availableOffers.Add(offer);
			}

			if (availableOffers.Count > 0)
			{
				availableOffers.Sort((off1, off2) =>
				{
					// Descending by start time, so the most recently started offer comes first.
					return off2.OfferStartTime.CompareTo(off1.OfferStartTime);
				});

				_targetProduct = availableOffers[0];
				return true;
			}

			return false;
		}

		private void ShowFallbackProduct()
		{
			if (!ProductsManager.Instance.ProductsIds.Contains(fallbackProductId)) return;

			var product = ProductsManager.Instance.GetProductById(fallbackProductId);
			if (product != null)
				_targetProduct = product;
		}
	}
}
