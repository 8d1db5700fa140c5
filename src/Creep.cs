using UnityEngine;
using System.Collections;

[System.Serializable]
public class Creep : MonoBehaviour {

  // Creep Stats /////////////////////////////////////////////////////////////////////////////////
  public string m_displayName = "Unknown";
  /// <summary>
  /// Fraction of the base resource value added per wave number, so at wave 10 a creep is worth 1.25
  /// times its base value.
  /// </summary>
  [System.NonSerialized] private static float RESOURCE_WAVE_SCALING = 0.025f;
  [HideInInspector] public float m_distanceTraveled = 0;
  [HideInInspector] public float m_distanceToExit = 0;
  [HideInInspector] public float m_colliderDiagonalDistance = 0; // distance from transform origin
                                                                 // to tip of collider's diagonal
  
  // Effect Constants & Variables ////////////////////////////////////////////////////////////////
  [System.NonSerialized] public static TowerType[] s_towerForSlowEffectType = {
    TowerType.Disruption,
    TowerType.Holding,
    TowerType.Rocket,
    TowerType.None
  };
  private bool m_slowEffectsActive = false;
  private float[] m_slowEffectFactors;
  private float[] m_slowEffectEndTimes;
  private bool m_holdingTechBonusActive = false;
  private float m_holdingTechDamageBonus;
  private bool m_holdingEffectActive = false;
  private Transform m_holdingSpiralEffect = null;

  [System.NonSerialized] public static TowerType[] s_towerForDotEffectType = {
    TowerType.Flame
  };
  [HideInInspector] public bool m_damageOverTimeEffectsActive = false;
  [HideInInspector] public float[] m_damageOverTimeEffectDamage;
  [HideInInspector] public float[] m_damageOverTimeEffectIntervals;
  [HideInInspector] public float[] m_damageOverTimeEffectNextTickTimes;
  [HideInInspector] public int[] m_damageOverTimeEffectTicksRemaining;

  [System.NonSerialized] public static int _numSlowEffectTypes =
    System.Enum.GetValues(typeof(SlowEffectType)).Length - 1;
  // first (None) is always unused; it's just a placeholder

  [System.NonSerialized] public static int _numDamageOverTimeEffectTypes =
    System.Enum.GetValues(typeof(DamageOverTimeEffectType)).Length - 1; 
  // first (None) is always unused; it's just a placeholder
  
  [System.NonSerialized] public static float s_stunTimeInterval = 8f;

  /// <summary>
  /// Seconds between slow and damage-over-time updates. FixedUpdate advances the next update time
  /// by this step instead of resetting it from the current time, so updates keep a steady cadence.
  /// </summary>
  [System.NonSerialized] private static float _effectUpdateInterval = 0.1f; // update effect state
                                                                            // at most this often
  private float m_nextEffectUpdateTime;
  private float m_nextStunTime;




  // Movement & Appearance Variables /////////////////////////////////////////////////////////////

  private float m_currentHitPoints = 1;
  [HideInInspector] public float m_hpPercentage = 1;
  public bool m_isBoss = false;
  public float m_maxHitPoints = 1;
  public float m_movementSpeed = 3.5f;
  public float m_rotationSpeed = 0.0f;
  public bool m_isFlying = false;
  public bool m_useSmoothTurns = true;
  public float m_animationSpeed = 1f;
  public Renderer m_renderer;
  public Transform m_trophyAura;
  public Transform m_holdingSpiralEffectPrefab = null;
  private float m_adjustedRotationSpeed;
  public bool m_computeSplinePath = false; 
  
  [System.NonSerialized] static Shader s_transparentShader = null;
  private Shader m_standardShader;
  public float[] m_resistances = { 1.0f, 1.0f, 1.0f, 1.0f, 
                                   1.0f, 1.0f, 1.0f, 1.0f,
                                   1.0f, 1.0f };
  
  private bool m_isRotating;
  [HideInInspector] public bool m_escaped = false;
  [HideInInspector] public bool m_isDead = false;

  // Resources/Score/Tech Variables //////////////////////////////////////////////////////////////
  public float m_resourceValue = 1;
  public float m_scoreValue = 1;
  public float m_techPoints = 1;
  public bool m_showResourceGain = true;


  // Body Randomization Variables ////////////////////////////////////////////////////////////////
  public Transform m_targetingCenter;
  public Transform m_bodyTransform;
  public Transform m_animationTransform;
  public Transform m_blobShadowTransform;
  public float m_minBodyOffset = 0;
  public float m_maxBodyOffset = 0;
  private Vector3 m_initialBodyPosition;
  private Vector3 m_initialTargetingCenterPosition;
  private Vector3 m_initialTrophyAuraPosition;

  // Hit Point Variables /////////////////////////////////////////////////////////////////////////
  private float m_baseHpScaleFactor;

  public AnimationClip m_animationMove; // if this creep has animations associated with it,
                                        // assign them via the inspector and they will
                                        // be played for the creeps' animation states

  private LifeBar m_lifeBar;
  public GameObject m_lifeBarPrefab;

  // Extra Script Links //////////////////////////////////////////////////////////////////////////
  [HideInInspector] public CreepPathing m_creepPathing;


  // Private Variables ///////////////////////////////////////////////////////////////////////////
  [HideInInspector] public float m_slowFactor = 1f;
  [HideInInspector] public Vector3 m_dimensions;
  [HideInInspector] public int m_waveIndex;
  [HideInInspector] public bool m_isTrophyCreep = false;
  private GameControl m_gameControl;
  private Transform m_transform;
  private Collider m_collider;
  /// <summary>
  /// True only until the first Initialize() runs OnFirstInitialize(); pooled creeps reuse
  /// everything set up there.
  /// </summary>
  private bool m_isNewObject = true;
  [HideInInspector] public bool m_wasHitByEnergyBall = false;

 



  // *********************************** Main Component Methods *********************************** //


  // Just a heads up -- Start() and creep pooling do not mesh well.  Only use Awake() for any one-time
  // initialization work that doesn't require the gameObject to be active.  Any initialization to be
  // done for every spawning of a creep (including the first spawning), put it in the Initialize()
  // method.  Start() will never be called unless you pool the creeps differently in SpawnManager.
  public virtual void OnFirstInitialize () {

    // OnFirstInitialize runs once per pooled object, so the tech level checked here is fixed for
    // that object's lifetime.
    m_gameControl = GameControl.GetGameControlInstance(); // cache for efficiency
    if (m_gameControl.GetTechLevel(TowerType.Holding, 2) == 0) {
      m_holdingTechBonusActive = false;
    }
    else {
        m_holdingTechBonusActive = true;
    }
    m_holdingTechDamageBonus = Tower.s_holdingTechDamageBonus; // cache
    m_holdingEffectActive = false;
    m_holdingSpiralEffect = null;

    m_slowEffectsActive = false; // initialize slow effects fields
    m_slowEffectFactors = new float[_numSlowEffectTypes];
    m_slowEffectEndTimes = new float[_numSlowEffectTypes];

    m_damageOverTimeEffectsActive = false; // initialize DoT effects fields
    m_damageOverTimeEffectDamage = new float[_numDamageOverTimeEffectTypes];
    m_damageOverTimeEffectIntervals = new float[_numDamageOverTimeEffectTypes];
    m_damageOverTimeEffectNextTickTimes = new float[_numDamageOverTimeEffectTypes];
    m_damageOverTimeEffectTicksRemaining = new int[_numDamageOverTimeEffectTypes];


    m_standardShader = m_renderer.material.shader;
    // A single transparent shader is shared by all creeps, while each creep keeps its own standard
    // shader to restore after fading.
    if (s_transparentShader == null) { // materials are shared within prefab, but shader instances are not
      s_transparentShader = Shader.Find ("Transparent/VertexLit");
    }

    m_transform = transform;

    m_collider = (Collider)m_transform.GetComponentInChildren(typeof(Collider)); // the collider
                                                                                 // might be in a
                                                                                 // child object
    Vector3 extents = m_collider.bounds.extents;
    // Only the horizontal (x, z) half-extents are used, so this is the distance from the centre to
    // a corner of the collider's footprint.
    m_colliderDiagonalDistance = Mathf.Sqrt(extents.x * extents.x +
                                            extents.z * extents.z);

    // Create creep's life bar
    m_lifeBar = (LifeBar)((GameObject)Instantiate(m_lifeBarPrefab, 
                                                  Vector3.zero, 
                                                  Quaternion.identity)).GetComponent(typeof(LifeBar));
    m_lifeBar.m_uiCamera = m_gameControl.GetGUIHUD().m_uiCamera;
    // The cast requires the first collider found in children to be a BoxCollider.
    m_lifeBar.Init((BoxCollider)m_collider, m_transform);
    
    gameObject.tag = "Creep"; // set the tag in case this is not done in the prefab

    ResetLayer(); // set the layer (so it can collide with other creeps, if necessary)
    
    m_initialBodyPosition = m_bodyTransform.localPosition;
    m_initialTargetingCenterPosition = m_targetingCenter.localPosition;
    m_initialTrophyAuraPosition = m_trophyAura.localPosition;

    InitializeAnimations();

    m_dimensions = Utility.GetBounds(gameObject).size;



    // This check runs after m_targetingCenter has already been dereferenced above, so a missing
    // transform fails earlier than this log.
    if (null == m_targetingCenter) // must have targetingCenter transform for tower
                                   // targeting to work
      Debug.Log ("Creep is missing a targetingCenter transform: " + this);

    m_creepPathing = (CreepPathing)gameObject.AddComponent(typeof(CreepPathing));
    
    // Hacky. The SpawMmanager.m_baseHpScaleFactor has no reference manager set in the
    // Unity Editor. There are issues with adding things into a prefab that isn't on a
    // scene and getting that prefab to access the components. So for now, just caching
    // the GameControl.m_baseHpScaleFactor since we only use one GameControl object.
    m_baseHpScaleFactor = m_gameControl.m_baseHpScaleFactor;
  }

  public virtual void InitializeAnimations () {
    if (m_animationTransform == null) {
      m_animationMove = null;
    }
    else {
      // hide renderer of creep root
      if (m_transform.renderer != null) {
        m_transform.renderer.enabled = false;
      }

      // add animation component to animation child
      m_animationTransform.gameObject.layer = gameObject.layer;
      if (m_animationTransform.gameObject.collider != null) {
        // The collider is removed from the animated child, so hits only register on the collider
        // found in OnFirstInitialize.
        Destroy(m_animationTransform.gameObject.collider);
      }
      m_animationTransform.gameObject.AddComponent(typeof(Animation));

      // add animation clips
      if (m_animationMove != null) {
        m_animationTransform.animation.AddClip(m_animationMove, m_animationMove.name);
        m_animationTransform.animation[m_animationMove.name].layer = 0;
        m_animationTransform.animation[m_animationMove.name].wrapMode = WrapMode.Loop;
      }
    }
  }

  public virtual void FixedUpdate () {

    if (m_isDead) {
      return;
    }

    // Strict comparison; the first update happens one interval after Initialize() schedules it.
    if (Time.fixedTime > m_nextEffectUpdateTime) {
      m_nextEffectUpdateTime += _effectUpdateInterval;
      // NOTE: We cannot check fields for being 0, since time may be negative in game.  That's
      // why there's a separate boolean for determining when to stop checking these effects.
      if (m_slowEffectsActive) {
        UpdateSlowEffects();
      }
      if (m_damageOverTimeEffectsActive) {
        UpdateDamageOverTimeEffects();  
      }
    }
    
  }

  public virtual void Update () {

    if (m_isDead) {
      return;
    }
    
    if (m_isRotating) {
      m_bodyTransform.Rotate(0.0f, m_adjustedRotationSpeed * Time.deltaTime, 0.0f);
    }

    if (m_holdingSpiralEffect != null) {
      m_holdingSpiralEffect.position = m_transform.position;
    }

    // The life bar is refreshed every frame from the cached percentage that SetCurrentHitPoints
    // keeps up to date.
    m_lifeBar.UpdateFromCreep(m_hpPercentage);
  }


  public virtual void ActivateHoldingSpiralEffect () {
    if (null != m_holdingSpiralEffect) {
      ((SpiralEffect)m_holdingSpiralEffect.GetComponent(typeof(SpiralEffect))).StopPingPong();
    }

    // Any spiral still playing is stopped above before a new one is spawned, so one creep never
    // owns two spirals.
    m_holdingSpiralEffect = (Transform)PoolManager.Pools["Towers"].Spawn(m_holdingSpiralEffectPrefab, 
                                                             m_transform.position, 
                                                             Quaternion.identity);
    
    Vector3 spiralDirection = Vector3.zero;
    spiralDirection.y = 1;
    // The spiral is sized to the creep's larger horizontal dimension.
    float scaleFactor = Mathf.Max(m_dimensions.x, m_dimensions.z) * 0.3f;
    ((SpiralEffect)m_holdingSpiralEffect.GetComponent(typeof(SpiralEffect))).PlayPingPong
      (
        spiralDirection,
        Vector3.zero,
        5.0f * scaleFactor,
        scaleFactor,
        scaleFactor,
        180.0f * scaleFactor,
        0.0f,
        false
      );
  }

  public virtual void DeactivateHoldingSpiralEffect () {
    if (null == m_holdingSpiralEffect) {
      return;
    }

    ((SpiralEffect)m_holdingSpiralEffect.GetComponent(typeof(SpiralEffect))).StopPingPong ();
    // The spiral is not despawned here; dropping the reference is what lets UpdateSlowEffects
    // start a new one.
    m_holdingSpiralEffect = null;
  }
  
  public virtual void UpdateSlowEffects () {
    
    bool thereAreSlowEffectsActive = false;
    float smallestActiveFactor = 1.0f;
    
    // update slow factors
    float currentTime = Time.fixedTime;

    // The holding flag is refreshed only here, so the bonus damage in ApplyDamage follows the
    // effect state as of the last slow update.
    m_holdingEffectActive = (currentTime < m_slowEffectEndTimes[(int)SlowEffectType.HoldingTower]);
    if (m_holdingTechBonusActive) {
      if (m_holdingEffectActive && null == m_holdingSpiralEffect) {
        ActivateHoldingSpiralEffect();
      }
      else if (!m_holdingEffectActive && null != m_holdingSpiralEffect) {
        DeactivateHoldingSpiralEffect();
      }
    }

    // Slows of different types do not stack; only the strongest one (the smallest factor) applies.
    // For example, with factors 0.7 and 0.4 both active, the creep moves at 0.4 speed.
    for (int i = 0; i < _numSlowEffectTypes; i++) {
      
      if ((currentTime < m_slowEffectEndTimes[i])) {
        thereAreSlowEffectsActive = true;
        
        if (m_slowEffectFactors[i] < smallestActiveFactor) {
          smallestActiveFactor = m_slowEffectFactors[i];
        }
      }
    }

    SetAnimationSpeed(m_animationSpeed * smallestActiveFactor);
    m_adjustedRotationSpeed = m_rotationSpeed * smallestActiveFactor;

    if (!m_damageOverTimeEffectsActive) {
      // Slow tint. It is applied even when no slow is active and then overwritten with white
      // below. Any active damage-over-time tint wins over it.
      m_renderer.material.color = new Color (0.5f, 0.5f, 1.0f, 1.0f);
    }
    
    if (!thereAreSlowEffectsActive) {
      m_slowEffectsActive = false;
      m_slowFactor = 1f;
      if (!m_damageOverTimeEffectsActive) {
        m_renderer.material.color = new Color (1.0f, 1.0f, 1.0f, 1.0f);
      }
    }
    else {
      // apply smallest factor to new path
      m_slowFactor = smallestActiveFactor;
    }
    
  }
  
  public virtual void UpdateDamageOverTimeEffects () {
    
    bool thereAreDotEffectsActive = false;
    
    // update damage over time effects
    float currentTime = Time.fixedTime;
    
    for (int i = 0; i < _numDamageOverTimeEffectTypes; i++) {
      
      // A zero tick count marks an inactive slot. Slots are never checked for zero damage or zero
      // time.
      if (m_damageOverTimeEffectTicksRemaining[i] == 0) {
        continue;
      }
      
      thereAreDotEffectsActive = true;

      // Ticks are scheduled from the previous tick time, not from the current time, so late
      // updates do not stretch the interval. The first tick lands one interval after the effect is
      // applied. With 3 ticks at an interval of 0.5 starting at t = 10, damage lands just after t
      // = 10.5, 11.0 and 11.5.
      if (currentTime > m_damageOverTimeEffectNextTickTimes[i]) {
        // do damage over time tick
        ApplyDamage(m_damageOverTimeEffectDamage[i], s_towerForDotEffectType[i], 0, (DamageOverTimeEffectType)i);

        // schedule next damage tick
        m_damageOverTimeEffectNextTickTimes[i] = 
          m_damageOverTimeEffectNextTickTimes[i] + m_damageOverTimeEffectIntervals[i];
        m_damageOverTimeEffectTicksRemaining[i] = m_damageOverTimeEffectTicksRemaining[i] - 1;
      }
      
    }
    
    // The damage-over-time tint takes priority over the slow tint while any damage-over-time
    // effect still has ticks left. It is reset to white below once none remain.
    m_renderer.material.color = GameControl.s_damageOverTimeColor;
    
    if (!thereAreDotEffectsActive) {
      m_damageOverTimeEffectsActive = false;
      m_renderer.material.color = new Color (1.0f, 1.0f, 1.0f, 1.0f);
    }
    
  }

  public virtual float GetCurrentHitPoints () {
    return m_currentHitPoints;
  }

  public virtual void SetCurrentHitPoints (float hp) {
    m_currentHitPoints = hp;
    // Requires a nonzero m_maxHitPoints. The percentage can go negative on overkill.
    m_hpPercentage = m_currentHitPoints / m_maxHitPoints;
  }

  public virtual bool ApplyDamage (float amount, TowerType towerType, int towerLevel) {
    return ApplyDamage(amount, towerType, towerLevel, DamageOverTimeEffectType.None);
  }

  public virtual bool ApplyDamage (float amount, TowerType towerType, int towerLevel,
                           DamageOverTimeEffectType dotEffectType) {
    // you can't kill, or be killed, when dead (maybe you're a zombie?)
    // you can't kill, nor be killed, when you've escaped(??)
    if (m_isDead || m_escaped) {
      return false;
    }

    // increase damage to target if holding tech is leveled up and creep is held
    if (m_holdingTechBonusActive && m_holdingEffectActive) {
      // Bonus is a fraction of the incoming damage, applied before resistance. A bonus of 0.5
      // turns 10 damage into 15, then into 7.5 after a resistance of 0.5.
      amount = amount + (amount * m_holdingTechDamageBonus);
    }

    // The resistance array is indexed by tower type cast to int. It must have an entry for every
    // tower type that can deal damage.
    amount = amount * m_resistances[(int)towerType];
    GameStats.RegisterDamage((int)(TowerType.DisruptionLightning == towerType ? TowerType.Disruption : towerType), towerLevel, dotEffectType, amount);

    // don't kill the creep just because you've been hurt
    // let it go on (alone, forever), until its hitpoints are less than or equal to 0
    SetCurrentHitPoints(m_currentHitPoints - amount);
    // Death is detected here, but m_isDead is only set inside the CreepDied coroutine. Because the
    // coroutine starts at once, it sets the flag before any further hit can arrive. Moving the
    // dead collider to its own layer keeps towers and projectiles from hitting it during the
    // fade-out.
    if (m_currentHitPoints <= 0f) {
      // why don't we just turn off the collider instead, you say,
      // and let the bullets just fly through the critter
      // we see no point in this, you say, it's all flying bullet
      // and not creeps, my friend, the creep is dead
      // except perhaps the collider still exists
      // idk,LOL
      m_collider.gameObject.layer = GameControl._layerCreepCollidersDead;
      m_lifeBar.gameObject.SetActiveRecursively(false);
      // The return value is true only on the hit that kills. Callers can use it to count a kill
      // exactly once.
      StartCoroutine(CreepDied());
      return true;
    }

    return false;
  }

  // i hope this wasn't a life of luxury.  a life of pain isn't worth living 
  public virtual IEnumerator CreepDied () {
    m_isDead = true;

    // add resources
    if (m_resourceValue > 0) {
      // Reward is added before the fade, so it is granted even if the creep is despawned early.
      m_gameControl.AddResources(m_resourceValue + m_gameControl.GetBonusResources(this));
    }

    // fade out the dead creep
    m_renderer.material.shader = s_transparentShader;
    float lerpT = 0.0f;
    while (lerpT < 1.0f) {
      // The fade takes about a quarter second, because lerpT rises at four units per second.
      lerpT += Time.deltaTime * 4.0f;
      float lerpValue = Mathf.Lerp (1.0f, 0.0f, lerpT);
      Color col = m_renderer.material.color;
      col.a = lerpValue;
      m_renderer.material.color = col;

      if (null != m_blobShadowTransform) {
        Vector3 shadowScale = m_blobShadowTransform.localScale;
        shadowScale.x = lerpValue;
        m_blobShadowTransform.localScale = shadowScale;

        shadowScale = m_blobShadowTransform.localScale;
        shadowScale.y = lerpValue;
        m_blobShadowTransform.localScale = shadowScale;
      }

      yield return null;
    }
    // The standard shader is restored before despawning, so a pooled creep starts from its normal
    // look.
    m_renderer.material.shader = m_standardShader;

    // A creep that died mid-turn still has its body detached by AdjustOffsetForTurning. It is
    // re-parented here so the pooled object comes back whole.
    if (m_bodyTransform.parent == null) { // strip the Suit, it's full of holes!
      m_bodyTransform.parent = m_transform;
      m_targetingCenter.parent = m_transform;
      m_trophyAura.parent = m_transform;
    }

    if (m_holdingSpiralEffect != null) {
      DeactivateHoldingSpiralEffect();
    }

    m_gameControl.OnCreepKilled(this);
    Despawn ();
  }

  public virtual void ApplySlow (int slowType, float slowFactor, float duration) {

    if (m_isDead || m_escaped) {
      return;
    }
    
    float currentTime = Time.fixedTime;

    // don't try and apply stun anymore
    if (slowType == ((int)SlowEffectType.RocketStun)) {
      if (currentTime < m_nextStunTime) {
        return;
      }
      else {
        m_nextStunTime = currentTime + s_stunTimeInterval;
      }
    }
    else { 
      // modify slow with resistance, if applicable
      TowerType towerType = s_towerForSlowEffectType[slowType];
      if (TowerType.None != towerType) {
        float resistance = m_resistances[(int)s_towerForSlowEffectType[slowType]];

        // check for inequality to see if we need to apply resistance
        // this will prevent rounding errors (particularly between Unity slider 
        // values and .NET float values) from causing a problem
        if (!GameControl.FloatsEqual(resistance, 1.0f)) {
          // Resistance scales how much speed is taken away, not the factor itself. A factor of 0.4
          // with a resistance of 0.5 becomes 1 - 0.6 * 0.5 = 0.7.
          slowFactor = 1 - ((1.0f - slowFactor) * resistance);
        }
      }
    }

    float tentativeSlowEffectEnd = currentTime + duration;
    m_slowEffectsActive = true; // cache flag so update encounters negligible performance hit        

    // Per slow type, a stronger slow replaces the current one along with its end time. A slow of
    // equal strength only extends the end time. A weaker slow is ignored while the current one
    // lasts.
    if (currentTime >= m_slowEffectEndTimes[slowType]) { 
      // previous effect has ended as per times
      m_slowEffectEndTimes[slowType] = tentativeSlowEffectEnd;
      m_slowEffectFactors[slowType] = slowFactor;
    }
    else if (slowFactor < m_slowEffectFactors[slowType]) {
      // apply new slow effect (overwriting the current slower one)
      m_slowEffectEndTimes[slowType] = tentativeSlowEffectEnd;
      m_slowEffectFactors[slowType] = slowFactor;
    }
    else if (slowFactor == m_slowEffectFactors[slowType]) {
      // dailites? another one? is there more than one?
      // okay, if there's more than one, just reset the timing so it's as strong as possible
      // you dig that shit, homie?
      if (tentativeSlowEffectEnd > m_slowEffectEndTimes[slowType]) {
        m_slowEffectEndTimes[slowType] = tentativeSlowEffectEnd;
      }
    }
    // else -- just ignore effect, since it's not as severe as the current one
    
    // update the slow effect (we would have to wait for next period of effects
    // to get this update, so just force it now (we're lazy!)
    UpdateSlowEffects();
  }

  public virtual void ApplyDamageOverTime(int type, int numTicks, 
                                                float damagePerTick, float tickInterval) {
    
    if (m_isDead || m_escaped) {
      return;
    }
    
    m_damageOverTimeEffectsActive = true; // cache flag so update encounters negligible performance hit        
    
    // A new damage-over-time effect of the same damage per tick only refreshes the tick count to
    // the larger value, keeping the schedule. A different one replaces the current effect only if
    // its total damage (ticks times damage) is larger. For example, 4 ticks of 5 is replaced by 3
    // ticks of 8, since 20 is less than 24.
    if (m_damageOverTimeEffectTicksRemaining[type] == 0) {
      // previous effect has ended
      m_damageOverTimeEffectTicksRemaining[type] = numTicks;
      m_damageOverTimeEffectDamage[type] = damagePerTick;
      m_damageOverTimeEffectIntervals[type] = tickInterval;
      m_damageOverTimeEffectNextTickTimes[type] = Time.fixedTime + tickInterval;
    }
    else if (m_damageOverTimeEffectDamage[type] == damagePerTick) {
      // overprotective, advanced-level parent: "your mom is in the other castle!"
      if (m_damageOverTimeEffectTicksRemaining[type] < numTicks) {
        m_damageOverTimeEffectTicksRemaining[type] = numTicks;
      }
    }
    else if (m_damageOverTimeEffectTicksRemaining[type] * 
             m_damageOverTimeEffectDamage[type] < numTicks * damagePerTick) {
      // otherwise, the dotEffect with a greater total damage is applied
      m_damageOverTimeEffectTicksRemaining[type] = numTicks;
      m_damageOverTimeEffectDamage[type] = damagePerTick;
      m_damageOverTimeEffectIntervals[type] = tickInterval;
      m_damageOverTimeEffectNextTickTimes[type] = Time.fixedTime + tickInterval;
    }
    // else do nothing; the current dot effect will be applied since it has a greater
    // total damage.
    
  }

  public virtual void ResetLayer () {
    int layer;
    // decide which creep layer collider to use, depending on if we're
    // flying or not, or a boss or not
    if (m_isFlying) {
      layer = !m_isBoss ?
                GameControl._layerCreepCollidersAir :
                GameControl._layerCreepBossCollidersAir;
    }
    else {
      layer = !m_isBoss ?
                GameControl._layerCreepCollidersGround :
                GameControl._layerCreepBossCollidersGround;
    }

    m_collider.gameObject.layer = layer;
  }

  // Should be called before the creep begins rotating for a new segment so as not to pass
  // too close to the
  // edge of the walkway.  After its turning is done, AdjustOffset() should be called again
  // with preTurn = false so that targeting will work correctly.
  public virtual void AdjustOffsetForTurning (bool preTurn) {
    if (preTurn) {
      m_bodyTransform.parent = null;
      m_targetingCenter.parent = null;
      if (m_isTrophyCreep) {
        m_trophyAura.transform.parent = null;
      }
    }
    else {
      m_bodyTransform.parent = m_transform;
      m_targetingCenter.parent = m_transform;
      if (m_isTrophyCreep) {
        m_trophyAura.parent = m_transform;
      }
    }
  }
  
  public virtual void RandomizeBodyPosition (float minOffset, float maxOffset) {
    float xOffset = CreepPositionRandomizer.GetOffset(minOffset, maxOffset);
    float zOffset = CreepPositionRandomizer.GetOffset(minOffset, maxOffset);

    // Offsets start from the positions cached on first initialization, so repeated spawns do not
    // accumulate drift. Body, targeting center and aura all get the same x and z offset so
    // targeting stays on the visible body.
    m_bodyTransform.localPosition = m_initialBodyPosition;
    Vector3 bodyPosition = m_bodyTransform.localPosition;
    bodyPosition.x += xOffset;
    bodyPosition.z += zOffset;
    m_bodyTransform.localPosition = bodyPosition;

    m_targetingCenter.localPosition = m_initialTargetingCenterPosition;
    Vector3 targetingCenterPosition = m_targetingCenter.localPosition;
    targetingCenterPosition.x += xOffset;
    targetingCenterPosition.z += zOffset;
    m_targetingCenter.localPosition = targetingCenterPosition;

    if (m_isTrophyCreep) {
      m_trophyAura.localPosition = m_initialTrophyAuraPosition;
      Vector3 trophyAuraPosition = m_trophyAura.localPosition;
      trophyAuraPosition.x += xOffset;
      trophyAuraPosition.z += zOffset;
      m_trophyAura.localPosition = trophyAuraPosition;
    }
  }

  /// <summary>
  /// Runs as a coroutine. Everything above the fade loop takes effect on the first frame; the
  /// fade-in then takes about a quarter second.
  /// </summary>
  public virtual IEnumerator Initialize (SpawnPath spawnPath, int waveIndex,
                                          bool isTrophyCreep) {
    // Note: The code in this Initialize() method must work the same if it's being called during 
    // the first Awake() of a new prefab, or when it is re-fetched from a pool.
    if (m_isNewObject) {
      OnFirstInitialize();
      m_isNewObject = false;
    }

    // The layer is reset here because a creep that died was moved to the dead-collider layer, and
    // pooled creeps keep it.
    ResetLayer(); // in case the creep was just killed and thus in a temporary layer,
                  // or if it just spawned

    m_waveIndex = waveIndex;
    m_isTrophyCreep = isTrophyCreep;

    m_renderer.material.color = new Color (1.0f, 1.0f, 1.0f, 1.0f);

    m_escaped = false;
    m_isDead = false;
    m_slowFactor = 1.0f;


    m_distanceTraveled = 0;
    m_distanceToExit = spawnPath.GetDistanceToExit();

    m_wasHitByEnergyBall = false;

    if (isTrophyCreep) {
      m_trophyAura.gameObject.active = true;
    }
    else {
      m_trophyAura.gameObject.active = false;
    }

    if (null != m_blobShadowTransform) {
      // yet again, despite my profuse apologies, because we're playing
      // with pooled creep prefabs, we need to make sure we reset the blob
      // shadow size, which gets shrunk during the CreepEscaped() or CreepDied()
      Vector3 shadowScale = m_blobShadowTransform.localScale;
      shadowScale.x = 1.0f;
      m_blobShadowTransform.localScale = shadowScale;

      shadowScale = m_blobShadowTransform.localScale;
      shadowScale.y = 1.0f;
      m_blobShadowTransform.localScale = shadowScale;
    }

    if (m_holdingSpiralEffect != null) {
      DeactivateHoldingSpiralEffect();
    }
    
    // NOTE: We don't set the parent of the m_bodyTransform back to the 
    // creepRoot, otherwise bad creep offset issues will occur, as the
    // offset adjusts are currently dependant on this transform being 
    // congruent with its parent's local origin.
    
    if (m_rotationSpeed == 0 || m_bodyTransform == null) {
      m_isRotating = false;
    }
    else {
      m_isRotating = true;
    }
    
    m_adjustedRotationSpeed = m_rotationSpeed;

    if (m_minBodyOffset != 0 || m_maxBodyOffset != 0) {
      RandomizeBodyPosition(m_minBodyOffset, m_maxBodyOffset);
    }


    // reset effects
    
    m_slowEffectsActive = false;
    m_damageOverTimeEffectsActive = false;
    m_holdingEffectActive = false;
    // DeactivateHoldingSpiralEffect above already cleared this reference; it is cleared again
    // along with the other effect state.
    m_holdingSpiralEffect = null;
    
    // The slow and damage-over-time arrays are allocated once in OnFirstInitialize and only
    // cleared here. Initialize must therefore have run OnFirstInitialize before this point.
    for (int i = 0; i < _numSlowEffectTypes; i++) {
      m_slowEffectFactors[i] = 1.0f;
      m_slowEffectEndTimes[i] = 0;
    }
    
    for (int i = 0; i < _numDamageOverTimeEffectTypes; i++) {
      m_damageOverTimeEffectDamage[i] = 0;
      m_damageOverTimeEffectIntervals[i] = 0;
      m_damageOverTimeEffectNextTickTimes[i] = 0;
      m_damageOverTimeEffectTicksRemaining[i] = 0;
    }
    
    float currentTime = Time.fixedTime;
    m_nextEffectUpdateTime = currentTime + _effectUpdateInterval;
    // Setting the next stun time to now allows a stun immediately after spawning.
    m_nextStunTime = currentTime;
    
    // turn on lifebar
    m_lifeBar.UpdateFromCreep(1.0f);
    m_lifeBar.gameObject.SetActiveRecursively(true);
    
    // intialize creep attributes
    m_creepPathing.Initialize(spawnPath);

    // intialize animations
    if (m_animationTransform == null && m_transform.renderer != null) {
      // show renderer of creep root
      m_transform.renderer.enabled = true;
    }
    SetAnimationSpeed(m_animationSpeed);
    if (m_animationMove != null) {
      m_animationTransform.animation.Play(m_animationMove.name);
    }

    // fade creep in to keep it subtle when it first appears
    m_renderer.material.shader = s_transparentShader;
    float lerpT = 0.0f;
    while (lerpT < 1.0f) {
      lerpT += Time.deltaTime * 4.0f;
      float lerpValue = Mathf.Lerp (0, 1.0f, lerpT);
      Color col = m_renderer.material.color;
      col.a = lerpValue;
      m_renderer.material.color = col;
      yield return null;
    }
    m_renderer.material.shader = m_standardShader;
  }

  public virtual void SetAnimationSpeed (float speed) {
    if (m_animationTransform != null && m_animationTransform.animation != null) {
      foreach (AnimationState animationState in m_animationTransform.animation) {
        animationState.speed = speed;
      }
    }
  }

  public virtual void UpdateAttributes (Creep creepPrefab, SpawnGroup spawnGroup, 
                                         WaveScalingDifficultyNode scalingNode,
                                         int waveNumber) {

    // Without a scaling node, health and reward keep whatever values they had before, which may be
    // from an earlier spawn of this pooled creep.
    if (null == scalingNode) {
      Debug.Log("<>--<>--<>-- Wave scaling node is null! " +
                "You must add wave scaling nodes to the SpawnManager object " +
                "in the scene. --<>--<>--<>");
      return;
    }

    CreepStatsOverride statsOverride = spawnGroup.m_spawnWave.m_creepStatsOverride;

    // first update the unscaled values to the overrides, if applicable
    // NOTE: in the case of HP, all creeps are scaled by the base HP scale factor
    float unscaledBaseHp = ((statsOverride.m_overrideCreepHp) ?
                             statsOverride.m_creepBaseHp :
                             creepPrefab.m_maxHitPoints) * m_baseHpScaleFactor;
    float unscaledBaseResourceValue = (statsOverride.m_overrideResourceValue) ?
                                      statsOverride.m_resourceBaseValue :
                                      creepPrefab.m_resourceValue;
                             
    // then scale them by the scaling node, with respect to the waveNumber
    m_maxHitPoints = (unscaledBaseHp) + 
                     (unscaledBaseHp * scalingNode.m_creepHpScale * waveNumber);
                             
    m_resourceValue = unscaledBaseResourceValue + 
                      (unscaledBaseResourceValue * RESOURCE_WAVE_SCALING * waveNumber);
                             
    // Health is set after scaling. If this runs after Initialize, the creep starts at full scaled
    // health.
    m_currentHitPoints = m_maxHitPoints;
    m_hpPercentage = 1;
  }

  public virtual void CreepEscaped () {

    m_escaped = true;
    m_lifeBar.gameObject.SetActiveRecursively(false);
    if (m_holdingSpiralEffect != null) {
      DeactivateHoldingSpiralEffect();
    }
    m_gameControl.OnCreepEscaped(this, 1.0f);
    Despawn ();
  }

  public virtual void Despawn () {
    if (m_animationMove != null) {
      m_animationTransform.animation.Stop(m_animationMove.name);
    }
    // The creep must have come from the "Creeps" pool.
    PoolManager.Pools["Creeps"].Despawn(m_transform);
  }
}
