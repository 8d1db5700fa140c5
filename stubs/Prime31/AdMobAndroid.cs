// Stands in for the Prime31 AdMob plugin for Android (AdMobAndroid, AdMobAndroidManager, AdMobAndroidAd,
// AdMobAdPlacement): no ad network is reached; it records whether a banner is shown and of what size.
using System;

public enum AdMobAndroidAd { Banner, IABMediumRectangle, FullBanner468x60, Leaderboard, Banner728x90, SmartBanner }
public enum AdMobAdPlacement { TopLeft, TopCenter, TopRight, Centered, BottomLeft, BottomCenter, BottomRight }

public static class AdMobAndroidManager
{
    public static event Action receivedAdEvent;
    /// <summary>The ad network's answer that an ad arrived (raised by the host).</summary>
    public static void RaiseReceivedAd() { receivedAdEvent?.Invoke(); }
}

public static class AdMobAndroid
{
    public static string publisherId { get; private set; }
    public static bool bannerCreated { get; private set; }
    public static bool bannerHidden { get; private set; }
    public static AdMobAndroidAd bannerSize { get; private set; }
    /// <summary>A banner exists and is not hidden.</summary>
    public static bool bannerShowing { get { return bannerCreated && !bannerHidden; } }

    static AdMobAndroid() { UnityEngine.Host.ResetHooks += () => { publisherId = null; bannerCreated = bannerHidden = false; }; }

    public static void init(string id) { publisherId = id; }
    public static void createBanner(AdMobAndroidAd size, AdMobAdPlacement placement) { bannerCreated = true; bannerHidden = false; bannerSize = size; }
    public static void hideBanner(bool shouldHide) { bannerHidden = shouldHide; }
    public static void destroyBanner() { bannerCreated = false; }
}
