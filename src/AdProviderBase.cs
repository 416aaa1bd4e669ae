/*
 * Defines the contract each ad provider singleton implements: availability checks and show calls
 * for banners, interstitials and rewarded videos, plus hiding banners.
 */
using UnityEngine;
using System;

public abstract class AdProviderBase<T> : PersistentLocalSingleton<T> where T : Component
{
    public abstract bool hasBanner();
    public abstract void showBanner(string bannerAlignment);
    public abstract void hideBanner();
    public abstract bool hasInterstitial();
    public abstract void showInterstitial();
    public abstract bool hasVideo();
    public abstract void showVideo(Action onRewardAction);
}
