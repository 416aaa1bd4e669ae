// Stand-in for the Chartboost SDK (ads): not rebuilt. Once the SDK is started with an app id, ads
// are cached; a cached ad can be shown, stays on screen for AdSeconds of real (unscaled) time, as a
// player watching it would, then closes and fires its events. The back key closes it sooner, and a
// video closed so is not complete.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ChartboostSDK
{
	public enum CBImpressionError { NoAdFound }
	public enum CBClickError { UriInvalid }

	public class CBLocation
	{
		readonly string name;
		CBLocation(string name) { this.name = name; }
		public static readonly CBLocation Default = new CBLocation("Default");
		public override string ToString() => name;
	}

	public class CBSettings
	{
		public static CBSettings Instance { get; } = new CBSettings();
		public string androidAppId, androidAppSecret, iOSAppId, iOSAppSecret;
	}

	public static class CBExternal
	{
		public static void init() => Chartboost.sdkStarted = true;
		public static void setGameObjectName(string name) => Console.WriteLine("Chartboost: messages go to " + name);

		// The back button closes a visible ad.
		public static bool onBackPressed()
		{
			if (!Chartboost.isImpressionVisible()) return false;
			Chartboost.CloseImpression(false);
			return true;
		}
	}

	public class Chartboost : MonoBehaviour
	{
		public static Chartboost instance;

		public static event Action<CBLocation, CBImpressionError> didFailToLoadInterstitial, didFailToLoadMoreApps, didFailToLoadRewardedVideo, didFailToLoadInPlay;
		public static event Action<CBLocation> didDismissInterstitial, didCloseInterstitial, didClickInterstitial, didCacheInterstitial, didDisplayInterstitial;
		public static event Action<CBLocation> didDismissMoreApps, didCloseMoreApps, didClickMoreApps, didCacheMoreApps, didDisplayMoreApps;
		public static event Action<CBLocation> didDismissRewardedVideo, didCloseRewardedVideo, didClickRewardedVideo, didCacheRewardedVideo, didDisplayRewardedVideo;
		public static event Action<CBLocation> didCacheInPlay, willDisplayVideo;
		public static event Func<CBLocation, bool> shouldDisplayInterstitial, shouldDisplayMoreApps, shouldDisplayRewardedVideo;
		public static event Action<CBLocation, CBClickError> didFailToRecordClick;
		public static event Action<CBLocation, int> didCompleteRewardedVideo;
		public static event Action didPauseClickForConfirmation;

		internal static bool sdkStarted;
		static bool autoCache, failureReported;
		static readonly HashSet<string> cached = new HashSet<string>();
		public const float AdSeconds = 5;
		internal static string visible;
		static float shownTime;

		void Awake() { instance = this; }

		public static void setAutoCacheAds(bool value) => autoCache = value;
		public static void setShouldRequestInterstitialsInFirstSession(bool value) { }
		public static void setShouldDisplayLoadingViewForMoreApps(bool value) { }

		public static bool hasInterstitial(CBLocation location) => cached.Contains("interstitial");
		public static bool hasRewardedVideo(CBLocation location) => cached.Contains("video");
		public static bool isImpressionVisible() => visible != null;

		public static void showInterstitial(CBLocation location)
		{
			if (!cached.Contains("interstitial")) didFailToLoadInterstitial?.Invoke(location, CBImpressionError.NoAdFound);
			else if (shouldDisplayInterstitial == null || shouldDisplayInterstitial(location)) Show("interstitial", didDisplayInterstitial);
		}

		public static void showRewardedVideo(CBLocation location)
		{
			if (!cached.Contains("video")) didFailToLoadRewardedVideo?.Invoke(location, CBImpressionError.NoAdFound);
			else if (shouldDisplayRewardedVideo == null || shouldDisplayRewardedVideo(location))
			{
				willDisplayVideo?.Invoke(location);
				Show("video", didDisplayRewardedVideo);
			}
		}

		static void Show(string ad, Action<CBLocation> displayed)
		{
			Console.WriteLine("Chartboost: showing " + ad);
			cached.Remove(ad);
			visible = ad;
			shownTime = Time.unscaledTime;
			displayed?.Invoke(CBLocation.Default);
		}

		internal static void CloseImpression(bool watched)
		{
			string ad = visible;
			visible = null;
			Console.WriteLine("Chartboost: " + ad + " closed");
			if (ad == "video")
			{
				if (watched) didCompleteRewardedVideo?.Invoke(CBLocation.Default, 1);
				didDismissRewardedVideo?.Invoke(CBLocation.Default);
				didCloseRewardedVideo?.Invoke(CBLocation.Default);
			}
			else
			{
				didDismissInterstitial?.Invoke(CBLocation.Default);
				didCloseInterstitial?.Invoke(CBLocation.Default);
			}
		}

		void Update()
		{
			if (!sdkStarted || !autoCache) return;
			string appId = Application.platform == RuntimePlatform.IPhonePlayer ? CBSettings.Instance.iOSAppId : CBSettings.Instance.androidAppId;
			if (string.IsNullOrEmpty(appId))
			{
				if (!failureReported) didFailToLoadInterstitial?.Invoke(CBLocation.Default, CBImpressionError.NoAdFound);
				failureReported = true;
				return;
			}
			if (visible == null && cached.Add("interstitial")) didCacheInterstitial?.Invoke(CBLocation.Default);
			if (visible == null && cached.Add("video")) didCacheRewardedVideo?.Invoke(CBLocation.Default);
		}

		void LateUpdate()
		{
			if (visible != null && Time.unscaledTime - shownTime >= AdSeconds) CloseImpression(true);
		}

		internal static void ResetStandIn()
		{
			sdkStarted = autoCache = failureReported = false;
			cached.Clear();
			visible = null;
			foreach (System.Reflection.FieldInfo f in typeof(Chartboost).GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic))
				if (typeof(Delegate).IsAssignableFrom(f.FieldType)) f.SetValue(null, null);
		}
	}
}
