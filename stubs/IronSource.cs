// Stand-in for the IronSource ads SDK: logs each call that shows or hides an ad, and the app's pause; an interstitial is ready once
// loaded, and showing it raises the opened and closed events.
using System;
using UnityEngine;

public static class IronSourceAdUnits
{
    public const string REWARDED_VIDEO = "rewardedvideo", INTERSTITIAL = "interstitial", BANNER = "banner";
}

public class IronSourceBannerSize
{
    public static readonly IronSourceBannerSize BANNER = new IronSourceBannerSize();
}

public enum IronSourceBannerPosition { BOTTOM }

public static class IronSourceEvents
{
    public static event Action onInterstitialAdOpenedEvent, onInterstitialAdClosedEvent;
    internal static void Opened() => onInterstitialAdOpenedEvent?.Invoke();
    internal static void Closed() => onInterstitialAdClosedEvent?.Invoke();
}

public class IronSource
{
    public static IronSource Agent { get; } = new IronSource();
    bool interstitialLoaded;

    public void setUserId(string userId) { }
    public void init(string appKey, params string[] adUnits) { }
    public void shouldTrackNetworkState(bool track) { }
    public void validateIntegration() { }
    public void setAdaptersDebug(bool enabled) { }
    public void onApplicationPause(bool isPaused) => Debug.Log("IronSource: app " + (isPaused ? "paused" : "resumed"));
    public void loadInterstitial() => interstitialLoaded = true;
    public bool isInterstitialReady() => interstitialLoaded;

    public void showInterstitial()
    {
        Debug.Log("IronSource: interstitial shown");
        interstitialLoaded = false;
        // Both events fire one after the other inside this call, so the ad has closed before
        // showInterstitial returns. The real SDK raises them as the ad is shown and dismissed.
        IronSourceEvents.Opened();
        IronSourceEvents.Closed();
    }

    public void loadBanner(IronSourceBannerSize size, IronSourceBannerPosition position) => Debug.Log("IronSource: banner shown at " + position);
    public void destroyBanner() => Debug.Log("IronSource: banner removed");
}
