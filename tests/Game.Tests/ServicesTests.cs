/*
 * Drives the ad, analytics and rating-prompt components and reads the state recorded by
 * AdMobAndroid, FlurryAndroid and EtceteraAndroid. The constructor resets the host and points
 * saves at a new empty folder, so no earlier ads setting leaks into a test.
 */
using UnityEngine;
using Xunit;

public class ServicesTests
{
    public ServicesTests() { Host.Reset(); Save.Fresh(); }

    [Fact]
    public void BannerShowsUntilTheUserRemovesAds()
    {
        Host.Build(() =>
        {
            new GameObject("ads").AddComponent<AdManager>();
            new GameObject("banner").AddComponent<AdDisplayer>();
        });
        Host.Run(0.1f);
        Assert.True(AdMobAndroid.bannerShowing);
        Assert.Equal(AdMobAndroidAd.Banner, AdMobAndroid.bannerSize);

        // Once ads are removed, a later ShowAds does not bring the banner back.
        AdManager.UserRemovedAds();
        Assert.False(AdMobAndroid.bannerShowing);
        AdManager.ShowAds();
        Assert.False(AdMobAndroid.bannerShowing);
    }

    [Fact]
    public void NoAdManagerOnceAdsWereRemoved()
    {
        PersistentData.GetInstance().SetAdsRemoved(true);
        var ads = new GameObject("ads").AddComponent<AdManager>();
        Host.Run(0.1f);
        // Unity objects compare false once destroyed, so this asserts that the AdManager removed
        // itself when ads were already off.
        Assert.False(ads);
        AdManager.ShowAds();
        Assert.False(AdMobAndroid.bannerCreated);
    }

    [Fact]
    public void AnalyticsSessionFollowsPauseAndEventsAreLogged()
    {
        var analytics = new GameObject("analytics").AddComponent<AnalyticsManager>();
        // The session is already open right after AddComponent, before any frame runs.
        Assert.True(FlurryAndroid.sessionActive);
        AnalyticsManager.logEvent("Shop Opened", false);
        Assert.Contains("Shop Opened", FlurryAndroid.loggedEvents);
        analytics.OnApplicationPause(true);
        Assert.False(FlurryAndroid.sessionActive);
        analytics.OnApplicationPause(false);
        Assert.True(FlurryAndroid.sessionActive);
    }

    [Fact]
    public void ReviewIsRequestedShortlyAfterStartAndAlertsReachTheDevice()
    {
        new GameObject("review").AddComponent<ReviewRequester>();
        Host.Run(0.3f);
        Assert.Empty(EtceteraAndroid.reviewPrompts);
        // No prompt has come after 0.3 seconds, and exactly one has come after 0.7 seconds in
        // total.
        Host.Run(0.4f);
        Assert.Single(EtceteraAndroid.reviewPrompts);
        EtcManager.ShowAlert("Purchase", "Thanks", "OK");
        Assert.Contains("Purchase: Thanks", EtceteraAndroid.alerts);
    }
}
