/*
 * Drives the tech shop scene in several ways: GUI buttons through Host.ClickGui, direct
 * TechShopManager purchase calls, the in-app store opened by OpenIAPShop, and the social bonuses.
 * It also checks the media-player music path on the menu scene. StartShop loads the shop with a
 * chosen tech point total and finds the manager by its tag. Results are checked in PersistentData,
 * often after Save.NextRun so the values come from the saved files, and in what FlurryAndroid and
 * the ad classes recorded.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ShopTests
{
	/// <summary>
	/// The tech points are set in the before callback, so the shop opens with them already saved.
	/// </summary>
	static TechShopManager StartShop(int techPoints = 0)
	{
		Level.Start(Scenes.Shop, data => data.SetTechPoints(techPoints));
		return (TechShopManager)GameObject.FindWithTag("ShopManager").GetComponent(typeof(TechShopManager));
	}

	[Fact]
	public void TheShopSellsTowerTechForPointsThroughItsButtonsAndExitsToSceneZero()
	{
		TechShopManager shop = StartShop();
		// With no points the upgrade is refused, and the Comm tower stays at level 0.
		Assert.False(Host.ClickGui("Upgrade Tower (1000 points)"));
		Assert.Equal(0, PersistentData.GetInstance().GetTowerTechLevel((int)TowerType.Comm, 0));
		Assert.True(Host.ClickGui("Add 10000 Free Points"));
		Assert.True(Host.ClickGui("Next Tower"));
		Host.Run(0.1f);
		Assert.True(Host.ClickGui("Upgrade Tower (1000 points)"));
		Assert.True(Host.ClickGui("Previous Tower"));
		Assert.True(Host.ClickGui("Upgrade Tower (1000 points)"));
		Save.NextRun();
		// Two 1000-point upgrades out of the 10000 added leave 8000, and this is read back after a
		// restart.
		Assert.Equal(1, PersistentData.GetInstance().GetTowerTechLevel((int)TowerType.Disruption, 0));
		Assert.Equal(8000, PersistentData.GetInstance().GetTechPoints());
		Assert.Contains("TechShop", FlurryAndroid.loggedEvents);
		// Each event keeps the values it was logged with.
		var upgrades = FlurryAndroid.loggedParameters.Where(p => p != null && p.ContainsKey("TowerType")).Select(p => p["TowerType"]);
		// The logged order shows that the upgrade after Next Tower went to Disruption, and the one
		// after Previous Tower went back to Comm.
		Assert.Equal(new[] { "Disruption", "Comm" }, upgrades);
		Assert.Equal("TowerUpgrade", FlurryAndroid.loggedParameters.Last()["ItemType"]);
		Assert.True(Host.ClickGui("Exit Tech Shop"));
		// The exit button loads the boot scene, which has index zero.
		Assert.Equal(Scenes.Boot, Application.loadedLevel);
	}

	[Fact]
	public void TheUpgradeButtonFollowsAReset()
	{
		StartShop(5000);
		// Five upgrades at 1000 points each spend all 5000 points, and the sixth click finds no
		// button with that label.
		for (int i = 0; i < 5; i++) Assert.True(Host.ClickGui("Upgrade Tower (1000 points)"));
		Assert.False(Host.ClickGui("Upgrade Tower (1000 points)"));
		Assert.True(Host.ClickGui("Reset Everything"));
		Assert.True(Host.ClickGui("Add 10000 Free Points"));
		// After the reset and 10000 new points, the 1000-point label is back, and one upgrade
		// leaves 9000.
		Assert.True(Host.ClickGui("Upgrade Tower (1000 points)"));
		Assert.Equal(9000, PersistentData.GetInstance().GetTechPoints());
	}

	[Fact]
	public void ShopPricesCountsAndRefusals()
	{
		TechShopManager shop = StartShop(20000);
		PersistentData data = PersistentData.GetInstance();
		Assert.True(shop.PurchaseMinorLifeBoost());
		Assert.True(shop.PurchaseMajorLifeBoost());
		Assert.True(shop.PurchaseTimeFreeze());
		Assert.Equal(1, data.GetMinorLifeBoostCount());
		Assert.Equal(1, data.GetMajorLifeBoostCount());
		Assert.Equal(11, data.GetTimeFreezeCount());
		// Going by this arithmetic, the minor boost costs 1000, the major boost 5000 and the time
		// freeze 2500, leaving 11500.
		Assert.Equal(20000 - 1000 - 5000 - 2500, shop.GetTechPoints());
		// The energy ball is refused with 11500 points and stays locked.
		Assert.False(shop.PurchaseCommanderEnergyBall());
		Assert.False(data.GetCommanderEnergyBallUnlocked());
		shop.TestingOnlyAddFreePoints(50000);
		Assert.True(shop.PurchaseCommanderMiniFreeze());
		Assert.True(data.GetCommanderMiniFreezeUnlocked());
		// Five Gun upgrades move the tower to tier 1. The sixth is charged
		// TIER_2_TOWER_UPGRADE_COST and is stored as level 1 of tier 1.
		for (int i = 0; i < 5; i++) Assert.True(shop.PurchaseTowerUpgrade(TowerType.Gun));
		Assert.Equal(1, shop.GetTowerTechTier((int)TowerType.Gun));
		int before = shop.GetTechPoints();
		Assert.True(shop.PurchaseTowerUpgrade(TowerType.Gun));
		Assert.Equal(before - TechShopManager.TIER_2_TOWER_UPGRADE_COST, shop.GetTechPoints());
		Assert.Equal(1, data.GetTowerTechLevel((int)TowerType.Gun, 1));
		// The reset zeroes the points, so the next purchase is refused and no boost is counted.
		shop.TestingOnlyResetEverything();
		Assert.Equal(0, data.GetTechPoints());
		Assert.False(shop.PurchaseMinorLifeBoost());
		Assert.Equal(0, data.GetMinorLifeBoostCount());
	}

	[Fact]
	public void TheStoreListsItsProductsButAnUnpaidPurchaseGrantsNothing()
	{
		TechShopManager shop = StartShop();
		shop.StartCoroutine(shop.OpenIAPShop());
		// After 1.5 seconds the product buttons are expected to be drawn.
		Host.Run(1.5f);
		Assert.Contains("[5000 Points ($0.99)]", GUI.lastDrawn);
		Assert.Contains("[300000 Points ($19.99)]", GUI.lastDrawn);
		// Without SetTestPurchases the store completes no purchase. These clicks grant neither
		// points nor ad removal, and no purchase event is logged.
		Assert.True(Host.ClickGui("5000 Points ($0.99)"));
		Assert.True(Host.ClickGui("Remove Ads ($0.99)"));
		Assert.Equal(0, PersistentData.GetInstance().GetTechPoints());
		Assert.False(PersistentData.GetInstance().GetAdsRemoved());
		Assert.DoesNotContain("In-App Purchase", FlurryAndroid.loggedEvents);
		Assert.True(Host.ClickGui("Close IAP Shop"));
	}

	[Fact]
	public void APurchaseATestLetsThroughGrantsPointsOrRemovesAds()
	{
		TechShopManager shop = StartShop();
		Host.Run(0.1f);
		// The shop scene may already show the banner or may not have created it yet. ShowAds then
		// makes it show.
		Assert.True(AdMobAndroid.bannerShowing || !AdMobAndroid.bannerCreated);
		AdManager.ShowAds();
		Assert.True(AdMobAndroid.bannerShowing);
		// SetTestPurchases(true) lets purchases succeed. The 40000 points and the ad removal are
		// both granted and saved, and each is logged once.
		GoogleIAB.SetTestPurchases(true);
		shop.StartCoroutine(shop.OpenIAPShop());
		Host.Run(1.5f);
		shop.PurchaseIAPProduct(TechShopIAPManager.PRODUCT_ID_POINTS_40000);
		shop.PurchaseIAPProduct(TechShopIAPManager.PRODUCT_ID_REMOVE_ADS);
		Assert.Equal(40000, shop.GetTechPoints());
		Assert.Equal(40000, PersistentData.GetInstance().GetTechPoints());
		Assert.True(PersistentData.GetInstance().GetAdsRemoved());
		Assert.False(AdMobAndroid.bannerShowing);
		Assert.Equal(2, FlurryAndroid.loggedEvents.Count(e => e == "In-App Purchase"));
	}

	[Fact]
	public void PurchaseHandlerBranches()
	{
		// Unsupported billing: the store is not opened and the player is told.
		Level.Start(Scenes.Shop, data => GoogleIAB.SetTestBillingSupported(false));
		var shop = (TechShopManager)GameObject.FindWithTag("ShopManager").GetComponent(typeof(TechShopManager));
		shop.StartCoroutine(shop.OpenIAPShop());
		Host.Run(0.5f);
		Assert.Contains("Store unavailable: In-app purchases are not currently enabled on your device.", EtceteraAndroid.alerts);

		// A product the store did not list is refused before the store is asked.
		shop = StartShop();
		// Removing the product from the catalogue keeps it out of the product list, so buying it
		// grants nothing.
		GoogleIAB.catalogue.Remove(TechShopIAPManager.PRODUCT_ID_POINTS_5000);
		GoogleIAB.SetTestPurchases(true);
		shop.StartCoroutine(shop.OpenIAPShop());
		Host.Run(1.5f);
		shop.PurchaseIAPProduct(TechShopIAPManager.PRODUCT_ID_POINTS_5000);
		Assert.Equal(0, shop.GetTechPoints());

		// Restoring: kept items are granted again, consumables are consumed before they count.
		shop = StartShop();
		GoogleIAB.SetTestPurchases(false, TechShopIAPManager.PRODUCT_ID_REMOVE_ADS, TechShopIAPManager.PRODUCT_ID_POINTS_5000);
		shop.StartCoroutine(shop.OpenIAPShop());
		Host.Run(1.5f);
		Assert.True(PersistentData.GetInstance().GetAdsRemoved());
		Assert.Equal(5000, shop.GetTechPoints());
		// Opening the store again restores nothing more, so the consumed points are not granted a
		// second time.
		shop.StartCoroutine(shop.OpenIAPShop());
		Host.Run(1.5f);
		Assert.Equal(5000, shop.GetTechPoints());
	}

	[Fact]
	public void SocialBonusesAreGivenOnceEach()
	{
		TechShopManager shop = StartShop();
		Assert.True(shop.GetFacebookBonusAvailable());
		shop.LikeOnFacebook();
		Assert.Equal(TechShopManager.FACEBOOK_BONUS_POINTS, shop.GetTechPoints());
		// Liking opens the page and uses up the bonus, so the bonus is available only once.
		Assert.StartsWith("http://www.facebook.com/", Application.lastOpenedURL);
		Assert.False(shop.GetFacebookBonusAvailable());
		// No share client answers on this device, so no tweet is sent and nothing is given.
		shop.TweetPromoMessage();
		Assert.Equal(TechShopManager.FACEBOOK_BONUS_POINTS, shop.GetTechPoints());
		// After a restart the flags are read from the files: the Facebook bonus is marked given
		// and the Twitter one is not.
		Save.NextRun();
		Assert.True(PersistentData.GetInstance().GetFacebookPointsGiven());
		Assert.False(PersistentData.GetInstance().GetTwitterPointsGiven());
	}

	[Fact]
	public void OnAKindleFireMusicStreamsThroughTheMediaPlayer()
	{
		// The device model is set in the before callback, so the menu scene sees it while it
		// starts.
		Level.Start(Scenes.Menu, data => new AndroidJavaClass("android.os.Build").SetStatic("MODEL", "Kindle Fire"));
		Assert.True(GameControl.IsKindleFire());
		var player = GameObject.FindWithTag("BackgroundAudio").GetComponent<AndroidMediaBackgroundAudioPlayer>();
		Assert.NotNull(player);
		Assert.True(player.IsPlaying());
		Assert.Contains("start", player.m_mediaPlayer.m_calls);
		// Turning music off through the options stops the media player, and no errors may be
		// logged along the way.
		Host.Press("OptionsButton");
		Host.Press("MusicToggle");
		Assert.False(player.IsPlaying());
		Assert.Empty(Host.Errors);
	}
}
