/*
 * Shared Chartboost core that applies the plugin settings at Init and turns the SDK's static
 * display and load-failure events into one-shot callbacks. Each Display method resubscribes its
 * two handlers, adds the caller's callback to a pending delegate and asks the SDK to show the ad.
 * Whichever handler fires first removes both handlers, invokes the pending delegate with success
 * or the error text, and clears it. Interstitials, more-apps and rewarded videos each keep their
 * own delegate, so requests of one kind never complete requests of another.
 */
using System;
using Utils.CrossPromotion.ChartBoostPlugin;
using Utils.Wrappers.PluginWrapper.Core;

namespace Utils.CrossPromotion.ChartBoostPlugin.Core
{
	public abstract class AbstractChartBoostPluginCore : AbstractPluginCore<ChartBoostPluginData>
	{
		/// <summary>
		/// Set by Init and read by subclasses, so any call that uses it needs Init to have run.
		/// </summary>
		protected ChartBoostPluginData pluginData;

		public override void Init(ChartBoostPluginData data, Action<bool, string> onInitCallback)
		{
			pluginData = data;
			ChartboostSDK.Chartboost.setShouldPauseClickForConfirmation(data.ShouldPauseClickForConfirmation);
			ChartboostSDK.Chartboost.setAutoCacheAds(data.AutoCacheAds);

			// Reports success at once; nothing here waits on the SDK.
			onInitCallback(true, string.Empty);
		}

		public abstract void TrackInAppEvent(string title, string desc, string price, string currency, string productId, string purchaseData, string purchaseSignature);

		/// <summary>
		/// Passes straight through to the SDK and does not depend on pluginData.
		/// </summary>
		public virtual	void TrackLevelInfo(string eventName, ChartboostSDK.CBLevelType type, int minLevel, string desc){
			ChartboostSDK.Chartboost.trackLevelInfo(eventName, type, minLevel, desc);
		}
		
		/// <summary>
		/// Pending display callbacks are combined. A second DisplayInterstitial before a result
		/// adds its callback to the first, and the handlers stay subscribed once.
		/// </summary>
		private Action<bool, string> onDisplayInterstitialCallback;
		
		public virtual void DisplayInterstitial (ChartboostSDK.CBLocation location, Action<bool, string> onDisplayCallback)
		{
			// Removing before adding keeps each handler subscribed once, because removing a
			// handler that is not attached does nothing. Without this, repeated calls would run a
			// handler several times per event.
			ChartboostSDK.Chartboost.didDisplayInterstitial -= OnDisplayInterstitial;
			ChartboostSDK.Chartboost.didFailToLoadInterstitial -= OnFailToLoadInterstitial;
			ChartboostSDK.Chartboost.didDisplayInterstitial += OnDisplayInterstitial;
			ChartboostSDK.Chartboost.didFailToLoadInterstitial += OnFailToLoadInterstitial;

			onDisplayInterstitialCallback += onDisplayCallback;
			ChartboostSDK.Chartboost.showInterstitial(location);
		}

		/// <summary>
		/// The location argument is ignored, so a failure for any interstitial location completes
		/// the pending request.
		/// </summary>
		private void OnFailToLoadInterstitial(ChartboostSDK.CBLocation location, ChartboostSDK.CBImpressionError error) {
			ChartboostSDK.Chartboost.didFailToLoadInterstitial -= OnFailToLoadInterstitial;
			ChartboostSDK.Chartboost.didDisplayInterstitial -= OnDisplayInterstitial;
			// If this fires without a pending request,
			// the callback is null and the call throws.
			onDisplayInterstitialCallback(false, error.ToString());
			// Clearing after the call lets the next request start with an empty delegate.
			onDisplayInterstitialCallback = null;
		}

		private void OnDisplayInterstitial(ChartboostSDK.CBLocation location) {
			ChartboostSDK.Chartboost.didFailToLoadInterstitial -= OnFailToLoadInterstitial;
			ChartboostSDK.Chartboost.didDisplayInterstitial -= OnDisplayInterstitial;
			onDisplayInterstitialCallback(true, string.Empty);
			onDisplayInterstitialCallback = null;
		}

		private Action<bool, string> onDisplayMoreAppsCallback;

		/// <summary>
		/// Uses the same subscribe-once and combine pattern as DisplayInterstitial, with its own
		/// delegate and handlers.
		/// </summary>
		public virtual void DisplayMoreApps (ChartboostSDK.CBLocation location, Action<bool, string> onDisplayCallback)
		{
			ChartboostSDK.Chartboost.didDisplayMoreApps -= OnDisplayMoreApps;
			ChartboostSDK.Chartboost.didFailToLoadMoreApps -= OnFailToLoadMoreApps;
			ChartboostSDK.Chartboost.didDisplayMoreApps += OnDisplayMoreApps;
			ChartboostSDK.Chartboost.didFailToLoadMoreApps += OnFailToLoadMoreApps;
			onDisplayMoreAppsCallback += onDisplayCallback;
			ChartboostSDK.Chartboost.showMoreApps(location);
		}

		private void OnFailToLoadMoreApps(ChartboostSDK.CBLocation location, ChartboostSDK.CBImpressionError error) {
			ChartboostSDK.Chartboost.didDisplayMoreApps -= OnDisplayMoreApps;
			ChartboostSDK.Chartboost.didFailToLoadMoreApps -= OnFailToLoadMoreApps;
			onDisplayMoreAppsCallback(false, error.ToString());
			onDisplayMoreAppsCallback = null;
		}

		private void OnDisplayMoreApps(ChartboostSDK.CBLocation location) {
			ChartboostSDK.Chartboost.didDisplayMoreApps -= OnDisplayMoreApps;
			ChartboostSDK.Chartboost.didFailToLoadMoreApps -= OnFailToLoadMoreApps;
			onDisplayMoreAppsCallback(true, string.Empty);
			onDisplayMoreAppsCallback = null;
		}

		private Action<bool, string> onDisplayRewardedVideoCallback;

		/// <summary>
		/// Unlike the other two Display methods this one is not virtual, so subclasses cannot
		/// replace it.
		/// </summary>
		public void DisplayRewardedVideo (ChartboostSDK.CBLocation location, Action<bool, string> onDisplayCallback)
		{
			ChartboostSDK.Chartboost.didFailToLoadRewardedVideo -= OnFailToLoadRewardedVideo;
			ChartboostSDK.Chartboost.didDisplayRewardedVideo -= OnDisplayRewardedVideo;
			ChartboostSDK.Chartboost.didFailToLoadRewardedVideo += OnFailToLoadRewardedVideo;
			ChartboostSDK.Chartboost.didDisplayRewardedVideo += OnDisplayRewardedVideo;
			onDisplayRewardedVideoCallback += onDisplayCallback;
			ChartboostSDK.Chartboost.showRewardedVideo(location);
		}

		/// <summary>
		/// Both handlers are detached on either outcome, so a later SDK event without a new request
		/// does not reach this core.
		/// </summary>
		private void OnFailToLoadRewardedVideo(ChartboostSDK.CBLocation location, ChartboostSDK.CBImpressionError error) {
			ChartboostSDK.Chartboost.didFailToLoadRewardedVideo -= OnFailToLoadRewardedVideo;
			ChartboostSDK.Chartboost.didDisplayRewardedVideo -= OnDisplayRewardedVideo;
			onDisplayRewardedVideoCallback(false, error.ToString());
			onDisplayRewardedVideoCallback = null;
		}

		private void OnDisplayRewardedVideo(ChartboostSDK.CBLocation location) {
			ChartboostSDK.Chartboost.didFailToLoadRewardedVideo -= OnFailToLoadRewardedVideo;
			ChartboostSDK.Chartboost.didDisplayRewardedVideo -= OnDisplayRewardedVideo;
			onDisplayRewardedVideoCallback(true, string.Empty);
			onDisplayRewardedVideoCallback = null;
		}
	}
}
