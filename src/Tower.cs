using UnityEngine;
using System.Collections;

[System.Serializable]
public class Tower : MonoBehaviour
{	
	/* -------------------------------- TOWER PROPERTIES -------------------------------- */
	
	/*
	 * The icon button for this tower.
	 */
	public UIButton m_towerIcon;
	
	/*
	 * The name of the tower.
	 */
	public string m_towerName = "Tower";
	
	/*
	 * The tower type.
	 */
	public TowerType m_towerType = TowerType.Comm;
	
	/*
	 * Defines how this tower acquires targets.
	 */
	public TowerTargetingType m_towerTargetingType = TowerTargetingType.Targeted;
	
	/*
	 * Defines the altitude at which this tower can acquire targets.
	 */
	public TowerAttackAltitude m_towerAttackAltitude = TowerAttackAltitude.Ground;
	
	/*
	 * Whether the horizontal pivot can also pivot vertically.
	 * 
	 * If false, the tower will keep its horizontal pivot at
	 * a 0-degree tilt in the x axis at all times. Otherwise,
	 * the tower will adjust its x-tilt as it rotates so
	 * that its horizontal pivot is always looking at its
	 * current target.
	 * 
	 * Has no effect if the tower does not have a
	 * vertical pivot.
	 */
	public bool m_allowVerticalPivot = true;
	
	/*
	 * The weapon type, which will be selected based on the
	 * object type assigned to the tower.
	 */
	[HideInInspector]
	public WeaponType m_weaponType;
	
	/*
	 * The level of the tower. Each upgrade increments the
	 * tower's level.
	 */
	public int m_towerLevel = 1;
	
	private int m_firingPointIndex = 0;
	
	/*
	 * Indicates whether the tower is currently active.
	 * 
	 * Towers are currently active unless they are scheduled
	 * for upgrade or destruction.
	 */
	[HideInInspector]
	public bool m_isTowerActive = false;
	
	/*
	 * How many times this particular tower has killed a
	 * creep.
	 */
	[HideInInspector]
	public float m_killCount = 0;
	
	/*
	 * How many resources are required to build this tower.
	 */
	public int m_resourceCost = 10;
	
	/*
	 * How much damage this tower inflicts on a single
	 * target.
	 */
	public float m_damage = 1;
	
	/*
	 * How close a targetable creep must be to this tower
	 * in order to be attacked.
	 */
	public float m_range = 10;
	
	/*
	 * How long the tower must wait in between launching
	 * consecutive attacks.
	 */
	public float m_cooldown = 2.5f;
	
	/*
	 * The parent object of this tower's firing points.
	 */
	public Transform m_firingPoints;
	
	/*
	 * Whether this tower can fire on all of its firing points
	 * at one.
	 */
	public bool m_simultaneousFiring = false;
	
	/*
	 * The prefab for this tower's yellow muzzle flash.
	 */
	public Transform m_muzzleFlashYellowPrefab;
	
	/*
	 * The prefab for this tower's red muzzle flash.
	 */
	public Transform m_muzzleFlashRedPrefab;
	
	/*
	 * The offset for the muzzle flash prefab.
	 */
	public Vector3 m_muzzleFlashOffset;
	
	/*
	 * The gun tower's laser sight.
	 */
	public GunLaserSight m_gunLaserSight;
	
	private float m_upgradeCost;
	
	/*
	 * Whether the target reevalutation speed will be
	 * overridden with the specified custom value.
	 */
	public bool m_customRetargetDelayEnabled = false;
	
	/*
	 * If enabled, overrides the default way of calculating
	 * the time at which the tower can target a new creep.
	 */
	public float m_customRetargetDelay;

	/*
	 * The radius of a splash weapon, starting from the
	 * point where the attack strikes target.
	 */
	public float m_splashRadius = 0;

	/*
	 * The percent by which a slow tower reduces the speed
	 * of effected enemies.
	 */
	public float m_slowFactor = 0.5f;

	/*
	 * The number of seconds that a creep launched by a slow
	 * tower remains slowed.
	 */
	public float m_slowDuration = 0;

	/*
	 * Defines how the slow type affects creep speed.
	 */
	public SlowEffectType m_slowType = SlowEffectType.None;
	
	/*
	 * How many times the damage over time effect is applied.
	 */
	public int m_damageOverTimeTicks = 0;
	
	/*
	 * The number of seconds between ticks of the damage
	 * over time effect.
	 */
	public float m_damageOverTimeTickInterval = 0;
	
	/*
	 * The damage applied by the damage over time effect.
	 */
	public float m_damageOverTimeTickDamage = 1;
	
	/*
	 * The type of damage over time effect for this tower,
	 * if any.
	 */
	public DamageOverTimeEffectType m_damageOverTimeType = DamageOverTimeEffectType.None;
	
	/*
	 * The arc lightning mesh object, if the tower uses one.
	 */
	public Tower m_secondaryTowerPrefab = null;
	
	private Tower m_secondaryTower = null;
	
	
	
	/* -------------------------------- TOWER FLAGS -------------------------------- */
	
	/*
	 * Defines whether this tower is one of its placeholder objects.
	 */
	public bool m_isCommTower = false;
	public bool m_isDisruptionTower = false;
	public bool m_isFlameTower = false;
	public bool m_isGunTower = false;
	public bool m_isHoldingTower = false;
	public bool m_isMortarTower = false;
	public bool m_isReapingTower = false;
	public bool m_isRocketTower = false;
	public bool m_isSkywatchTower = false;
	
	
	
	/* -------------------------------- ADJUSTED PROPERTIES -------------------------------- */
	
	/*
	 * Tower stats may need to change according to a variety
	 * of factors: tier one skill points, kill count,
	 * comm tower bonus, and so on. In those cases, the
	 * tower will store an adjusted value here so that the base
	 * property is preserved.
	 */
	[HideInInspector]
	public float m_adjustedDamage;
	[HideInInspector]
	public float m_adjustedRange;
	[HideInInspector]
	public float m_adjustedCooldown;
	[HideInInspector]
	public float m_adjustedSplashRadius;
	[HideInInspector]
	public float m_adjustedSlowFactor;
	[HideInInspector]
	public float m_adjustedSlowDuration;
	[HideInInspector]
	public int m_adjustedDamageOverTimeTicks;
	[HideInInspector]
	public float m_adjustedDamageOverTimeTickInterval;
	[HideInInspector]
	public float m_adjustedDamageOverTimeTickDamage;
	[HideInInspector]
	public float m_adjustedUpgradeCost;
	
	
	/* -------------------------------- TOWER-SPECIFIC PROPERTIES -------------------------------- */

	/* Tech Skill Properties */
	
	// -- Shared Tech Properties --
	
	[HideInInspector]
	public int m_tierOneTechPoints;
	[HideInInspector]
	public int m_tierTwoTechPoints;
	[HideInInspector]
	public int m_tierThreeTechPoints;
	
	[HideInInspector]
	public float m_adjustedGunDamageAgainstFire;
	[HideInInspector]
	public float m_adjustedGunDamageAgainstBoss;
	[HideInInspector]
	public float m_adjustedGunDamageAgainstBossOnFire;
	
	[HideInInspector]
	public float m_tierOneTechFactor;
	[HideInInspector]
	public float m_tierTwoTechFactor;
	[HideInInspector]
	public float m_tierThreeTechFactor;
	
	// Comm Tech System Properties
	public static float s_commTechSpeedBonusPerPoint = 0.10f;
	public static float s_commTechResourceBonusPerPoint = 0.20f;
	public static float s_commTechDamageBonus = 0.20f;
	
	// Disruption Tech System Properties
	public static float s_disruptionTechUnstableChancePerPoint = 0.05f;
	public static float s_disruptionTechUnstableRangeBoost = 0.5f; // 150%
	public static float s_disruptionTechSlowDurationPerPoint = 0.08f;
	
	// Flame Tech System Properties
	public static float s_flameTechTierOneFireDamagePerPoint = 0.20f;
	public static float s_flameTechBonusTicksPerPoint = 0.1f;
	public static float s_flameTechTierThreeTickDamageBonus = 0.2f;
	public static float s_flameTechTierThreeFireDamageBonus = 0.2f;
	public static int s_flameTechTierThreeMaxBonusCreeps = 4;
	
	// Gun Tech System Properties
	public static float s_gunTechExplosiveDamagePerPoint = 0.20f;
	public static float s_gunTechBossDamagePerPoint = 0.15f;
	public static float s_gunTechMinimumCooldownPercent = 0.5f;
	public static float s_gunTechCooldownReductionPerSecond = 0.04f;
	
	// Holding Tech System Properties
	public static float s_holdingTechCostReductionPerPoint = 2.0f;
	public static float s_holdingTechSlowFactorPerPoint = 0.08f;
	public static float s_holdingTechDamageBonus = 0.20f;
	
	// Mortar Tech System Properties
	public static float s_mortarTechCostReductionPerPoint = 0.04f;
	public static float s_mortarTechDamageBonusPerPoint = 0.13f;
	public static float s_mortarTechBossDamageBonus = 0.75f;
	
	// Reaping Tech System Properties
	public static float s_reapingTechMegaBoltChancePerPoint = 0.06f;
	public static float s_reapingTechMegaBoltDamageBonus = 1.0f;
	public static float s_reapingTechScalingBonusPerPoint = 0.2f;
	public static float s_reapingTechLowHPThreshold = 0.35f;
	public static float s_reapingTechLowHPDamageBonus = 1.50f;
	
	// Rocket Tech System Properties
	public static float s_rocketTechBonusDamagePerWorldUnitPerPoint = 0.008f;
	public static float s_rocketTechMaxBonusDamageFromTravelDistance = 0.40f;
	public static float s_rocketTechCooldownReductionPerPoint = 0.04f;
	public static float s_rocketTechStunDurationPerTowerLevel = 0.30f;
	
	// Skywatch Tech System Properties
	public static float s_skywatchTechDamageBonusPerPoint = 0.1f;
	public static float s_skywatchTechRangeBonusPerPoint = 0.07f;
	public static float s_skywatchTechChargingBonusPerSecond = 0.125f;
	public static float s_skywatchTechMaxChargeTime = 8;
	public static float s_skywatchTechMediumLaserTime = s_skywatchTechMaxChargeTime * 0.40f;
	public static float s_skywatchTechHighLaserTime = s_skywatchTechMaxChargeTime * 0.80f;
	
	/* Otherwise Unique Properties */
	
	// Comm Tower
	[HideInInspector]
	public float m_bonusDamagePercentFromCommTower = 0;
	
	// Reaping Tower
	public float m_bonusDamagePerKill;
	public int m_maxBonusKills = 20;
	private float m_bonusDamageFromKills = 0;
	
	// Skywatch Tower
	private float m_bonusDamageFromLinkedLasers = 0;
	[HideInInspector]
	public float m_skywatchChargeStartTime;
	
	// Shared Properties
	public float m_resourceGainBonus; // Comm towers: starts at 0, adjusted with tier two tech points
	[HideInInspector]
	public float m_targetColliderPadding;
	[HideInInspector]
	public float m_timeTargetAcquired = 0;
	private float m_cooldownReductionFromFrenziedFire = 0;
	private float m_minimumCooldownAllowedFromFrenziedFire;

	
	
	
	/* -------------------------------- OTHER SETTINGS -------------------------------- */
	
	/*
	 * The particle emitters that should turn on when this tower
	 * acquires a new target.
	 *
	 * If none are assigned, nothing will happen.
	 */
	public ParticleEmitter[] m_targetingEmitters;
	
	/* 
	 * The object spawned by LaunchTowerAttack.
	 */
	public Transform m_towerAttackPrefab;
	public Transform m_towerAttackPrefabTwo;
	public Transform m_towerAttackPrefabThree;
	
	/*
	 * The last time this tower attacked.
	 */
	[HideInInspector]
	public float m_lastAttackTime = float.NegativeInfinity;
	
	/*
	 * The layers that this tower can attack, represented
	 * by an integer mask.
	 * 
	 * This tower can hit targets on any of the assigned
	 * layers.
	 */
	[HideInInspector]
	public int m_altitudeLayerMask = 0;
	
	private float m_targetScanInterval = 0.5f; // seconds
	private float m_nextTargetScanTime = 0;
	
	private static float s_gunCooldownCheckInterval  = 0.33f;
	private float m_nextGunCooldownCheckTime = 0;
	
	/*
	 * Whether the tower is animated, in which case it has
	 * to rotate its horizontal and vertical pivots
	 * whenever its target changes.
	 */
	public bool m_isAnimated = true;

	/* The following objects affect the actual rendering of the tower.
	 * 
	 * The horizontal pivot object rotates the tower along the x-z plane.
	 * The vertical pivot object tilts the tower in the y direction.
	 */
	public Transform m_horizontalPivot;
	public Transform m_verticalPivot;
	public AudioClip m_firingSoundEffect;
	public bool m_loopFiringSound;
	public float m_firingSoundRange = 10;
	
	/* Particle effects for player-visible events. */
	public Transform m_buildSoundPrefab;
	public Tower m_upgradePrefab;
	public Transform m_upgradeSmokePrefab;
	public Transform m_fastUpgradeSmokePrefab; // Effect is backwards but plays unmodified
	
	public Transform m_spiralEffectPrefab;
	public Transform m_buildEffect;
	public ReapingCircle m_reapingCircle;
	
	/*
	 * When this tower attacks, it will send that attack
	 * towards whatever creep is stored here.
	 */
	[HideInInspector]
	public Transform m_target = null;
	
	/*
	 * The percent of resources that the player can
	 * get back by selling this tower. Resources that
	 * are passed along on upgrade don't count towards
	 * this total.
	 */
	public float m_saleSalvageRatio = 0.5f; // Equal to the default backwards compatible value
	
	private int m_fullSaleValue;
	private int m_salvageableSaleValue;
	private Vector3 m_targetVector = new Vector3();
	
	private Transform m_targetingCenter;
	
	private float m_retargetDelay;
	
	private VectorLine m_rangeIndicator;
	private Transform m_rangeIndicatorTransform;
	
	private Camera m_camera;
	private Vector3 m_lastCameraPosition;
	private Quaternion m_lastCameraRotation;
	
	private bool m_isSelected = false;
	
	private int i;
	private int j;

	private Transform m_transform;
	private GameControl m_gameControl;
	private GameObject m_baseCopy;
	
	private Transform[] m_firingPointsArray;
	private Transform[] m_muzzleFlashYellowArray;
	private Transform[] m_muzzleFlashRedArray;
	private bool m_showMuzzleFlash;
	
	private GameObject towerPlatform;
	
	private AudioManager m_audioManager;
	private int m_audioManagerClipIndex;
	
	private Color[] m_normalFlameColors;
	private Color[] m_multiHitFlameColors;
	
	private bool m_canShowMultiHitFlames;
	private ParticleAnimator m_particleAnimator;
	
	public virtual void Initialize(int investedResources, int killCount)
	{	
		m_gameControl = GameControl.GetGameControlInstance();
		m_transform = transform;
		m_killCount = killCount;
		
		// Default values
		m_bonusDamageFromKills = 0;
		m_bonusDamagePercentFromCommTower = 0;
		m_bonusDamageFromLinkedLasers = 0;
		m_timeTargetAcquired = 0;
		m_cooldownReductionFromFrenziedFire = 0;
		
		// Cached before any adjustment, and copied into m_adjustedUpgradeCost further down.
		m_upgradeCost = (m_upgradePrefab != null) ? m_upgradePrefab.m_resourceCost : 0;
		
		// Tech points and factors must be set before the Adjust calls below read them.
		InitializeTieredUpgrades();
		
		AdjustDamage();
		AdjustRange();
		AdjustCooldown();
		AdjustSplashRadius();
		AdjustSlowFactor();
		AdjustSlowDuration();
		AdjustDamageOverTimeTickDamage();
		AdjustDamageOverTimeTicks();
		
		m_adjustedDamageOverTimeTickInterval = m_damageOverTimeTickInterval;
		
		// Upgrade cost is not adjusted right now
		m_adjustedUpgradeCost = m_upgradeCost;
		
		m_fullSaleValue = investedResources;
		// Example: 25 invested at a 0.5 ratio rounds to 13 (Mathf.Round rounds halves to even, so
		// 12.5 gives 12).
		m_salvageableSaleValue = (int)Mathf.Round(m_fullSaleValue * m_saleSalvageRatio);
		
		if (m_customRetargetDelayEnabled)
		{
			// A custom delay is capped at the cooldown, so the tower never holds a target longer
			// than one attack interval because of it.
			m_retargetDelay = Mathf.Min(m_customRetargetDelay, m_adjustedCooldown);
		}
		else
		{
			// The default allows a retarget halfway through each cooldown. Example: a 2.5 s
			// cooldown gives 1.25 s.
			m_retargetDelay = m_adjustedCooldown / 2.0f;
		}
		
		// The base copy is made here, while the original base is still present, so an upgrade can
		// later swap to it.
		CreateBaseCopy();
		if (m_isDisruptionTower && m_tierThreeTechPoints != 0)
		{
			// The arc lightning child only exists with tier three disruption tech. The links in
			// CheckForCommTowers and SetTowerActive reach it through m_secondaryTower.
			m_secondaryTower = CreateArcLightning();
		}
		else if (m_isSkywatchTower && m_tierThreeTechPoints != 0)
		{
			m_skywatchChargeStartTime = Time.fixedTime;
		}
		else if (m_isGunTower && m_tierThreeTechPoints != 0)
		{
			m_nextGunCooldownCheckTime = Time.fixedTime;
		}
		else if (m_isReapingTower)
		{
			m_reapingCircle.Initialize((int)m_killCount, m_maxBonusKills, m_tierTwoTechPoints != 0);
		}
		
		// Yellow is the only flash prefab checked; the red array is filled whenever this is true,
		// so both prefabs must be set together.
		m_showMuzzleFlash = (m_muzzleFlashYellowPrefab == null) ? false : true;
		
		// Sound clip assignment
		m_audioManager = m_gameControl.m_audioManager;
		// Looping sounds use a shared clip slot, while one-shots go through the throttled index
		// checked in LaunchAttackFromPoint.
		m_audioManagerClipIndex = (m_loopFiringSound) ? 
			m_audioManager.GetIndexForSharedClip(m_firingSoundEffect)
			: m_audioManager.GetIndexForThrottledClip(m_firingSoundEffect);
	
		// Tier Two and Tier Three Upgrade Effects
		if (m_isHoldingTower && m_tierTwoTechPoints != 0)
		{
			m_towerAttackPrefab = m_towerAttackPrefabTwo;
		}
		else if (m_isDisruptionTower && m_tierTwoTechPoints != 0)
		{
			m_towerAttackPrefab = m_towerAttackPrefabTwo;
		}
		else if (m_isMortarTower && m_tierTwoTechPoints != 0)
		{
			m_towerAttackPrefab = m_towerAttackPrefabTwo;
		}
		else if (m_isRocketTower && m_tierOneTechPoints != 0)
		{
			m_towerAttackPrefab = m_towerAttackPrefabTwo;
		}
		
		if (m_isFlameTower)
		{
			m_canShowMultiHitFlames = true;
			m_particleAnimator = (ParticleAnimator)GetComponentInChildren(typeof(ParticleAnimator));
			
			// Tier one recolors the flame particles.
			if (m_tierOneTechPoints != 0)
			{
				Color[] colorLevels = m_particleAnimator.colorAnimation;
				
				colorLevels[1] = new Color(0f, 0.149f, 1.0f, 0.706f);
				colorLevels[2] = new Color(0f, 0.867f, 1.0f, 0.592f);
				
				m_particleAnimator.colorAnimation = colorLevels;
			}
			
			// The colors captured here already include any tier one recolor.
			if (m_tierThreeTechPoints != 0)
			{
				m_normalFlameColors = m_particleAnimator.colorAnimation;
				m_multiHitFlameColors = new Color[5];

				m_multiHitFlameColors[0] = m_normalFlameColors[0];
				m_multiHitFlameColors[1] = m_normalFlameColors[1];
				m_multiHitFlameColors[2] = m_normalFlameColors[2];
				m_multiHitFlameColors[3] = new Color(1f, 0.902f, 0.902f, 0.659f);
				m_multiHitFlameColors[4] = new Color(1f, 0f, 0f, 0.694f);
			}
		}
	}

	public virtual Tower CreateArcLightning()
	{
		// The secondary tower is initialized with nothing invested and no kills, then given this
		// tower's base range so its own range adjustments apply to the same number.
		Tower arcLightning = (Tower)Instantiate(m_secondaryTowerPrefab, m_transform.position, m_transform.rotation);
		arcLightning.Initialize(0, 0);
		arcLightning.m_range = m_range;
		arcLightning.AdjustRange();
		arcLightning.transform.parent = m_transform;
		
		return arcLightning;
	}
	
	public virtual bool IsMortarFoundryActive()
	{
		GameControl gameControl = GameControl.GetGameControlInstance();
		return (TowerType.Mortar == m_towerType && gameControl.m_mortarTechFoundryAllowed) ?
			gameControl.IsMortarTowerAdjacent() : false;
	}
	
	public virtual float GetResourceCost()
	{
		// The foundry discount is a fraction of the cost, and the result is rounded. Example: 10
		// with a 0.25 reduction gives 7.5, rounded to 8.
		return (IsMortarFoundryActive()) ? 
			Mathf.Round(
				m_resourceCost - (m_resourceCost * GameControl.GetGameControlInstance().m_mortarTechFoundryCostReduction)
				) : Mathf.Round((float)m_resourceCost);
	}
	
	public virtual float GetUpgradeCost()
	{
		return (null != m_upgradePrefab) ? 
			(!IsMortarFoundryActive()) ? Mathf.Round(m_adjustedUpgradeCost) 
				: Mathf.Round(m_adjustedUpgradeCost 
				- (m_adjustedUpgradeCost * GameControl.GetGameControlInstance().m_mortarTechFoundryCostReduction)) : 0;
	}
	
	/// <summary>
	/// Runs for 0.3 s in multi-hit colors and then waits 0.2 s. During that 0.2 s a new call can
	/// start and take over the colors, so the normal colors come back only if no newer flash has
	/// begun.
	/// </summary>
	public virtual IEnumerator ShowMultiHitFlames()
	{
		if (!m_canShowMultiHitFlames)
			yield break;
		
		m_canShowMultiHitFlames = false;
		m_particleAnimator.colorAnimation = m_multiHitFlameColors;
		yield return new WaitForSeconds(0.3f);
		m_canShowMultiHitFlames = true;
		yield return new WaitForSeconds(0.2f);
		if (m_canShowMultiHitFlames)
			m_particleAnimator.colorAnimation = m_normalFlameColors;
	}
	
	// Use this for initialization
	public virtual void Start()
	{	
		m_weaponType = GetWeaponType();
		m_altitudeLayerMask = GetAltitudeLayerMask();
		
		SetFiringPoints(m_firingPoints);
		
		if (m_towerAttackPrefab == null)
		{
			Debug.Log("m_towerAttackPrefab for tower is unassigned");
		}
		
		if (m_buildEffect != null)
		{
			BoxCollider collider = gameObject.GetComponent("BoxCollider") as BoxCollider;
			// Puts the build effect at the bottom face of the BoxCollider, which Start expects
			// whenever m_buildEffect is set.
			Vector3 buildEffectOffset = new Vector3(0.0f, collider.center.y - collider.size.y / 2.0f, 0.0f);
			Instantiate(m_buildEffect, transform.position + buildEffectOffset, Quaternion.identity);
		}
		
		if (m_firingSoundEffect != null)
		{
			if (audio == null)
			{
				gameObject.AddComponent(typeof(AudioSource));
			}
			
			audio.playOnAwake = false;
			audio.loop = m_loopFiringSound;
			audio.minDistance = m_firingSoundRange;
			audio.clip = m_firingSoundEffect;
		}
		
		m_camera = Camera.main;
		// Stored field by field as a snapshot of the camera, for UpdateRangeIndicator to compare
		// against.
		m_lastCameraPosition = new Vector3(m_camera.transform.position.x,
													   m_camera.transform.position.y,
													   m_camera.transform.position.z);
		m_lastCameraRotation = new Quaternion(m_camera.transform.rotation.x,
				  m_camera.transform.rotation.y,
				  m_camera.transform.rotation.z,
				  m_camera.transform.rotation.w);
	}
	
	public virtual void AddToPathing()
	{
		m_gameControl.TowerBuilt(this, m_transform.position);
	}
	
	public virtual void InitializeTieredUpgrades()
	{
		m_tierOneTechPoints = m_gameControl.GetTechLevel(m_towerType, 0);
		m_tierTwoTechPoints = m_gameControl.GetTechLevel(m_towerType, 1);
		m_tierThreeTechPoints = m_gameControl.GetTechLevel(m_towerType, 2);
		
		switch (m_towerType)
		{
			case TowerType.Comm:
				InitializeCommTechUpgrades();
				break;
			case TowerType.Disruption:
				InitializeDisruptionTechUpgrades();
				break;
			case TowerType.Flame:
				InitializeFlameTechUpgrades();
				break;
			case TowerType.Gun:
				InitializeGunTechUpgrades();
				break;
			case TowerType.Holding:
				InitializeHoldingTechUpgrades();
				break;
			case TowerType.Mortar:
				InitializeMortarTechUpgrades();
				break;
			case TowerType.Reaping:
				InitializeReapingTechUpgrades();
				break;
			case TowerType.Rocket:
				InitializeRocketTechUpgrades();
				break;
			case TowerType.Skywatch:
				InitializeSkywatchTechUpgrades();
				break;
		}
	}
	
	public virtual void InitializeCommTechUpgrades()
	{
		m_tierOneTechFactor = m_tierOneTechPoints * s_commTechSpeedBonusPerPoint;
		m_tierTwoTechFactor = m_tierTwoTechPoints * s_commTechResourceBonusPerPoint;
		m_tierThreeTechFactor = s_commTechDamageBonus;
		
		// Tier two adds to the inspector value. Example: 0 with two points (factor 0.4) becomes 0.4.
		m_resourceGainBonus += m_tierTwoTechFactor;
	}
	
	public virtual void InitializeDisruptionTechUpgrades()
	{
		m_tierOneTechFactor = m_tierOneTechPoints * s_disruptionTechUnstableChancePerPoint;
		m_tierTwoTechFactor = m_tierTwoTechPoints * s_disruptionTechSlowDurationPerPoint;
	}
	
	public virtual void InitializeFlameTechUpgrades()
	{
		m_tierOneTechFactor = m_tierOneTechPoints * s_flameTechTierOneFireDamagePerPoint;
		m_tierTwoTechFactor = m_tierTwoTechPoints * s_flameTechBonusTicksPerPoint;
	}
	
	public virtual void InitializeGunTechUpgrades()
	{
		m_tierOneTechFactor = m_tierOneTechPoints * s_gunTechExplosiveDamagePerPoint;
		m_tierTwoTechFactor = m_tierTwoTechPoints * s_gunTechBossDamagePerPoint;
		// The frenzied-fire floor is half the base cooldown. Example: 2.5 gives 1.25.
		m_minimumCooldownAllowedFromFrenziedFire = m_cooldown * s_gunTechMinimumCooldownPercent;
	}
	
	public virtual void InitializeHoldingTechUpgrades()
	{
		m_tierOneTechFactor = m_tierOneTechPoints * s_holdingTechCostReductionPerPoint;
		m_tierTwoTechFactor = m_tierTwoTechPoints * s_holdingTechSlowFactorPerPoint;
	}
	
	public virtual void InitializeMortarTechUpgrades()
	{
		m_tierOneTechFactor = m_tierOneTechPoints * s_mortarTechCostReductionPerPoint;
		m_tierTwoTechFactor = m_tierTwoTechPoints * s_mortarTechDamageBonusPerPoint;
	}
	
	public virtual void InitializeReapingTechUpgrades()
	{
		m_tierOneTechFactor = m_tierOneTechPoints * s_reapingTechMegaBoltChancePerPoint;
		m_tierTwoTechFactor = m_tierTwoTechPoints * s_reapingTechScalingBonusPerPoint;
		
		if (m_tierTwoTechPoints != 0)
		{
			// The cap must be taken before m_bonusDamagePerKill is raised on the next line.
			float maxBonusDamageFromKills = m_bonusDamagePerKill * m_maxBonusKills;
			
			// Tier two raises damage per kill but keeps the old total bonus cap by lowering the
			// kill count needed. Example: 0.05 per kill and 20 kills cap at 1.0; with a factor of
			// 0.4 the per-kill value is 0.07 and the cap becomes ceil(1.0 / 0.07) = 15 kills.
			m_bonusDamagePerKill += m_bonusDamagePerKill * m_tierTwoTechFactor;
			m_maxBonusKills = (int)Mathf.Ceil(maxBonusDamageFromKills / m_bonusDamagePerKill);
		}
	}
	
	public virtual void InitializeRocketTechUpgrades()
	{
		m_tierOneTechFactor = m_tierOneTechPoints * s_rocketTechBonusDamagePerWorldUnitPerPoint;
		m_tierTwoTechFactor = m_tierTwoTechPoints * s_rocketTechCooldownReductionPerPoint;
		
		if (m_tierThreeTechPoints != 0)
		{
			m_slowFactor = 0.0f;
			m_slowDuration = m_towerLevel * s_rocketTechStunDurationPerTowerLevel;
			m_slowType = SlowEffectType.RocketStun;
		}
	}
	
	public virtual void InitializeSkywatchTechUpgrades()
	{
		m_tierOneTechFactor = m_tierOneTechPoints * s_skywatchTechDamageBonusPerPoint;
		m_tierTwoTechFactor = m_tierTwoTechPoints * s_skywatchTechRangeBonusPerPoint;
	}
	
	public virtual void AdjustDamage()
	{
		// Reaping tower damage adjustment
		if (m_bonusDamagePerKill > 0)
		{
			// Kill bonus is a fraction of base damage per kill, capped at m_maxBonusKills.
			// Example: 0.05 per kill, 30 kills, cap 20 gives +1.0, so damage doubles.
			m_bonusDamageFromKills = m_bonusDamagePerKill 
				* Mathf.Min(m_killCount, (float)m_maxBonusKills) ;
		}
		
		// Damage adjustment for all towers
		m_adjustedDamage = m_damage  + (m_damage * m_bonusDamageFromKills)
			+ (m_damage * m_bonusDamagePercentFromCommTower);
		
		// Calculating tier one tech bonuses; use the adjusted damage before other bonuses
		if (m_isSkywatchTower && m_tierOneTechPoints != 0)
		{
			m_adjustedDamage += m_adjustedDamage * m_bonusDamageFromLinkedLasers;
		}
		else if (m_isFlameTower && m_tierOneTechPoints != 0)
		{
			m_adjustedDamage += m_adjustedDamage * m_tierOneTechFactor;
		}
		else if (m_isMortarTower && m_tierTwoTechPoints != 0)
		{
			m_adjustedDamage += m_adjustedDamage * m_tierTwoTechFactor;
		}
		else if (m_isGunTower)
		{	
			// Calculate damage against fire and boss bonuses for the gun tower
			float ifBossDamageBonusAddition = m_adjustedDamage * m_tierTwoTechFactor;
			float againstFireDamageBonusAddition = m_adjustedDamage * m_tierOneTechFactor;
			
			m_adjustedGunDamageAgainstFire = m_adjustedDamage + againstFireDamageBonusAddition;
			m_adjustedGunDamageAgainstBoss = m_adjustedDamage + ifBossDamageBonusAddition;
			
			m_adjustedGunDamageAgainstBossOnFire = m_adjustedGunDamageAgainstBoss + againstFireDamageBonusAddition;
		}
	}
	
	public virtual void AdjustRange()
	{
		m_adjustedRange = m_range;
		
		// Tier two tech bonuses, must come after everything else
		if (m_isSkywatchTower && m_tierTwoTechPoints != 0)
		{
			m_adjustedRange += m_adjustedRange * m_tierTwoTechFactor;
		}
	}
	
	public virtual void AdjustCooldown()
	{
		m_adjustedCooldown = m_cooldown;
		
		if (m_isGunTower && m_tierThreeTechPoints != 0) // Frenzied fire adjustment
		{
			// The cooldown shrinks with time on the current target, but never below the floor.
			// Example: 2.5 base, 1.25 floor and 0.4 reduction give 2.1.
			m_adjustedCooldown = Mathf.Max(
				m_minimumCooldownAllowedFromFrenziedFire,
				m_adjustedCooldown - m_cooldownReductionFromFrenziedFire
				);
		}
		else if (m_isRocketTower && m_tierTwoTechPoints != 0) // Faster cooldown adjustment
		{
			// Example: 2.5 s with a factor of 0.12 gives 2.2 s.
			m_adjustedCooldown -= m_adjustedCooldown * m_tierTwoTechFactor;
		}
	}

	public virtual void AdjustSplashRadius()
	{
		m_adjustedSplashRadius = m_splashRadius;
	}
	
	public virtual void AdjustSlowFactor()
	{
		m_adjustedSlowFactor = m_slowFactor;
		
		if (m_isHoldingTower && m_tierTwoTechPoints > 0)
		{
			// A lower slow factor here comes from tier two. Example: 0.5 with a 0.16 factor gives
			// 0.42.
			m_adjustedSlowFactor -= m_adjustedSlowFactor * m_tierTwoTechFactor;
		}
	}
	
	public virtual void AdjustSlowDuration()
	{
		m_adjustedSlowDuration = m_slowDuration;
		
		if (m_isDisruptionTower && m_tierTwoTechPoints > 0)
		{
			m_adjustedSlowDuration += m_adjustedSlowDuration * m_tierTwoTechFactor;
		}
	}
	
	public virtual void AdjustDamageOverTimeTickDamage()
	{
		m_adjustedDamageOverTimeTickDamage = m_damageOverTimeTickDamage;
	}
	
	public virtual void AdjustDamageOverTimeTicks()
	{
		m_adjustedDamageOverTimeTicks = m_damageOverTimeTicks;
		
		if (m_isFlameTower && m_tierTwoTechPoints > 0)
		{
			// The cast to int drops the fraction. Example: 5 ticks with a 0.3 factor give 6.5,
			// which becomes 6.
			m_adjustedDamageOverTimeTicks = (int)(m_adjustedDamageOverTimeTicks + m_adjustedDamageOverTimeTicks * m_tierTwoTechFactor);
		}
	}
	
	public virtual void CheckForCommTowers()
	{	
		// The comm bonus needs at least one comm tier three point.
		if (m_gameControl.GetTechLevel(TowerType.Comm, 2) == 0)
			return;
		
		if (null != m_secondaryTower)
		{
			m_secondaryTower.CheckForCommTowers();
		}
		
		Tower nearbyCommTower = m_gameControl.GetNearbyCommTower(transform.position, false, this);
		if (null == nearbyCommTower)
			return;
		
		// The spiral plays only when this tower had no comm bonus before, so it is not repeated on
		// later checks.
		if (GameControl.FloatsEqual(0f, m_bonusDamagePercentFromCommTower))
		{
			PlaySpiralEffect();
		}
		
		m_bonusDamagePercentFromCommTower = nearbyCommTower.m_tierThreeTechFactor;
		AdjustDamage();
	}
	
	public virtual void UpdateLinkedLaserBonus(bool isLinked)
	{
		if (isLinked)
			m_bonusDamageFromLinkedLasers = m_tierOneTechFactor;
		else
			m_bonusDamageFromLinkedLasers = 0;
		
		AdjustDamage();
	}
	
	public virtual void SetFiringPoints(Transform firingPoints)
	{
		m_firingPointsArray = new Transform[firingPoints.childCount];
		if (m_showMuzzleFlash)
		{
			m_muzzleFlashYellowArray = new Transform[firingPoints.childCount];
			m_muzzleFlashRedArray = new Transform[firingPoints.childCount];
		}
		i = 0;
		foreach (Transform firingPoint in firingPoints)
		{
			if (m_showMuzzleFlash)
			{
				m_muzzleFlashYellowArray[i] = (Transform)Instantiate(m_muzzleFlashYellowPrefab,
								 firingPoint.transform.position + m_muzzleFlashOffset, 
								 m_muzzleFlashYellowPrefab.transform.rotation);
				m_muzzleFlashYellowArray[i].parent = firingPoint;
				m_muzzleFlashYellowArray[i].renderer.enabled = false;
				
				m_muzzleFlashRedArray[i] = (Transform)Instantiate(m_muzzleFlashRedPrefab,
								 firingPoint.transform.position + m_muzzleFlashOffset, 
								 m_muzzleFlashRedPrefab.transform.rotation);
				m_muzzleFlashRedArray[i].parent = firingPoint;
				m_muzzleFlashRedArray[i].renderer.enabled = false;
			}
			
			m_firingPointsArray[i++] = firingPoint;
		}
	}
	
	public virtual int GetAltitudeLayerMask()
	{	
		return (m_towerAttackAltitude == TowerAttackAltitude.Air)
			? GameControl._maskCreepCollidersAir
			: (m_towerAttackAltitude == TowerAttackAltitude.Ground)
				? GameControl._maskCreepCollidersGround
				: GameControl._maskCreepCollidersBoth;
	}
	
	public virtual WeaponType GetWeaponType()
	{
		return (WeaponType) 
			((null != m_towerAttackPrefab.GetComponent<Beam>()) 		? 0 :
			((null != m_towerAttackPrefab.GetComponent<Missile>()) 		? 1 :
			((null != m_towerAttackPrefab.GetComponent<Projectile>()) 	? 2 :
			((null != m_towerAttackPrefab.GetComponent<Shockwave>())	? 3 : 
			((null != m_towerAttackPrefab.GetComponent<LineEffect>())	? 4 :
			((null != m_towerAttackPrefab.GetComponent<InstantDamage>()) ? 5 : 6))))));
	}
	
	// Cycles through the firing points array and returns one to the client
	public virtual Transform GetFiringPoint()
	{
		// Assumes at least one firing point. The index wraps to 0 after the last point.
		Transform firingPoint = m_firingPointsArray[m_firingPointIndex++];
		if (m_firingPointIndex == m_firingPointsArray.Length)
		{
			m_firingPointIndex = 0;
		}
		return firingPoint;
	}
	
	// Cycles through the firing points array and returns an index
	// Used to get muzzle flash objects
	public virtual int GetFiringIndex()
	{
		int firingIndex = m_firingPointIndex;
		
		m_firingPointIndex++;
		if (m_firingPointIndex == m_firingPointsArray.Length)
		{
			m_firingPointIndex = 0;
		}
		return firingIndex;
	}
	
	public virtual void CreateBaseCopy()
	{
		Transform baseTransform = transform.Find("base");
		m_baseCopy = (GameObject)Instantiate(baseTransform.gameObject, 
			baseTransform.position, baseTransform.rotation);
		m_baseCopy.transform.parent = transform;
		m_baseCopy.SetActiveRecursively(false);
	}
	
	public virtual void ActivateBaseCopy()
	{
		m_baseCopy.SetActiveRecursively(true);
		GameObject baseToBeHidden = transform.Find("base").gameObject;
		baseToBeHidden.SetActiveRecursively(false);
	}
	
	public virtual void FixedUpdate()
	{
		if (!m_isTowerActive)
			return;
		
		if (m_towerTargetingType == TowerTargetingType.Targeted)
		{
			TargetedTowerUpdate();
		}
		else if (m_towerTargetingType == TowerTargetingType.RadiusEffect)
		{
			RadiusEffectTowerUpdate();
		}
	}
	
	public virtual void Update()
	{
		if (!m_isTowerActive)
			return;
		
		if (null != m_rangeIndicator && m_rangeIndicator.vectorObject.active)
		{
			UpdateRangeIndicator();
		}
	}
	
	// If the camera moves or rotates, update the range indicator so that it continues to face the camera.
	public virtual void UpdateRangeIndicator()
	{
		bool cameraMoved = false;
		if (m_camera.transform.position != m_lastCameraPosition)
		{
			cameraMoved = true;
			m_lastCameraPosition.x = m_camera.transform.position.x;
			m_lastCameraPosition.y = m_camera.transform.position.y;
			m_lastCameraPosition.z = m_camera.transform.position.z;
		}
		
		if (m_camera.transform.rotation != m_lastCameraRotation)
		{
			cameraMoved = true;
			m_lastCameraRotation.x = m_camera.transform.rotation.x;
			m_lastCameraRotation.y = m_camera.transform.rotation.y;
			m_lastCameraRotation.z = m_camera.transform.rotation.z;
			m_lastCameraRotation.w = m_camera.transform.rotation.w;
		}
		
		if (cameraMoved)
		{
			Vector.DrawLine(m_rangeIndicator, m_rangeIndicatorTransform);
		}
	}
	
	/*
	 * Determines whether there is a targetable creep in range, and if there is, it
	 * launches attacks at that target at the appropriate intervals.
	 */
	public virtual void TargetedTowerUpdate()
	{
		float scanTime = Time.fixedTime;
		// Scans are limited to about every half second, or later after a retarget delay pushed
		// forward by LaunchTowerAttack.
		if (scanTime > m_nextTargetScanTime)
		{
			ScanForTarget();
			m_nextTargetScanTime = scanTime + m_targetScanInterval;
		}
		
		if (null == m_target)
		{
			return;
		}
		
		Creep targetedCreep = ((Transform)m_target).gameObject.GetComponent<Creep>();
		
		// It looks like sometimes that m_target != null even though the target is dead or has
		//   reached the exit. Need to do another scan for target to make up for this.
		if (targetedCreep.m_isDead || targetedCreep.m_escaped)
		{
			if (m_isHoldingTower && targetedCreep.m_isDead && m_tierOneTechPoints > 0)
			{
				// Each kill by a holding tower with tier one points lowers its upgrade cost by the
				// factor, never below 1. Example: two points take 4 off per kill.
				m_adjustedUpgradeCost = Mathf.Max(1, m_adjustedUpgradeCost - m_tierOneTechFactor);
				m_gameControl.RefreshUpgradeCost(this);
			}
			
			ScanForTarget();
		}
		else
		{
			FaceTarget();
			
			// Launch attacks at the target
			if ((scanTime - m_lastAttackTime) > m_adjustedCooldown)
			{
				m_lastAttackTime = scanTime;
				
				// Gun towers scale framerate intervals by a tick interval of 0.3f; naturally the gun tower gains
				// a small advantage as the game slows down. This is a compromise -- the intented advantage is
				// minimized but it doesn't feel like the gun tower is practically gone from gameplay.
				//
				// Sacrifice Three Points in Gun Tower for Mechanical Wizardry!
				if (m_isGunTower
					&& m_tierThreeTechPoints != 0
					&& scanTime > m_nextGunCooldownCheckTime
					&& m_adjustedCooldown > m_minimumCooldownAllowedFromFrenziedFire)
				{
					// + A small performance increase (?) because it doesn't call AdjustCooldown()
					// as often.
					m_nextGunCooldownCheckTime = scanTime + s_gunCooldownCheckInterval;
					// The reduction grows with time on the current target and is rechecked at most
					// every 0.33 s. SetTarget resets it when the target changes.
					m_cooldownReductionFromFrenziedFire =
						(scanTime - m_timeTargetAcquired) * s_gunTechCooldownReductionPerSecond;
					AdjustCooldown();
				}
				
				LaunchTowerAttack();
				
				if (m_isSkywatchTower)
				{
					m_skywatchChargeStartTime = scanTime;
				}
			}
		}
	}
	
	public virtual void FaceTarget()
	{
		if (!m_isAnimated)
			return;
		
		if (m_horizontalPivot != null)
		{
			// Uses the tower's own height so the horizontal pivot turns only around the vertical
			// axis. The vertical pivot then reuses the same vector with the target's height.
			m_targetVector.x = m_targetingCenter.position.x;
			m_targetVector.y = m_transform.position.y;
			m_targetVector.z = m_targetingCenter.position.z;
			m_horizontalPivot.LookAt(m_targetVector);
		}
		
		if ((m_verticalPivot != null) && m_allowVerticalPivot)
		{
			m_targetVector.y = m_targetingCenter.position.y;
			m_verticalPivot.LookAt(m_targetVector);
		}
	}
	
	public virtual void RadiusEffectTowerUpdate()
	{
		float scanTime = Time.fixedTime;
		
		if ((scanTime - m_lastAttackTime) > m_adjustedCooldown)
		{
			m_lastAttackTime = scanTime;
			
			if (m_towerAttackPrefab != null)
			{
				LaunchTowerAttack();
			}
		}
	}
	
	
	// Edit: This function is starting to get crazy. It handles special cases
	// relating to Tier 3 tech for gun, rocket, skywatch, flame, reaping, and disruption towers.
	public virtual void LaunchTowerAttack()
	{
		// Adjustments for muzzle flash display and towers which can fire on all their points at once.
		// The two are intertwined because only one targeting iteration is created per simultaneous
		// fire.
		m_nextTargetScanTime = Mathf.Max(m_nextTargetScanTime, m_lastAttackTime + m_retargetDelay);
		
		bool isFireyTarget = false;
		if (m_isGunTower && m_tierOneTechPoints > 0 && null != m_target)
		{
			Creep targetInformation = (Creep)m_target.GetComponent(typeof(Creep));
			// Treats only the first DOT slot as fire.
			isFireyTarget = targetInformation.m_damageOverTimeEffectsActive
				&& targetInformation.m_damageOverTimeEffectTicksRemaining[0] > 0;
		}
		
		if (m_simultaneousFiring)
		{
			for (i = 0; i < m_firingPointsArray.Length; i++)
			{
				LaunchAttackFromPoint(m_firingPointsArray[i]);
				
				if (m_showMuzzleFlash)
				{
					if (isFireyTarget)
						StartCoroutine(ShowMuzzleFlash(m_muzzleFlashRedArray[i]));
					else
						StartCoroutine(ShowMuzzleFlash(m_muzzleFlashYellowArray[i]));
				}
			}
		}
		else
		{
			int currentFiringIndex = GetFiringIndex();
			LaunchAttackFromPoint(m_firingPointsArray[currentFiringIndex]);
			if (m_showMuzzleFlash)
			{
				if (isFireyTarget)
					StartCoroutine(ShowMuzzleFlash(m_muzzleFlashRedArray[currentFiringIndex]));
				else
					StartCoroutine(ShowMuzzleFlash(m_muzzleFlashYellowArray[currentFiringIndex]));
			}
		}
	}
	
	public virtual void LaunchAttackFromPoint(Transform launchOrigin)
	{
		if (m_firingSoundEffect != null && !m_loopFiringSound && m_audioManager.CanPlayThrottledClip(m_audioManagerClipIndex))
		{
			audio.Play();
		}
			
		Transform toLaunch = m_towerAttackPrefab;
		if (m_isReapingTower)
		{
			// Sacrifice three points in reaping tower for Mega Bolt!
			bool shouldChargeUpAttack = false;
			// Mega Bolt is certain on creeps at or below 35% HP. Otherwise it is rolled with the
			// tier one chance. Example: three points give an 18% chance.
			if (m_tierThreeTechPoints != 0 && null != m_target)
			{
				Creep targetScript = (Creep)m_target.GetComponent(typeof(Creep));
				if (null != targetScript && targetScript.m_hpPercentage <= s_reapingTechLowHPThreshold)
				{
					shouldChargeUpAttack = true;
				}
			}				
			if (!shouldChargeUpAttack && m_tierOneTechPoints != 0
				&& UnityEngine.Random.Range(0, 1.0f) < m_tierOneTechFactor)
			{
				shouldChargeUpAttack = true;
			}
			
			if (shouldChargeUpAttack)
				toLaunch = m_towerAttackPrefabTwo;
		}
		else if (m_isSkywatchTower && m_tierThreeTechPoints != 0)
		{
			float chargeUpTime = Time.fixedTime - m_skywatchChargeStartTime;
			// Charge thresholds are 3.2 s and 6.4 s of the 8 s maximum. The clock resets on each
			// attack in TargetedTowerUpdate.
			if (chargeUpTime > s_skywatchTechHighLaserTime)
				toLaunch = m_towerAttackPrefabThree;
			else if (chargeUpTime > s_skywatchTechMediumLaserTime)
				toLaunch = m_towerAttackPrefabTwo;
		}
		else if (m_isDisruptionTower && m_tierOneTechPoints != 0)
		{
			if (UnityEngine.Random.Range(0, 1.0f) < m_tierOneTechFactor)
				toLaunch = m_towerAttackPrefabThree;
		}
		
		Transform attack = PoolManager.Pools["Towers"].Spawn(
			toLaunch, launchOrigin.position, m_transform.rotation);
		if (m_weaponType == WeaponType.Beam)
		{
			Beam beam = ((Transform)attack).GetComponent<Beam>();
			beam.Initialize(this, m_target, launchOrigin);
		}
		else if (m_weaponType == WeaponType.Missile)
		{
			Missile missile = ((Transform)attack).GetComponent<Missile>();
			missile.Initialize(this, m_target);
		}
		else if (m_weaponType == WeaponType.Projectile)
		{
			Projectile projectile = ((Transform)attack).GetComponent<Projectile>();
			projectile.Initialize(this, m_target);
		}
		else if (m_weaponType == WeaponType.Shockwave)
		{
			Shockwave shockwave = ((Transform)attack).GetComponent<Shockwave>();
			// Only the shockwave takes the third prefab as a flag, for the unstable variant.
			shockwave.Initialize(this, toLaunch == m_towerAttackPrefabThree);
		}
		else if (m_weaponType == WeaponType.LineEffect)
		{
			LineEffect lineEffect = ((Transform)attack).GetComponent<LineEffect>();
			lineEffect.Initialize(this, m_target);
		}
		else if (m_weaponType == WeaponType.InstantDamage)
		{
			InstantDamage instantDamage = ((Transform)attack).GetComponent<InstantDamage>();
			instantDamage.Initialize(this, m_target);
		}
	}
	
	public virtual IEnumerator ShowMuzzleFlash(Transform flashTransform)
	{
		Vector2 textureOffset = flashTransform.renderer.material.mainTextureOffset;
		textureOffset.x = 0.5f;
		flashTransform.renderer.material.mainTextureOffset = textureOffset;
		flashTransform.renderer.enabled = true;
		yield return new WaitForSeconds(0.05f);
		textureOffset = flashTransform.renderer.material.mainTextureOffset;
		textureOffset.x = 0;
		flashTransform.renderer.material.mainTextureOffset = textureOffset;
		yield return new WaitForSeconds(0.05f);
		flashTransform.renderer.enabled = false;
	}
	
	public virtual void OnCreepKilled()
	{
		m_killCount++;
		
		// Damage is recomputed only while the kill count is within the cap. Later kills change
		// nothing.
		if (m_bonusDamagePerKill > 0 && m_killCount <= m_maxBonusKills)
		{
			AdjustDamage();
		}
		
		if (m_isReapingTower)
		{
			m_reapingCircle.AddKill();
		}
	}
	
	/*
	 * Activates any and all particle emitters assigned to this tower.
	 */
	public virtual void SetTargetingEffectsEnabled(bool enabled)
	{
		foreach (ParticleEmitter emitter in m_targetingEmitters)
		{
			emitter.emit = enabled;
		}
	}
	
	/*
	 * Finds an active creep in range and assigns it as this tower's
	 * target. If it doesn't find one, it will clear its target.
	 * 
	 * If the tower already has a target and that target is still
	 * in range, this function doesn't do anything.
	 */
	public virtual void ScanForTarget()
	{
		// Check existing target
		if (null != m_target)
		{
			Creep targetInformation = (Creep)m_target.GetComponent(typeof(Creep));
			
			if (!targetInformation.m_isDead && !targetInformation.m_escaped)
			{
				
				if (m_isHoldingTower)
				{
					// A holding tower moves off a non-boss target, or off a boss shared with
					// another holding tower, when it finds a boss in range that no holding tower
					// targets.
					if (!targetInformation.m_isBoss || m_gameControl.GetNumHoldingTowersTargetingCreep(m_target) > 1)
					{
						// Triple check for a save target
						Collider[] collidersInRange = Physics.OverlapSphere(m_transform.position, m_adjustedRange, GameControl._maskCreepCollidersBoss);
						int collidersCount = collidersInRange.Length;
						Transform safeTarget = null;
						for (i = 0; i < collidersCount; i++)
						{
							safeTarget = collidersInRange[i].transform.parent;
							if (m_gameControl.GetNumHoldingTowersTargetingCreep(safeTarget) == 0)
							{
								SetTarget(safeTarget);
								return;
							}
						}
					}
				}
				
				float xDistance = m_target.position.x - m_transform.position.x;
				float zDistance = m_target.position.z - m_transform.position.z;
				// Distance is measured flat on the ground, with padding from the creep's collider
				// so that a large creep stays targeted at the edge.
				if (Mathf.Sqrt(xDistance * xDistance + zDistance * zDistance)
						<= m_adjustedRange + m_targetColliderPadding)
				{
					return;
				}
			}
		}
		
		// Scan for new target
		Collider[] collidersInContact = Physics.OverlapSphere(m_transform.position, m_adjustedRange, m_altitudeLayerMask);
		int numColliders = collidersInContact.Length;
		
		if (numColliders != 0)
		{
			Transform firstFoundTarget = collidersInContact[0].transform.parent;
			Creep foundTargetInformation = (Creep)firstFoundTarget.GetComponent(typeof(Creep));
			
			Transform targetTransform = null;
			Creep targetInformation = null;
			
			// Normalizing holding tower triage priority in the loops
			int lowestHoldingTargetingCount = foundTargetInformation.m_isBoss ? 
				m_gameControl.GetNumHoldingTowersTargetingCreep(firstFoundTarget) : 0;
			int holdingTowerTargetingCount = 0;
				
			// Starts at 1 because the first collider is the starting candidate.
			for (i = 1; i < numColliders; i++)
			{	
				targetTransform = collidersInContact[i].transform.parent;
				targetInformation = (Creep)targetTransform.GetComponent(typeof(Creep));
				// Rough prioritization: Target all the boss first, and if there are
				//  multiple bosses, target the one that's not already being targeted.
				
				// If targeting bosses won't improve holding targetting efficiency, bosses
				// are treated as high-hp creeps (which is okay since many boss assets are low-poly enough that
				// cannot react to fire). Otherwise, bosses are the highest priority targets
				// against holding towers.
				
				if (m_isHoldingTower)
				{
					// For holding towers, bosses come before ordinary creeps, and among bosses the
					// less-targeted one wins. The distance check below can still replace the pick.
					if (targetInformation.m_isBoss && !foundTargetInformation.m_isBoss)
					{
						foundTargetInformation = targetInformation;
						lowestHoldingTargetingCount = m_gameControl.GetNumHoldingTowersTargetingCreep(targetTransform);
						continue;
					}
					
					// Scan for smallest holding tower targeting count (for the triage)
					else if (targetInformation.m_isBoss && foundTargetInformation.m_isBoss)
					{
						holdingTowerTargetingCount = m_gameControl.GetNumHoldingTowersTargetingCreep(targetTransform);
						if (holdingTowerTargetingCount < lowestHoldingTargetingCount)
						{
							foundTargetInformation = targetInformation;
							lowestHoldingTargetingCount = holdingTowerTargetingCount;
						}
					}
					else if (!targetInformation.m_isBoss && foundTargetInformation.m_isBoss)
					{
						continue;
					}
				}
				
				// Otherwise the creep closest to the exit wins.
				if (targetInformation.m_distanceToExit < foundTargetInformation.m_distanceToExit)
				{
					foundTargetInformation = targetInformation;
				}
			}
			SetTarget(foundTargetInformation.transform);
		}
		else
		{
			ClearTarget();
		}
	}
	
	// Has no effect if the new target is the same as the previous target
	public virtual void SetTarget(Transform target)
	{
		Transform previousTarget = m_target;
		m_target = target;
		
		Creep targetInfo = (Creep)target.GetComponent(typeof(Creep));
		m_targetingCenter = targetInfo.m_targetingCenter;
		m_targetColliderPadding = targetInfo.m_colliderDiagonalDistance;
		m_timeTargetAcquired = Time.fixedTime;
		
		FaceTarget();
		
		// Gun Tower Special Scripts
		if (m_isGunTower)
		{
			if (m_tierThreeTechPoints != 0)
			{
				m_cooldownReductionFromFrenziedFire = 0;
				AdjustCooldown();
			}
			if (m_tierTwoTechPoints != 0)
			{
				if (targetInfo.m_isBoss)
					m_gunLaserSight.ShowLaserSight(m_transform, target);
				else
					m_gunLaserSight.HideLaserSight();
			}
		}
		
		// Targeting effects and the looping sound start only on going from no target to a target.
		// ClearTarget stops them.
		if (null == previousTarget)
		{
			SetTargetingEffectsEnabled(true);
			
			if (m_firingSoundEffect != null && m_loopFiringSound)
			{
				m_audioManager.PlaySharedClip(gameObject, m_audioManagerClipIndex);
			}
		}
	}
	
	public virtual void ClearTarget()
	{	
		if (m_target == null)
		{
			return;
		}
		
		m_target = null;
		SetTargetingEffectsEnabled(false);
		
		if (m_isGunTower && m_tierTwoTechPoints != 0)
		{
			m_gunLaserSight.HideLaserSight();
		}
		
		if (m_firingSoundEffect != null && m_loopFiringSound)
		{
			m_audioManager.StopSharedClip(gameObject, m_audioManagerClipIndex);
		}
	}
	
	public virtual void SetSelected(bool selected)
	{
		m_isSelected = selected;
		SetRangeIndicatorVisible(selected);
	}
	
	public virtual void SetRangeIndicatorVisible(bool visible)
	{
		// On first use the indicator is built and not redrawn, since CreateRangeIndicator already
		// draws it.
		if (null == m_rangeIndicator)
		{
			CreateRangeIndicator();
		}
		else if (visible)
		{
			UpdateRangeIndicator();
		}
		
		m_rangeIndicator.vectorObject.active = visible;
	}
	
	public virtual void SetPlatform(GameObject platform)
	{
		towerPlatform = platform;
	}
	
	public virtual void SellTower()
	{
		ClearTarget();
		DestroyRangeIndicator();
		m_gameControl.TowerSold(this, m_transform.position, m_salvageableSaleValue);
		
		if (m_isCommTower)
		{
			m_gameControl.RemoveCommTower(this);
		}
		else if (m_isSkywatchTower)
		{
			m_gameControl.RemoveSkywatchTower(this);
		}
		else if (m_isHoldingTower)
		{
			m_gameControl.RemoveHoldingTower(this);
		}
		
		m_gameControl.RemoveStaticBatchedTower(this);
		
		// Destroy takes effect at the end of the frame, so callbacks invoked after it still see
		// this object.
		Destroy(gameObject);
		m_gameControl.InvokeTowerSaleCompletedCallbacks();
	}
	
	public virtual void DestroyRangeIndicator()
	{
		Vector.DestroyLine(ref m_rangeIndicator);
	}
	
	public virtual void SetTowerActive(bool isActive)
	{
		m_isTowerActive = isActive;
		
		if (null != m_secondaryTower)
		{
			m_secondaryTower.SetTowerActive(isActive);
		}
		
		if (TowerType.Comm == m_towerType)
		{
			((RotateSlowly)m_horizontalPivot.GetComponent(typeof(RotateSlowly))).enabled = isActive;
		}
	}
	
	public virtual void SetLayerRecursively(Transform obj, int layer)
	{
		(obj.gameObject).layer = layer; 
		foreach (Transform child in obj)
		{
			SetLayerRecursively(child, layer);
		}
	}
	
	public virtual IEnumerator WaitForFixedSeconds(float waitTime)
	{
		float finishTime = Time.fixedTime + waitTime;
		while (Time.fixedTime < finishTime) 
		{	
			yield return new WaitForFixedUpdate();
		}
	}
	
	/*
	 * If platform sounds are enabled, spawns a build sound object at the specified position.
	 * 
	 * On the Kindle Fire, where such sounds are not used for performance reasons, it instead
	 * just triggers the build sound which is preloaded into the audio manager on level start.
	 * This is more performance efficient.
	 */
	public virtual void PlayBuildSound(Vector3 sourcePosition)
	{
		if (!m_gameControl.m_audioManager.IsSoundEnabled())
			return;
		
		if (GameControl.IsKindleFire())
		{
			m_gameControl.m_audioManager.PlayBuildSound();
		}
		else
		{
			Transform buildSoundInstance = PoolManager.Pools["Towers"].Spawn(
				m_buildSoundPrefab, sourcePosition, Quaternion.identity);
			PooledOneShotAudio oneShotAudio = (PooledOneShotAudio)buildSoundInstance.GetComponent(typeof(PooledOneShotAudio));
			StartCoroutine(oneShotAudio.PlayAndDespawn());
		}
	}
	
	public virtual IEnumerator BeginUpgrade()
	{
		m_gameControl.RemoveStaticBatchedTower(this);
		
		ActivateBaseCopy();
		SetTowerActive(false);
		ClearTarget();
		// Same teardown as a sale, but the tower stays in the scene while it sinks.
		Vector.DestroyLine(ref m_rangeIndicator);
		
		if (m_isCommTower)
		{
			m_gameControl.RemoveCommTower(this);
		}
		else if (m_isSkywatchTower)
		{
			m_gameControl.RemoveSkywatchTower(this);
		}
		else if (m_isHoldingTower)
		{
			m_gameControl.RemoveHoldingTower(this);
		}
		
		float totalUpgradeTime = m_gameControl.GetUpgradeDuration(this, false);
		float baseUpgradeTime = m_gameControl.GetBaseUpgradeDuration(this, false);
		// A faster than base upgrade uses the fast smoke.
		Transform smokePrefab = (totalUpgradeTime >= baseUpgradeTime)	? m_upgradeSmokePrefab
																		: m_fastUpgradeSmokePrefab;
		ParticleEmitter smokeEmitter = (ParticleEmitter)((Transform)
			Instantiate(
					smokePrefab, 
					new Vector3(transform.position.x, transform.position.y+1, transform.position.z), 
					smokePrefab.transform.rotation
				)
			).particleEmitter;
		
		Tower nextTower = (Tower)Instantiate(
			m_upgradePrefab, 
			transform.position, 
			transform.rotation
			);
		// The new tower's invested total is this tower's full value plus the upgrade price, so its
		// salvage value counts both. Initialize runs here, before the rise animation, so its stats
		// are ready but it stays inactive until FinishUpgrade.
		nextTower.Initialize((int)(m_fullSaleValue + GetUpgradeCost()), (int)m_killCount);
		m_gameControl.TowerUpgraded(this, nextTower, transform.position);
		
		/* Calculate the aproximate heights for the towers (based on largest bounds,
		 * though that gets distorted if they don't share the same pivot.) Then offset the next
		 * tower by that height.
		 */
		float thisTowerOffset = Utility.GetBounds(gameObject).size.y * 1.1f;
		float nextTowerOffset = Utility.GetBounds(nextTower.gameObject).size.y * 1.1f;
		nextTower.transform.position = new Vector3(
			nextTower.transform.position.x,
			nextTower.transform.position.y - nextTowerOffset,
			nextTower.transform.position.z
			);
		
		/* 85% of the upgrade time is used to sink and rise the towers. Of that 85%, thisTowerOffset / towerTotal
		 * determines how long the towers sink.
		 */
		float animatedUpgradeTime = totalUpgradeTime * 0.85f;
		// Splits the 85% animated share between sink and rise by the two tower heights. Example:
		// 10 s total, heights 2 and 3 give 8.5 s animated, 3.4 s sinking, 5.1 s rising and 1.5 s
		// paused at the bottom.
		float sinkDuration = animatedUpgradeTime * (thisTowerOffset / (thisTowerOffset + nextTowerOffset));
		float pauseDuration = totalUpgradeTime - animatedUpgradeTime;
		float riseDuration = animatedUpgradeTime - sinkDuration;
		
		smokeEmitter.Emit();
		
		if (null != m_buildSoundPrefab)
			PlayBuildSound(transform.position);
		
		Vector3 startPosition = new Vector3(m_transform.position.x, m_transform.position.y, m_transform.position.z);
		Vector3 endPosition = new Vector3(startPosition.x, startPosition.y - thisTowerOffset, startPosition.z);
		
		float lerpT = 0;
		// A sinkDuration of zero gives an infinite rate, so lerpT passes 1 on the first step and
		// the tower jumps to the end position.
		float lerpRate = 1.0f/sinkDuration;
		while (lerpT < 1.0f) 
		{
			lerpT += Time.fixedDeltaTime * lerpRate;
			
			m_transform.position = Vector3.Lerp(startPosition, endPosition, lerpT);
			
			yield return new WaitForFixedUpdate();
		}
		// Lerp clamps t, but the last step can stop short of the end on rounding, so the final
		// position is set outright.
		m_transform.position = endPosition;
		
		float finishUpgradeTime = Time.fixedTime + pauseDuration;
		while (Time.fixedTime < finishUpgradeTime) 
		{
			yield return new WaitForFixedUpdate();
		}
		
		// The rise must run on the new tower, because this object is destroyed on the next line
		// and its coroutines stop with it.
		nextTower.StartCoroutine(nextTower.FinishUpgrade(nextTowerOffset, riseDuration, smokeEmitter));
		Destroy(gameObject);
	}
	
	public virtual IEnumerator FinishUpgrade(float towerOffset, float riseDuration, ParticleEmitter smokeEmitter)
	{
		Transform thisTransform = transform;
		Vector3 startPosition = new Vector3(thisTransform.position.x, thisTransform.position.y, thisTransform.position.z);
		Vector3 endPosition = new Vector3(startPosition.x, startPosition.y + towerOffset, startPosition.z);
		
		float lerpT = 0;
		float lerpRate = 1.0f/riseDuration;
		
		// Smoke emission stops about three seconds before the rise ends. When the rise is three
		// seconds or shorter, the threshold is clamped to 0, so emission stops on the first step.
		float emitterStopT = Mathf.Max(0, (riseDuration - 3.0f) / riseDuration);
		bool emitterStopped = false;
		
		while (lerpT < 1.0f) 
		{
			lerpT += Time.fixedDeltaTime * lerpRate;
			
			thisTransform.position = Vector3.Lerp(startPosition, endPosition, lerpT);
			
			if (!emitterStopped && lerpT >= emitterStopT)
			{
				smokeEmitter.emit = false;
				emitterStopped = true;
			}
			
			yield return new WaitForFixedUpdate();
		}
		
		thisTransform.position = endPosition;
		
		Destroy(smokeEmitter.gameObject);
		
		if (m_isCommTower)
		{
			m_gameControl.AddCommTower(this);
		}
		else 
		{
			CheckForCommTowers();
		}
		
		if (m_isSkywatchTower)
		{
			m_gameControl.AddSkywatchTower(this);
		}
		else if (m_isHoldingTower)
		{
			m_gameControl.AddHoldingTower(this);
		}
		
		m_gameControl.StaticBatchTower(this);
		SetTowerActive(true);
	}
	
	public virtual void PlaySpiralEffect()
	{
		if (null == m_spiralEffectPrefab)
			return;
		
		// Lightning towers are children of a disruption tower, so the spiral centers on the
		// parent.
		Transform towerToCenterOn = (TowerType.DisruptionLightning == m_towerType) ? m_transform.parent : m_transform;
		Vector3 spiralOffset = Vector3.zero;
		spiralOffset.y = Utility.GetBounds(towerToCenterOn.gameObject).size.y * 1.4f;
		
		SpiralEffect spiralEffect = (SpiralEffect)((Transform)PoolManager.Pools["Towers"].Spawn(
			m_spiralEffectPrefab, 
			towerToCenterOn.position, 
			Quaternion.identity)
			).GetComponent(typeof(SpiralEffect));
		spiralEffect.PlayOneShot(spiralOffset, Vector3.zero, 1.0f, 0.5f, 1.0f, 360f, UnityEngine.Random.Range(0, 360f), true);
	}
	
	public virtual void CreateRangeIndicator()
	{	
		int circleSegments = 60;
		Vector3[] linePoints = new Vector3[circleSegments + 1];
		
		m_rangeIndicator = new VectorLine("RangeIndicator", 
			linePoints,
			m_gameControl.m_towerRangeIndicatorColor,
			m_gameControl.m_towerRangeIndicatorMaterial, 
			m_gameControl.m_towerRangeIndicatorLineWidth, 
			LineType.Continuous);
		
		Vector.MakeCircleInLine(m_rangeIndicator, Vector3.zero, Vector3.up, m_adjustedRange, circleSegments, 0f);
		
		GameObject rangeIndicatorContainer = new GameObject("RangeIndicator");
		rangeIndicatorContainer.transform.parent = m_transform;
		// Lifted slightly so the circle does not sit flush with the ground.
		rangeIndicatorContainer.transform.localPosition = new Vector3(0, 0.010f, 0);
		m_rangeIndicator.vectorObject.transform.parent = rangeIndicatorContainer.transform;
		m_rangeIndicatorTransform = rangeIndicatorContainer.transform;
		
		Vector.DrawLine(m_rangeIndicator, m_rangeIndicatorTransform);
	}
	
	public virtual int GetLevel()
	{
		return m_towerLevel;
	}
	
	public virtual int GetSellCost()
	{
		return m_salvageableSaleValue;
	}
	
	// Used to mimic inheritance for TowerSpecific scripts.
	public virtual void Main()
	{}
}
