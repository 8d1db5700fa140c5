/*
 * Holds the shop's view of tech points, power-up counts, commander unlocks, social bonuses and
 * tower tech levels. Start loads these from PersistentData and then hands itself to the GUI, so
 * Start must run before any purchase call. Each point purchase checks the balance, writes
 * PersistentData, updates the cached field, deducts through SetTechPoints (which saves and
 * notifies the GUI) and logs an analytics event. OpenIAPShop is a coroutine that polls the in-app
 * purchase manager with timeouts before the real-money shop opens. The billing service is started
 * in Start and stopped in OnDestroy.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class TechShopManager : MonoBehaviour
{
	public static int TIER_1_TOWER_UPGRADE_COST = 1000;
	public static int TIER_2_TOWER_UPGRADE_COST = 2000;
	public static int TIER_3_TOWER_UPGRADE_COST = 15000;

	public static int MINOR_LIFE_BOOST_COST = 1000;
	public static int MAJOR_LIFE_BOOST_COST = 5000;
	public static int TIME_FREEZE_COST = 2500;

	public static int COMMANDER_ENERGY_BALL_COST = 15000;
	public static int COMMANDER_MINI_FREEZE_COST = 15000;
	public static int COMMANDER_RESOURCE_BONUS_COST = 15000;

	public static int FACEBOOK_BONUS_POINTS = 1000;
	public static int TWITTER_BONUS_POINTS = 1000;

	/// <summary>
	/// Static initializers run in declaration order, so the tier costs above are already set when
	/// they are copied in. Reassigning a tier cost later does not change this array. Index it with
	/// the tier from GetTowerTechTier.
	/// </summary>
	public static int[] TOWER_UPGRADE_COSTS =
		new int[]{ TIER_1_TOWER_UPGRADE_COST, TIER_2_TOWER_UPGRADE_COST, TIER_3_TOWER_UPGRADE_COST };

	/// <summary>
	/// Both timeouts are in seconds, measured against Time.time in OpenIAPShop.
	/// </summary>
	private static float PURCHASING_SUPPORTED_TIMEOUT = 10;
	private static float REQUEST_PRODUCT_LIST_TIMEOUT = 20;

	/// <summary>
	/// These set the dimensions of m_towerTechLevels and bound the reset loops.
	/// </summary>
	private static int NUM_TOWER_TYPES = 9;
	private static int NUM_TOWER_UPGRADE_TIERS = 3;

	public TechShopGUI m_shopGui;

	private int m_availableTechPoints;

	private int m_availableMinorLifeBoosts;
	private int m_availableMajorLifeBoosts;
	private int m_availableTimeFreezes;

	private bool m_isEnergyBallUnlocked;
	private bool m_isMiniFreezeUnlocked;
	private bool m_isResourceBonusUnlocked;

	/// <summary>
	/// Indexed [tower type, upgrade tier]. Each entry is the level bought within that tier.
	/// </summary>
	private int[,] m_towerTechLevels;

	private bool m_facebookBonusAvailable;
	private bool m_twitterBonusAvailable;

	private PersistentData m_persistentData;
	private TechShopIAPManager m_iapManager;

	/// <summary>
	/// Reset before each product list request and set by OnProductListRequestFailed. This lets the
	/// waiting loop in OpenIAPShop end early.
	/// </summary>
	private bool m_productListRequestFailed;

	/// <summary>
	/// One dictionary is reused for every analytics event and cleared first each time, so keys from
	/// an earlier event don't carry over.
	/// </summary>
	private Dictionary<string, string> m_flurryDictionary;

	public TechShopManager() { }

	/// <summary>
	/// The persistent data and IAP manager must be fetched first, because every later step reads
	/// from them.
	/// </summary>
	public virtual void Start()
	{
		m_persistentData = PersistentData.GetInstance();
		m_iapManager = (TechShopIAPManager)PurchaseManager.GetInstance();
		m_iapManager.StartAndroidBillingService();

		m_flurryDictionary = new Dictionary<string, string>();

		//// Display current tech points.
		m_availableTechPoints = m_persistentData.GetTechPoints();

		//// Display current power-up numbers.
		m_availableMinorLifeBoosts = m_persistentData.GetMinorLifeBoostCount();
		m_availableMajorLifeBoosts = m_persistentData.GetMajorLifeBoostCount();
		m_availableTimeFreezes = m_persistentData.GetTimeFreezeCount();

		//// Display Commander ability availability.
		m_isEnergyBallUnlocked = m_persistentData.GetCommanderEnergyBallUnlocked();
		m_isMiniFreezeUnlocked = m_persistentData.GetCommanderMiniFreezeUnlocked();
		m_isResourceBonusUnlocked = m_persistentData.GetCommanderResourceBonusUnlocked();

		//// Check Facebook/Twitter availability.
		m_facebookBonusAvailable = !m_persistentData.GetFacebookPointsGiven();
		// The Twitter bonus is offered only if it was never granted and tweeting is supported.
		m_twitterBonusAvailable = !m_persistentData.GetTwitterPointsGiven() &&
			SocialManager.IsTweetingSupported();

		//// Display tower tech levels.
		InitializeTowerTechLevels(NUM_TOWER_TYPES, NUM_TOWER_UPGRADE_TIERS);

		// The GUI is told last, so any getter it calls returns the values loaded above.
		m_shopGui.OnInitialize(this);
	}

	/// <summary>
	/// Copies each tower and tier level from PersistentData into a new array, replacing any
	/// previous one.
	/// </summary>
	private void InitializeTowerTechLevels(int numTowerTypes, int numUpgradeTiers)
	{
		m_towerTechLevels = new int[numTowerTypes, numUpgradeTiers];

		//// Copy upgrade tiers from persistent data.
		for (var towerType = 0; towerType < numTowerTypes; towerType++)
		{
			for (var upgradeTier = 0; upgradeTier < numUpgradeTiers; upgradeTier++)
			{
				m_towerTechLevels[towerType, upgradeTier] = m_persistentData.GetTowerTechLevel(towerType, upgradeTier);
			}
		}
	}

	public virtual void OnDestroy()
	{
		m_iapManager.StopAndroidBillingService();
	}

	public virtual void LogShopPurchase(string itemType)
	{
		m_flurryDictionary.Clear();
		m_flurryDictionary["ItemType"] = itemType;
		AnalyticsManager.logEventWithParameters("TechShop", m_flurryDictionary, false);
	}

	/// <summary>
	/// Concatenating the enum with an empty string gives its name text. The tier is sent as its
	/// number.
	/// </summary>
	public virtual void LogTowerUpgrade(TowerType towerType, int upgradeTier)
	{
		m_flurryDictionary.Clear();
		m_flurryDictionary["ItemType"] = "TowerUpgrade";
		m_flurryDictionary["TowerType"] = string.Empty + towerType;
		m_flurryDictionary["UpgradeTier"] = string.Empty + upgradeTier;
		AnalyticsManager.logEventWithParameters("TechShop", m_flurryDictionary, false);
	}

	/// <summary>
	/// Zeros the persisted and cached state, then pushes each value to the GUI. SetTechPoints(0) at
	/// the end saves and shows the zero balance.
	/// </summary>
	public virtual void TestingOnlyResetEverything()
	{
		//// Reset power-ups.
		m_persistentData.SetMinorLifeBoostCount(0);
		m_persistentData.SetMajorLifeBoostCount(0);
		m_persistentData.SetTimeFreezeCount(0);

		//// Reset Commander abilities.
		m_persistentData.SetCommanderEnergyBallUnlocked(false);
		m_persistentData.SetCommanderMiniFreezeUnlocked(false);
		m_persistentData.SetCommanderResourceBonusUnlocked(false);

		//// Reset Facebook/Twitter bonuses.
		m_persistentData.SetFacebookPointsGiven(false);
		m_persistentData.SetTwitterPointsGiven(false);

		//// Reset tower tech levels.
		for (var towerType = 0; towerType < NUM_TOWER_TYPES; towerType++)
		{
			for (var upgradeTier = 0; upgradeTier < NUM_TOWER_UPGRADE_TIERS; upgradeTier++)
			{
				m_towerTechLevels[towerType, upgradeTier] = 0;
				m_persistentData.SetTowerTechLevel(towerType, upgradeTier, 0);
			}
		}

		//// Local variable and GUI updates.
		m_availableMinorLifeBoosts = 0;
		m_availableMajorLifeBoosts = 0;
		m_availableTimeFreezes = 0;

		m_isEnergyBallUnlocked = false;
		m_isMiniFreezeUnlocked = false;
		m_isResourceBonusUnlocked = false;

		m_facebookBonusAvailable = true;
		m_twitterBonusAvailable = SocialManager.IsTweetingSupported();

		m_shopGui.OnMinorLifeBoostsUpdated(m_availableMinorLifeBoosts);
		m_shopGui.OnMajorLifeBoostsUpdated(m_availableMajorLifeBoosts);
		m_shopGui.OnTimeFreezesUpdated(m_availableTimeFreezes);

		m_shopGui.OnCommanderEnergyBallUpdated(m_isEnergyBallUnlocked);
		m_shopGui.OnCommanderMiniFreezeUpdated(m_isMiniFreezeUnlocked);
		m_shopGui.OnCommanderResourceBonusUpdated(m_isResourceBonusUnlocked);

		m_shopGui.OnFacebookBonusUpdated(m_facebookBonusAvailable);
		m_shopGui.OnTwitterBonusUpdated(m_twitterBonusAvailable);

		SetTechPoints(0);
	}

	public virtual void TestingOnlyAddFreePoints(int numPoints)
	{
		SetTechPoints(m_availableTechPoints + numPoints);
	}

	/// <summary>
	/// Updates only the cache and the GUI. This method does not write to PersistentData.
	/// </summary>
	public virtual void OnTechPointsUpdatedByIAP(int availablePoints)
	{
		m_availableTechPoints = availablePoints;
		m_shopGui.OnTechPointsUpdated(availablePoints);
	}

	/// <summary>
	/// The error text is not kept. Only the failure flag is set.
	/// </summary>
	public virtual void OnProductListRequestFailed(string error)
	{
		m_productListRequestFailed = true;
	}

	public virtual void ShowAlert(string title, string message, string buttonText)
	{
		m_shopGui.OnShowAlert(title, message, buttonText);
	}

	/// <summary>
	/// Every change to the balance in this class goes through here, except the IAP callback, so the
	/// cache, the saved value and the display stay the same.
	/// </summary>
	private void SetTechPoints(int numPoints)
	{
		m_availableTechPoints = numPoints;
		m_persistentData.SetTechPoints(numPoints);
		m_shopGui.OnTechPointsUpdated(numPoints);
	}

	public virtual int GetTechPoints()
	{
		return m_availableTechPoints;
	}

	public virtual int GetMinorLifeBoosts()
	{
		return m_availableMinorLifeBoosts;
	}

	public virtual int GetMajorLifeBoosts()
	{
		return m_availableMajorLifeBoosts;
	}

	public virtual int GetTimeFreezes()
	{
		return m_availableTimeFreezes;
	}

	public virtual bool GetCommanderEnergyBallUnlocked()
	{
		return m_isEnergyBallUnlocked;
	}

	public virtual bool GetCommanderMiniFreezeUnlocked()
	{
		return m_isMiniFreezeUnlocked;
	}

	public virtual bool GetCommanderResourceBonusUnlocked()
	{
		return m_isResourceBonusUnlocked;
	}

	/// <summary>
	/// Returns the live array itself, so changes a caller makes to it alter the cached levels.
	/// </summary>
	public virtual int[,] GetTowerTechLevels()
	{
		return m_towerTechLevels;
	}

	/// <summary>
	/// Returns the lowest tier that is not yet full: tier 0 until it reaches 5, tier 1 until it
	/// reaches 5, then tier 2 until it reaches 1, else -1 when fully upgraded. Example: levels [5,
	/// 3, 0] give tier 1, which costs 2000.
	/// </summary>
	public virtual int GetTowerTechTier(int towerType)
	{
		if (m_towerTechLevels[towerType, 0] < 5)
			return 0;
		else if (m_towerTechLevels[towerType, 1] < 5)
			return 1;
		else if (m_towerTechLevels[towerType, 2] < 1)
			return 2;
		else
			return -1;
	}

	public virtual bool GetFacebookBonusAvailable()
	{
		return m_facebookBonusAvailable;
	}

	public virtual bool GetTwitterBonusAvailable()
	{
		return m_twitterBonusAvailable;
	}

	/// <summary>
	/// Coroutine steps: wait for the purchasing-support check, reject unsupported or unsavable
	/// states, fetch the product list if needed, then open the shop with its items.
	/// </summary>
	public virtual IEnumerator OpenIAPShop()
	{
		//// Check product list query results.

		var purchasingSupported = m_iapManager.GetPurchasingSupported();

		if (purchasingSupported == PurchasingSupported.Pending)
		{
			var endTime = Time.time + PURCHASING_SUPPORTED_TIMEOUT;

			// Polls every half second for up to 10 seconds. Each check is read before waiting, so
			// the loop sees the newest value on its next pass.
			while (Time.time < endTime && purchasingSupported == PurchasingSupported.Pending)
			{
				purchasingSupported = m_iapManager.GetPurchasingSupported();
				yield return new WaitForSeconds(0.5f);
			}

			// Still pending after the timeout counts as failure, and the shop is not opened.
			if (purchasingSupported == PurchasingSupported.Pending)
			{
				ShowAlert("Store unavailable",
					"Unable to determine whether in-app purchases are supported on this device. " +
					"Please try again later!", "Ok");
				yield break;
			}
		}

		if (purchasingSupported == PurchasingSupported.UnableToSave)
		{
			ShowAlert("Store unavailable",
				"Sorry, but we can't seem to write data to your device (and we wouldn't be able " +
				"to save your purchased item!)", "Ok");
			yield break;
		}
		else if (purchasingSupported == PurchasingSupported.False)
		{
			ShowAlert("Store unavailable",
				"In-app purchases are not currently enabled on your device.", "Ok");
			yield break;
		}

		//// Query product list if appropriate.

		if (m_iapManager.ShouldRequeryProductsWhenOpeningStore())
			m_iapManager.ResetProductList();

		// If ShouldRequeryProductsWhenOpeningStore triggered the reset just above, this is false
		// and a fresh request follows.
		var productListReady = m_iapManager.IsProductListReady();

		if (!productListReady)
		{
			m_shopGui.OnShowLoadingProducts();

			//// Wait for product list retrieval.

			m_productListRequestFailed = false;
			// The flag is cleared before the request, so a failure reported during the wait is the
			// only thing that can set it.
			m_iapManager.RequestProductList();

			var endTime = Time.time + REQUEST_PRODUCT_LIST_TIMEOUT;

			// The loop ends when the list is ready, the failure callback fires, or 20 seconds
			// pass.
			while (Time.time < endTime && !(productListReady || m_productListRequestFailed))
			{
				productListReady = m_iapManager.IsProductListReady();
				yield return new WaitForSeconds(0.5f);
			}

			// The loading indicator is hidden before any of the exits below.
			m_shopGui.OnHideLoadingProducts();

			// A reported failure ends here without this method's own alert.
			if (m_productListRequestFailed)
				yield break;

			if (!productListReady)
			{
				ShowAlert("Store unavailable",
					"Unable to retrieve product listings. Please try again later!", "Ok");
				yield break;
			}
		}

		//// Show the shop.

		m_shopGui.OnIAPShopOpened(m_iapManager.GetShopItems());
	}

	public virtual void PurchaseIAPProduct(string productId)
	{
		m_iapManager.PurchaseProduct(productId);
	}

	public virtual void RestoreIAPTransactions()
	{
		m_iapManager.RestoreCompletedTransactions();
	}

	/// <summary>
	/// The three commander unlocks share one pattern: refuse if points are below the cost,
	/// otherwise save the unlock and then charge.
	/// </summary>
	public virtual bool PurchaseCommanderEnergyBall()
	{
		if (m_availableTechPoints < COMMANDER_ENERGY_BALL_COST) return false;

		m_persistentData.SetCommanderEnergyBallUnlocked(true);

		m_isEnergyBallUnlocked = true;
		SetTechPoints(m_availableTechPoints - COMMANDER_ENERGY_BALL_COST);
		m_shopGui.OnCommanderEnergyBallUpdated(true);

		LogShopPurchase("Commander Energy Ball");

		return true;
	}

	public virtual bool PurchaseCommanderMiniFreeze()
	{
		if (m_availableTechPoints < COMMANDER_MINI_FREEZE_COST) return false;

		m_persistentData.SetCommanderMiniFreezeUnlocked(true);

		m_isMiniFreezeUnlocked = true;
		SetTechPoints(m_availableTechPoints - COMMANDER_MINI_FREEZE_COST);
		m_shopGui.OnCommanderMiniFreezeUpdated(true);

		LogShopPurchase("Commander Mini Freeze");

		return true;
	}

	public virtual bool PurchaseCommanderResourceBonus()
	{
		if (m_availableTechPoints < COMMANDER_RESOURCE_BONUS_COST) return false;

		m_persistentData.SetCommanderResourceBonusUnlocked(true);

		m_isResourceBonusUnlocked = true;
		SetTechPoints(m_availableTechPoints - COMMANDER_RESOURCE_BONUS_COST);
		m_shopGui.OnCommanderResourceBonusUpdated(true);

		LogShopPurchase("Commander Resource Bonus");

		return true;
	}

	public virtual bool PurchaseMinorLifeBoost()
	{
		if (m_availableTechPoints < MINOR_LIFE_BOOST_COST) return false;

		// The new count is read from PersistentData rather than the cached field, then saved and
		// mirrored into the cache.
		var count = m_persistentData.GetMinorLifeBoostCount() + 1;
		m_persistentData.SetMinorLifeBoostCount(count);

		m_availableMinorLifeBoosts = count;
		SetTechPoints(m_availableTechPoints - MINOR_LIFE_BOOST_COST);
		m_shopGui.OnMinorLifeBoostsUpdated(count);

		LogShopPurchase("Minor Life Boost");

		return true;
	}

	public virtual bool PurchaseMajorLifeBoost()
	{
		if (m_availableTechPoints < MAJOR_LIFE_BOOST_COST) return false;

		var count = m_persistentData.GetMajorLifeBoostCount() + 1;
		m_persistentData.SetMajorLifeBoostCount(count);

		m_availableMajorLifeBoosts = count;
		SetTechPoints(m_availableTechPoints - MAJOR_LIFE_BOOST_COST);
		m_shopGui.OnMajorLifeBoostsUpdated(count);

		LogShopPurchase("Major Life Boost");

		return true;
	}

	public virtual bool PurchaseTimeFreeze()
	{
		if (m_availableTechPoints < TIME_FREEZE_COST) return false;

		var count = m_persistentData.GetTimeFreezeCount() + 1;
		m_persistentData.SetTimeFreezeCount(count);

		m_availableTimeFreezes = count;
		SetTechPoints(m_availableTechPoints - TIME_FREEZE_COST);
		m_shopGui.OnTimeFreezesUpdated(count);

		LogShopPurchase("Time Freeze");

		return true;
	}

	/// <summary>
	/// Buys one level in the current tier of the given tower. It returns false when the tower is
	/// fully upgraded or points are short.
	/// </summary>
	public virtual bool PurchaseTowerUpgrade(TowerType towerType)
	{
		//// Determine purchased upgrade cost.
		var tier = GetTowerTechTier((int)towerType);

		// Checked before indexing, because -1 would be out of range for TOWER_UPGRADE_COSTS.
		if (tier == -1) return false;

		// Tiers 0, 1 and 2 cost 1000, 2000 and 15000.
		var upgradeCost = TOWER_UPGRADE_COSTS[tier];

		if (m_availableTechPoints < upgradeCost) return false;

		//// Increment tech level in memory and persistent data.
		var newTier = m_persistentData.GetTowerTechLevel((int)towerType, tier) + 1;

		// The new level is based on the saved value and written to both storage and the cache.
		m_persistentData.SetTowerTechLevel((int)towerType, tier, newTier);
		m_towerTechLevels[(int)towerType, tier] = newTier;

		//// Deduct tech points properly!!
		SetTechPoints(m_availableTechPoints - upgradeCost);

		//// Update GUI.
		m_shopGui.OnTowerTechLevelUpdated(towerType, tier, newTier);

		//// Log the purchase for Flurry analysis.
		LogTowerUpgrade(towerType, tier);

		return true;
	}

	/// <summary>
	/// The points are granted right after the URL is opened, with no check of what the user did
	/// there.
	/// </summary>
	public virtual void LikeOnFacebook()
	{
		SocialManager.OpenURL("http://www.facebook.com/ExampleStudio");

		SetTechPoints(m_availableTechPoints + FACEBOOK_BONUS_POINTS);
		m_persistentData.SetFacebookPointsGiven(true);
		m_facebookBonusAvailable = false;
		m_shopGui.OnFacebookBonusUpdated(false);
	}

	/// <summary>
	/// The bonus depends only on SendTweet returning true, which happens once the chooser has been
	/// started.
	/// </summary>
	public virtual void TweetPromoMessage()
	{
		string link;

		// The link in the message depends on the Android distribution channel.
		if (BuildSettings.ANDROID_DISTRIBUTION_CHANNEL == AndroidDistributionChannel.AmazonAppStore)
			link = "http://facebook.com/ExampleStudio";
		else
			link = "http://bit.ly/ExampleGame";

		if (!SocialManager.SendTweet("I'm playing Four Days, an awesome 3D defense game " +
			"for iOS and Android! " + link))
		{
			return;
		}

		SetTechPoints(m_availableTechPoints + TWITTER_BONUS_POINTS);
		m_persistentData.SetTwitterPointsGiven(true);
		m_twitterBonusAvailable = false;
		m_shopGui.OnTwitterBonusUpdated(false);
	}
}
