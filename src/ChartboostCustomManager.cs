using UnityEngine;
using ChartboostSDK;
using System;

public class ChartboostCustomManager : AdProviderBase<ChartboostCustomManager>
{
	private bool hadImpressionVisible;
	private Action endVideoCallback;
	private Action endInterstitialCallback;
	private readonly CBLocation defaultLocation = CBLocation.Default;

    /// <summary>
    /// Hooks a logging handler to every SDK event first. It then copies the app ids and secrets
    /// from local data into CBSettings, and only after that calls CBExternal.init().
    /// </summary>
    protected override void CustomStart()
	{
		Chartboost.didFailToLoadInterstitial += didFailToLoadInterstitial;
		Chartboost.didDismissInterstitial += didDismissInterstitial;
		Chartboost.didCloseInterstitial += didCloseInterstitial;
		Chartboost.didClickInterstitial += didClickInterstitial;
		Chartboost.didCacheInterstitial += didCacheInterstitial;
		Chartboost.shouldDisplayInterstitial += shouldDisplayInterstitial;
		Chartboost.didDisplayInterstitial += didDisplayInterstitial;
		Chartboost.didFailToLoadMoreApps += didFailToLoadMoreApps;
		Chartboost.didDismissMoreApps += didDismissMoreApps;
		Chartboost.didCloseMoreApps += didCloseMoreApps;
		Chartboost.didClickMoreApps += didClickMoreApps;
		Chartboost.didCacheMoreApps += didCacheMoreApps;
		Chartboost.shouldDisplayMoreApps += shouldDisplayMoreApps;
		Chartboost.didDisplayMoreApps += didDisplayMoreApps;
		Chartboost.didFailToRecordClick += didFailToRecordClick;
		Chartboost.didFailToLoadRewardedVideo += didFailToLoadRewardedVideo;
		Chartboost.didDismissRewardedVideo += didDismissRewardedVideo;
		Chartboost.didCloseRewardedVideo += didCloseRewardedVideo;
		Chartboost.didClickRewardedVideo += didClickRewardedVideo;
		Chartboost.didCacheRewardedVideo += didCacheRewardedVideo;
		Chartboost.shouldDisplayRewardedVideo += shouldDisplayRewardedVideo;
		Chartboost.didCompleteRewardedVideo += didCompleteRewardedVideo;
		Chartboost.didDisplayRewardedVideo += didDisplayRewardedVideo;
		Chartboost.didCacheInPlay += didCacheInPlay;
		Chartboost.didFailToLoadInPlay += didFailToLoadInPlay;
		Chartboost.didPauseClickForConfirmation += didPauseClickForConfirmation;
		Chartboost.willDisplayVideo += willDisplayVideo;

        print("Chartboost init!");
			CBSettings.Instance.androidAppId = CustomUnitySingletonPersistent<LocalDataManager>.Instance.localData.chartboostAndroid.value1;
			CBSettings.Instance.androidAppSecret = CustomUnitySingletonPersistent<LocalDataManager>.Instance.localData.chartboostAndroid.value2;
			CBSettings.Instance.iOSAppId = CustomUnitySingletonPersistent<LocalDataManager>.Instance.localData.chartboostiTunes.value1;
			CBSettings.Instance.iOSAppSecret =  CustomUnitySingletonPersistent<LocalDataManager>.Instance.localData.chartboostiTunes.value2;

		CBExternal.init();
		// Reads Chartboost.instance, so the Chartboost GameObject must already exist when this
		// runs.
		CBExternal.setGameObjectName(Chartboost.instance.gameObject.name);

		// Cache
		Chartboost.setAutoCacheAds(true);
		// With auto-cache on, the SDK fetches the next ad itself after each one is shown, so
		// nothing here calls a cache method.
		Chartboost.setShouldRequestInterstitialsInFirstSession(true);

		// Misc
		Chartboost.setShouldDisplayLoadingViewForMoreApps(true);
	}

	public override bool hasBanner ()
	{
		return Chartboost.hasInterstitial(defaultLocation);
	}

	public override void showBanner (string bannerAlignment)
	{
		Chartboost.showInterstitial(defaultLocation);
	}

	public override void hideBanner ()
	{
	}

	public override bool hasInterstitial ()
	{
		return Chartboost.hasInterstitial(defaultLocation);
	}

	/// <summary>
	/// Adds a one-shot close handler that removes itself after the first close. The class-level
	/// didCloseInterstitial logger stays subscribed.
	/// </summary>
	public override void showInterstitial ()
	{
		// Assigned null first so the lambda can refer to its own variable when it unsubscribes.
		Action<CBLocation> onFinishedLocal = null;
		onFinishedLocal = (CBLocation location) =>
		{
			Debug.Log("Chartboost Custom: didCloseInterstitial " + location);

			Chartboost.didCloseInterstitial -= onFinishedLocal;
		};
		Chartboost.didCloseInterstitial += onFinishedLocal;
		Chartboost.showInterstitial(CBLocation.Default);
	}

	public override bool hasVideo ()
	{
        return Chartboost.hasRewardedVideo(defaultLocation);
	}

	/// <summary>
	/// Passes the back press to the SDK and returns its result unchanged.
	/// </summary>
	public bool onBackPressed ()
	{
		return CBExternal.onBackPressed();
	}

	/// <summary>
	/// Registers three one-shot handlers for this show. On completion the reward runs and only the
	/// completion handler is removed. A later close or a load failure removes all three. If the
	/// close arrives before completion, the reward never runs. onRewardAction may be null.
	/// </summary>
	public override void showVideo (Action onRewardAction)
	{
		Action<CBLocation, int> onFinishedLocal = null;
		onFinishedLocal = (CBLocation location, int reward) =>
		{
			Debug.Log("Chartboost Custom: didCompleteRewardedVideo " + location);

			Chartboost.didCompleteRewardedVideo -= onFinishedLocal;
			if (onRewardAction != null)
			{
				onRewardAction();
			}
		};
		Chartboost.didCompleteRewardedVideo += onFinishedLocal;

		// Declared before the skip handler so that lambda can remove it.
		Action<CBLocation, CBImpressionError> onFailedLocal = null;
		Action<CBLocation> onSkippedLocal = null;
		onSkippedLocal = (CBLocation location) =>
		{
			Chartboost.didCloseRewardedVideo -= onSkippedLocal;
			Chartboost.didCompleteRewardedVideo -= onFinishedLocal;
			Chartboost.didFailToLoadRewardedVideo -= onFailedLocal;
		};
		Chartboost.didCloseRewardedVideo += onSkippedLocal;

		onFailedLocal = (CBLocation location, CBImpressionError error) =>
		{
			Chartboost.didFailToLoadRewardedVideo -= onFailedLocal;
			Chartboost.didCompleteRewardedVideo -= onFinishedLocal;
			Chartboost.didCloseRewardedVideo -= onSkippedLocal;
		};
		Chartboost.didFailToLoadRewardedVideo += onFailedLocal;
		Chartboost.showRewardedVideo(CBLocation.Default);
	}

	// Update is called once per frame
	void Update () {
		// Pause music when impression is being shown
		if (Chartboost.isImpressionVisible() && !hadImpressionVisible)
		{
			print("ads!!!");
			hadImpressionVisible = true;
			CustomUnitySingletonPersistent<SoundManager>.Instance.pauseAllMusic();
		}
		
		if (!Chartboost.isImpressionVisible() && hadImpressionVisible)
		{
			print("exit ads!!!");
			hadImpressionVisible = false;
			CustomUnitySingletonPersistent<SoundManager>.Instance.restoreMusic();
		}
	}

	// Following methods gets called when a corresponding event happens.
	
	///Called after an interstitial has failed to load.
	void didFailToLoadInterstitial(CBLocation location, CBImpressionError error) {
		Debug.Log(string.Format("Chartboost: didFailToLoadInterstitial: {0} at location {1}", error, location));
	}
	
	///Called when an interstitial has been dismissed.
	void didDismissInterstitial(CBLocation location) {
		Debug.Log("Chartboost: didDismissInterstitial: " + location);
	}
	
	///Called after an interstitial has been closed.
	void didCloseInterstitial(CBLocation location) {
		Debug.Log("Chartboost: didCloseInterstitial: " + location);
	}
	
	///Called after an interstitial has been clicked.
	void didClickInterstitial(CBLocation location) {
		Debug.Log("Chartboost: didClickInterstitial: " + location);
	}
	
	///Called when an interstitial has been cached.
	void didCacheInterstitial(CBLocation location) {
		Debug.Log("Chartboost: didCacheInterstitial: " + location);
	}
	
	///Called before an interstitial will be displayed on the screen.
	bool shouldDisplayInterstitial(CBLocation location) {
		Debug.Log("Chartboost: shouldDisplayInterstitial: " + location);
		return true;
	}
	
	///Called after an interstitial has been displayed on the screen.
	void didDisplayInterstitial(CBLocation location) {
		Debug.Log("Chartboost: didDisplayInterstitial: " + location);
	}
	
	///Called after a more apps page has failed to load.
	void didFailToLoadMoreApps(CBLocation location, CBImpressionError error) {
		Debug.Log(string.Format("Chartboost: didFailToLoadMoreApps: {0} at location: {1}", error, location));
	}
	
	///Called when a more apps page has been dismissed.
	void didDismissMoreApps(CBLocation location) {
		Debug.Log(string.Format("Chartboost: didDismissMoreApps at location: {0}", location));
	}
	
	///Called after a more apps page has been closed.
	void didCloseMoreApps(CBLocation location) {
		Debug.Log(string.Format("Chartboost: didCloseMoreApps at location: {0}", location));
	}
	
	///Called after a more apps page has been clicked.
	void didClickMoreApps(CBLocation location) {
		Debug.Log(string.Format("Chartboost: didClickMoreApps at location: {0}", location));
	}

	///Called when a more apps page has been cached.
	void didCacheMoreApps(CBLocation location) {
		Debug.Log(string.Format("Chartboost: didCacheMoreApps at location: {0}", location));
	}

	///Called before a more apps page will be displayed on the screen.
	bool shouldDisplayMoreApps(CBLocation location) {
		Debug.Log(string.Format("Chartboost: shouldDisplayMoreApps at location: {0}", location));
		return true;
	}
	
	///Called after a more apps page has been displayed on the screen.
	void didDisplayMoreApps(CBLocation location) {
		Debug.Log("Chartboost: didDisplayMoreApps: " + location);
	}

	///Called after failing to record an app store click.
	void didFailToRecordClick(CBLocation location, CBClickError error) {
		Debug.Log(string.Format("Chartboost: didFailToRecordClick: {0} at location: {1}", error, location));
	}
	
	///Called after a rewarded video has failed to load.
	void didFailToLoadRewardedVideo(CBLocation location, CBImpressionError error) {
		Debug.Log(string.Format("Chartboost: didFailToLoadRewardedVideo: {0} at location {1}", error, location));
	}
	
	///Called when a rewarded video has been dismissed.
	void didDismissRewardedVideo(CBLocation location) {
		Debug.Log("Chartboost: didDismissRewardedVideo: " + location);
	}
	
	///Called after a rewarded video has been closed.
	void didCloseRewardedVideo(CBLocation location) {
		Debug.Log("Chartboost: didCloseRewardedVideo: " + location);
	}
	
	///Called after a rewarded video has been clicked.
	void didClickRewardedVideo(CBLocation location) {
		Debug.Log("Chartboost: didClickRewardedVideo: " + location);
	}
	
	///Called when a rewarded video has been cached.
	void didCacheRewardedVideo(CBLocation location) {
		Debug.Log("Chartboost: didCacheRewardedVideo: " + location);
	}
	
	///Called before a rewarded video will be displayed on the screen.
	bool shouldDisplayRewardedVideo(CBLocation location) {
		Debug.Log("Chartboost: shouldDisplayRewardedVideo: " + location);
		return true;
	}
	
	///Called when a rewarded video has been viewed completely by a user and is eligible for reward.
	void didCompleteRewardedVideo(CBLocation location, int reward) {
		Debug.Log(string.Format("Chartboost: didCompleteRewardedVideo: reward {0} at location {1}", reward, location));
	}
	
	///Called after a rewarded video has been displayed.
	void didDisplayRewardedVideo(CBLocation location) {
		Debug.Log("Chartboost: didDisplayRewardedVideo: " + location);
	}

	///Called after an InPlay has been cached.
	void didCacheInPlay(CBLocation location) {
		Debug.Log ("Chartboost: didCacheInPlay called: " + location);
	}

	///Called after an InPlay has failed to be cached.
	void didFailToLoadInPlay(CBLocation location, CBImpressionError error) {
		Debug.Log(string.Format("Chartboost: didFailToLoadInPlay: {0} at location: {1}", error, location));
	}

	///Called when impression click has been paused, for confirmation
	void didPauseClickForConfirmation() {
		Debug.Log("Chartboost: didPauseClickForConfirmation called");
	}

	///Called after a video has started playing
	void willDisplayVideo(CBLocation location) {
		Debug.Log("Chartboost: willDisplayVideo: " + location);
	}
}
