/*
 * Draws an immediate-mode test shop with three screens, chosen by m_displayState: the tech shop, a
 * loading label and the in-app purchase list. The shop manager pushes values in through
 * OnInitialize and the On...Updated callbacks, which only cache them in fields. Each OnGUI pass
 * then renders from those caches and sends button presses back to the manager. Manager callbacks
 * also switch the screen: showing loading products shows the label, hiding it returns to the tech
 * shop, and an opened IAP shop stores its items and shows the purchase screen. The upgrade caption
 * is rebuilt after any call that can change the selected tower's tier.
 */
using UnityEngine;
using System;

[Serializable]
public class ShopTestGUI : TechShopGUI
{
	[Serializable]
	public enum ShopTestGUIDisplayState
	{
		TechShop,
		Loading,
		InAppPurchase
	};
	/// <summary>
	/// Chooses which of the three screens OnGUI draws; it is set by Awake, the manager callbacks
	/// and the Close IAP Shop button.
	/// </summary>
	private ShopTestGUIDisplayState m_displayState;
	
	/// <summary>
	/// Tower shown and upgraded by the tech shop; the Previous and Next buttons cycle it with
	/// wrap-around at both ends.
	/// </summary>
	private TowerType m_selectedTower;

	private int m_techPoints;
	private int m_minorLifeBoosts;
	private int m_majorLifeBoosts;
	private int m_timeFreezes;
	private bool m_energyBallUnlocked;
	private bool m_miniFreezeUnlocked;
	private bool m_resourceBonusUnlocked;
	
	/// <summary>
	/// Indexed by tower type, then by tier; the tower label reads tiers 0 to 2 of the selected
	/// tower.
	/// </summary>
	private int[,] m_towerTechLevels;
	
	private bool m_facebookBonusAvailable;
	private bool m_twitterBonusAvailable;
	
	/// <summary>
	/// Only OnIAPShopOpened sets this and the InAppPurchase state, so InAppPurchaseGUI always has a
	/// list to read.
	/// </summary>
	private IAPShopItem[] m_iapShopItems;
	
	/// <summary>
	/// Mirrors GUI.enabled so SetGUIEnabled can skip redundant writes.
	/// </summary>
	private bool m_guiEnabled;
	/// <summary>
	/// Cached upgrade caption, rebuilt by UpdateUpgradeButtonStr rather than every frame.
	/// </summary>
	private string m_upgradeButtonStr;

	/// <summary>
	/// While true, the boost, time freeze and energy ball displays and purchases and both IAP
	/// buttons are skipped. Only tech points, tower upgrades and the testing buttons are drawn.
	/// </summary>
	[NonSerialized] private static bool BETA_TEST_MODE = true;
	
	public virtual void Awake()
	{
		m_displayState = ShopTestGUIDisplayState.TechShop;
		m_upgradeButtonStr = string.Empty;
	}

	public virtual void SetGUIEnabled(bool enabled)
	{
		if (m_guiEnabled == enabled)
		{
			return;
		}
		
		m_guiEnabled = enabled;
		// GUI.enabled affects every control drawn after it in the current pass, so callers set it
		// just before the button it gates.
		GUI.enabled = enabled;
	}

	public virtual void UpdateUpgradeButtonStr()
	{
		// A tier of -1 marks a tower with no upgrades left; any other tier indexes
		// TOWER_UPGRADE_COSTS for the price in the caption.
		int nextTier = m_shopManager.GetTowerTechTier((int)m_selectedTower);
		if (-1 == nextTier)
		{
			m_upgradeButtonStr = "Tower Fully Upgraded";
		}
		else
		{
			m_upgradeButtonStr = "Upgrade Tower (" + TechShopManager.TOWER_UPGRADE_COSTS[nextTier] + " points)";
		}
	}
	
	public virtual void OnGUI()
	{
		// Resetting both at the start of each pass keeps the cached flag equal to GUI.enabled. The
		// early return in SetGUIEnabled then cannot leave a control disabled from an earlier pass.
		m_guiEnabled = true;
		GUI.enabled = true;
		
		if (ShopTestGUIDisplayState.TechShop == m_displayState)
		{
			TechShopGUI();
		}
		else if (ShopTestGUIDisplayState.Loading == m_displayState)
		{
			LoadingGUI();
		}
		else if (ShopTestGUIDisplayState.InAppPurchase == m_displayState)
		{
			InAppPurchaseGUI();
		}
	}
	
	public virtual void TechShopGUI()
	{
		// Every layout size divides by this scale. For example, a DpiScale of 2 on a phone gives
		// 2.6, so the 10 unit margin becomes about 3.85 and a 250 unit label about 96.
		float guiDpiScale = DisplayMetrics.DpiScale * (DisplayMetrics.IsTablet ? 0.8f : 1.3f);
		
		float margin = 10.0f / guiDpiScale;

		float verticalPos = margin;
		float horizontalPos = 20.0f / guiDpiScale;
		float labelWidth = 250.0f / guiDpiScale;
		float buttonHeight = 40.0f / guiDpiScale;
		float buttonInterval = 50.0f / guiDpiScale;
		float labelHeight = 30.0f / guiDpiScale;
		float labelInterval = 30.0f / guiDpiScale;
		
		// Update displays

		GUI.Label (new Rect(horizontalPos, verticalPos, labelWidth, labelHeight), "Tech points: " + m_techPoints );
		verticalPos += labelInterval;
		
		if (!BETA_TEST_MODE)
		{
			GUI.Label (new Rect(horizontalPos, verticalPos, labelWidth, labelHeight), "Minor life boosts: " + m_minorLifeBoosts );
			verticalPos += labelInterval;
			GUI.Label (new Rect(horizontalPos, verticalPos, labelWidth, labelHeight), "Major life boosts: " + m_majorLifeBoosts );
		}
		
		// The right column restarts at the top margin; an x of labelWidth plus twice horizontalPos
		// leaves a gap equal to the left inset.
		verticalPos = margin;
		GUI.Label (new Rect(labelWidth + (2 * horizontalPos), verticalPos, labelWidth, labelHeight), "Tower: " + m_selectedTower + "  [  "
				+ m_towerTechLevels[(int)m_selectedTower, 0] + "  |  "
				+ m_towerTechLevels[(int)m_selectedTower, 1] + "  |  "
				+ m_towerTechLevels[(int)m_selectedTower, 2] + "  ]");
		verticalPos += labelInterval;
		
		if (!BETA_TEST_MODE)
		{
			GUI.Label (new Rect(labelWidth + (2 * horizontalPos), verticalPos, labelWidth, labelHeight), "Time freezes: " + m_timeFreezes );
			verticalPos += labelInterval;
			GUI.Label (new Rect(labelWidth + (2 * horizontalPos), verticalPos, labelWidth, labelHeight), "Energy ball unlocked: " + m_energyBallUnlocked );
			verticalPos += labelInterval;
		}
		
		// Configure buttons
		
		float previousButtonStartVerticalPos = verticalPos;
		
		// Stepping back from the first tower wraps to Skywatch; the caption is rebuilt because the
		// new tower may be on a different tier.
		if (GUI.Button(new Rect(horizontalPos, verticalPos, labelWidth, buttonHeight), "Previous Tower") )
		{
			if (0 == m_selectedTower)
			{
				m_selectedTower = TowerType.Skywatch;
			}
			else
			{
				m_selectedTower -= 1;
			}
			
			UpdateUpgradeButtonStr();
		}
		
		verticalPos += buttonInterval;

		// The upgrade button is disabled when the tower is fully upgraded or the points fall short
		// of the next tier's cost. The cost array is indexed only when the tier is not -1.
		int nextTowerTier = m_shopManager.GetTowerTechTier((int)m_selectedTower);
		if (-1 == nextTowerTier)
		{
			SetGUIEnabled(false);
		}
		else if (m_techPoints < TechShopManager.TOWER_UPGRADE_COSTS[nextTowerTier])
		{
			SetGUIEnabled(false);
		}
		else
		{
			SetGUIEnabled(true);
		}
		
		// The manager applies the purchase; m_techPoints here changes only through
		// OnTechPointsUpdated or OnInitialize.
		if (GUI.Button(new Rect(horizontalPos, verticalPos, labelWidth, buttonHeight), m_upgradeButtonStr) )
		{
			// Purchase tower upgrades
			
			m_shopManager.PurchaseTowerUpgrade(m_selectedTower);
			UpdateUpgradeButtonStr();
		}
		
		if (!BETA_TEST_MODE)
		{
			verticalPos += buttonInterval;
			
			// Buy time freeze
			
			SetGUIEnabled(m_techPoints >= TechShopManager.TIME_FREEZE_COST);
			
			if (GUI.Button(new Rect(horizontalPos, verticalPos, labelWidth, buttonHeight),
					"Buy Time Freeze (" + TechShopManager.TIME_FREEZE_COST + " points)" ) )
			{
				m_shopManager.PurchaseTimeFreeze();
			}
		}
		
		if (!BETA_TEST_MODE)
		{
			verticalPos += buttonInterval;
			
			SetGUIEnabled(m_techPoints >= TechShopManager.MINOR_LIFE_BOOST_COST);
			
			if (GUI.Button(new Rect(horizontalPos, verticalPos, labelWidth, buttonHeight),
					"Buy Minor Life Boost (" + TechShopManager.MINOR_LIFE_BOOST_COST + " points)" ) )
			{
				m_shopManager.PurchaseMinorLifeBoost();
			}
		}
		
		if (!BETA_TEST_MODE)
		{
			verticalPos += buttonInterval;
			
			SetGUIEnabled(m_techPoints >= TechShopManager.MAJOR_LIFE_BOOST_COST);
			
			if (GUI.Button(new Rect(horizontalPos, verticalPos, labelWidth, buttonHeight),
					"Buy Major Life Boost (" + TechShopManager.MAJOR_LIFE_BOOST_COST + " points)" ) )
			{
				m_shopManager.PurchaseMajorLifeBoost();
			}
		}
		
		if (!BETA_TEST_MODE)
		{
			verticalPos += buttonInterval;
			
			SetGUIEnabled(m_techPoints >= TechShopManager.COMMANDER_ENERGY_BALL_COST);
			
			if (GUI.Button(new Rect(horizontalPos, verticalPos, labelWidth, buttonHeight),
					"Buy Energy Ball Ability (" + TechShopManager.COMMANDER_ENERGY_BALL_COST + " points)" ) )
			{
				m_shopManager.PurchaseCommanderEnergyBall();
			}
		}
		
		// Moves to the right column: at a scale of 1, 20 + 20 + 250 gives 290, the same x as the
		// right-hand labels.
		horizontalPos += horizontalPos + labelWidth;
		verticalPos = previousButtonStartVerticalPos;
		
		// Re-enables the GUI so the buttons below are not left greyed out by the gated purchase
		// buttons above.
		SetGUIEnabled(true);
		
		// Select tower
		
		if (GUI.Button(new Rect(horizontalPos, verticalPos, labelWidth, buttonHeight), "Next Tower") )
		{
			// Stepping past Skywatch wraps to Comm, mirroring the Previous Tower wrap.
			if (TowerType.Skywatch == m_selectedTower)
			{
				m_selectedTower = TowerType.Comm;
			}
			else
			{
				m_selectedTower += 1;
			}
			
			UpdateUpgradeButtonStr();
		}
		
		verticalPos += buttonInterval;
		
		if (GUI.Button(new Rect(horizontalPos, verticalPos, labelWidth, buttonHeight), "Add 10000 Free Points") )
		{
			m_shopManager.TestingOnlyAddFreePoints(10000);
		}
		
		verticalPos += buttonInterval;
		
		if (GUI.Button(new Rect(horizontalPos, verticalPos, labelWidth, buttonHeight), "Reset Everything") )
		{
			// All points cleared
			
			m_shopManager.TestingOnlyResetEverything();
			// A reset can change the selected tower's tier, so the caption is rebuilt.
			UpdateUpgradeButtonStr();
		}
		
		if (!BETA_TEST_MODE)
		{
			verticalPos += buttonInterval;
			
			SetGUIEnabled(true);
			
			if (GUI.Button(new Rect(horizontalPos, verticalPos, labelWidth, buttonHeight), "Restore IAP Transactions") )
			{
				m_shopManager.RestoreIAPTransactions();
			}
		}
		
		if (!BETA_TEST_MODE)
		{
			verticalPos += buttonInterval;
			
			if (GUI.Button(new Rect(horizontalPos, verticalPos, labelWidth, buttonHeight), "Open IAP Shop") )
			{
				StartCoroutine(m_shopManager.OpenIAPShop());
			}
		}
		
		verticalPos += buttonInterval;
		
		SetGUIEnabled(true);
		
		if (GUI.Button(new Rect(horizontalPos, verticalPos, labelWidth, buttonHeight), "Exit Tech Shop") )
		{
			// Leaves the shop by loading the scene at build index 0.
			Application.LoadLevel(0);
		}
	}
	
	public virtual void LoadingGUI()
	{
		// Uses a fixed pixel rect, not scaled by the DPI factor the other two screens use.
		GUI.Label (new Rect( 20,10,210,20), "Loading...");
	}
	
	public virtual void InAppPurchaseGUI()
	{
		float guiDpiScale = DisplayMetrics.DpiScale * (DisplayMetrics.IsTablet ? 0.8f : 1.3f);
		
		float margin = 10.0f / guiDpiScale;
		
		float yPos = margin;
		float xPos = 20.0f / guiDpiScale;
		float labelWidth = 250.0f / guiDpiScale;
		float buttonHeight = 40.0f / guiDpiScale;
		float buttonInterval = 50.0f / guiDpiScale;
		
		// One button per item, stacked in the left column; pressing it passes that item's product
		// id to the manager.
		for (int i = 0; i < m_iapShopItems.Length; i++)
		{
			if (GUI.Button(new Rect( xPos, yPos, labelWidth, buttonHeight ), m_iapShopItems[i].m_productName + " (" + m_iapShopItems[i].m_price + ")")) 
			{
				m_shopManager.PurchaseIAPProduct(m_iapShopItems[i].m_productId);
			}
			
			yPos += buttonInterval;
		}
		
		// The social bonus buttons and the close button share a right column. Each bonus button
		// appears only while its flag is set, and the close button moves up when they are hidden.
		xPos += xPos + labelWidth;
		yPos = margin;
		
		if (m_facebookBonusAvailable)
		{
			if (GUI.Button(new Rect( xPos, yPos, labelWidth, buttonHeight ), "Like Four Days on Facebook!")) 
			{
				m_shopManager.LikeOnFacebook();
			}
			yPos += buttonInterval;
		}
		
		if (m_twitterBonusAvailable)
		{
			if (GUI.Button(new Rect( xPos, yPos, labelWidth, buttonHeight ), "Tweet About Us!"))
			{
				m_shopManager.TweetPromoMessage();
			}
			yPos += buttonInterval;
		}
		
		if (GUI.Button(new Rect( xPos, yPos, labelWidth, buttonHeight ), "Close IAP Shop")) 
		{
			// This only returns to the tech shop; m_iapShopItems keeps the last list.
			m_displayState = ShopTestGUIDisplayState.TechShop;
		}
	}
	
	public override void OnInitialize( TechShopManager shopManager )
	{
		// The base call stores the manager first, since UpdateUpgradeButtonStr below reads
		// m_shopManager.
		base.OnInitialize( shopManager );
		
		m_techPoints = shopManager.GetTechPoints();
		m_minorLifeBoosts = shopManager.GetMinorLifeBoosts();
		m_majorLifeBoosts = shopManager.GetMajorLifeBoosts();
		m_timeFreezes = shopManager.GetTimeFreezes();
		m_energyBallUnlocked = shopManager.GetCommanderEnergyBallUnlocked();
		m_miniFreezeUnlocked = shopManager.GetCommanderMiniFreezeUnlocked();
		m_resourceBonusUnlocked = shopManager.GetCommanderResourceBonusUnlocked();
		
		m_towerTechLevels = shopManager.GetTowerTechLevels();
		
		m_facebookBonusAvailable = shopManager.GetFacebookBonusAvailable();
		m_twitterBonusAvailable = shopManager.GetTwitterBonusAvailable();
		
		UpdateUpgradeButtonStr();
	}

	public override void OnTechPointsUpdated( int availableTechPoints )
	{
		m_techPoints = availableTechPoints;
	}
	
	public override void OnMinorLifeBoostsUpdated( int minorLifeBoosts )
	{
		m_minorLifeBoosts = minorLifeBoosts;
	}
	
	public override void OnMajorLifeBoostsUpdated( int majorLifeBoosts )
	{
		m_majorLifeBoosts = majorLifeBoosts;
	}

	public override void OnTimeFreezesUpdated( int timeFreezes )
	{
		m_timeFreezes = timeFreezes;
	}
	
	public override void OnCommanderEnergyBallUpdated( bool isAvailable )
	{
		m_energyBallUnlocked = isAvailable;
	}
	
	public override void OnCommanderMiniFreezeUpdated( bool isAvailable )
	{
		m_miniFreezeUnlocked = isAvailable;
	}
	
	public override void OnCommanderResourceBonusUpdated( bool isAvailable )
	{
		m_resourceBonusUnlocked = isAvailable;
	}
	
	/// <summary>
	/// The tower label keeps reading the m_towerTechLevels array obtained in OnInitialize.
	/// </summary>
	public override void OnTowerTechLevelUpdated( TowerType towerType, int techTier, int techLevel )
	{
		// do nothing
	}

	public override void OnFacebookBonusUpdated( bool isAvailable )
	{
		m_facebookBonusAvailable = isAvailable;
	}
	
	public override void OnTwitterBonusUpdated( bool isAvailable )
	{
		m_twitterBonusAvailable = isAvailable;
	}
	
	public override void OnShowAlert( string title, string message, string buttonText )
	{
		// Alerts go straight to EtcManager instead of being drawn by this GUI.
		EtcManager.ShowAlert( title, message, buttonText );
	}
	
	public override void OnShowLoadingProducts()
	{
		// OnGUI then draws only the loading label until OnHideLoadingProducts or OnIAPShopOpened
		// changes the state.
		m_displayState = ShopTestGUIDisplayState.Loading;
	}
	
	public override void OnHideLoadingProducts()
	{
		m_displayState = ShopTestGUIDisplayState.TechShop;
	}
	
	public override void OnIAPShopOpened( IAPShopItem[] shopItems )
	{
		// The items are stored before the state switches, since the next OnGUI pass reads them.
		m_iapShopItems = shopItems;
		m_displayState = ShopTestGUIDisplayState.InAppPurchase;
	}
}
