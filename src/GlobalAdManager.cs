/*
 * Paces interstitial ads with a counter per placement and picks a rewarded-video provider from
 * three ad managers. The counter limits are read from LocalDataManager once its data has loaded.
 * Until then adIndexMax is null and interstitial calls do nothing.
 */
using UnityEngine;
using System;

public class GlobalAdManager : CustomUnitySingletonPersistent<GlobalAdManager> {

	internal int [] adIndexMax;
	internal int [] adIndexNumber;

	readonly string [] eventLabelVideoAds = new string [] { "UnlockLevel", "GetCoin", "ContinuePlay" };

	public enum VideoAdsPlacement
	{
		unlockLevel,
		getCoin,
        continuePlay
    }

	// In the order of adIndexMax.
	public enum InterstitialAdsPlacement
	{
		levels,
		restart
	}

    void Start()
    {
		// The callback runs at once if the data is already loaded, and otherwise after loading
		// ends.
		CustomUnitySingletonPersistent<LocalDataManager>.Instance.getLocalData(delegate {
		adIndexMax = new int[] {	CustomUnitySingletonPersistent<LocalDataManager>.Instance.localData.showInterstitialAfterContinue,
									CustomUnitySingletonPersistent<LocalDataManager>.Instance.localData.showInterstitialAfterRestart
								};
		adIndexNumber = new int [ adIndexMax.Length ];
		Array.Clear ( adIndexNumber, 0, adIndexNumber.Length );
		});
    }

	public void showInterstitialAds( InterstitialAdsPlacement placement ){
		showInterstitialAds ( (int)placement );
	}

	public void showInterstitialAds( int index ){

		if (DataManager.Instance.persistentObject.isShowingAds && adIndexMax != null) {
			print ("Show Ads Index: " + adIndexNumber [index] + "/" + adIndexMax [index]);
			// With a limit of 3, the first two calls raise the counter to 1 and 2. The third
			// reaches 3, resets it to 0 and shows an interstitial if one is loaded. A limit of 0
			// or 1 lets every call through.
			if ( ++adIndexNumber [index] >= adIndexMax [index]) {
				adIndexNumber [index] = 0;
				if ( PersistentLocalSingleton<ChartboostCustomManager>.Instance.hasInterstitial()) {
					PersistentLocalSingleton<ChartboostCustomManager>.Instance.showInterstitial ();
				}
			}
		}
    }

	public bool hasVideoAds{
		get{
			return PersistentLocalSingleton<AddAppterManager>.Instance.hasRewardedVideo () || PersistentLocalSingleton<UnityAdsManager>.Instance.isReady || PersistentLocalSingleton<ChartboostCustomManager>.Instance.hasVideo ();
		}
	}

    public void showVideoAds(Action onFinished, VideoAdsPlacement videoAdsPlacement)
    {
        if (hasVideoAds)
        {
			// The event label is picked by the placement's integer value, so eventLabelVideoAds
			// must stay in the enum's order.
			CustomUnitySingletonPersistent<AnalyticsManager>.Instance.SendEventHit("ShowAdvertisement", "ShowRewardedVideo", eventLabelVideoAds[(int)videoAdsPlacement], 1);

            // Providers are tried in a fixed priority: AddAppterManager, then UnityAdsManager,
            // then ChartboostCustomManager. If none is ready, nothing is shown and onFinished is
            // not called.
            if (PersistentLocalSingleton<AddAppterManager>.Instance.hasRewardedVideo())
            {
                Debug.Log("### Show AddAppterManager");
                PersistentLocalSingleton<AddAppterManager>.Instance.showVideo(onFinished);
            } 
			else if (PersistentLocalSingleton<UnityAdsManager>.Instance.isReady)
            {
				Debug.Log("### Show UnityAdsManager");
                PersistentLocalSingleton<UnityAdsManager>.Instance.ShowAds(onFinished, null, null);
            }
            else if (PersistentLocalSingleton<ChartboostCustomManager>.Instance.hasVideo())
            {
				Debug.Log("### Show ChartboostCustomManager");
                PersistentLocalSingleton<ChartboostCustomManager>.Instance.showVideo(onFinished);
            }
		}
    }

    public void showBanner(string bannerAlignment)
    {
		PersistentLocalSingleton<AddAppterManager>.Instance.showBanner (bannerAlignment);
    }

    public void hideBanner()
    {
		PersistentLocalSingleton<AddAppterManager>.Instance.hideBanner ();
    }
}
