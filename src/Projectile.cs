using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Homing pooled projectile. Initialize must run before SeekTarget; Hit runs once per shot, then
/// Despawn returns the object to the "Towers" pool.
/// </summary>
public class Projectile : MonoBehaviour
{
    public TowerAttackType m_towerAttackType;

	//attributes defined in prefab
	public float m_speed;
	
	public float m_curveAngle;
	
	public Transform m_hitEffect, m_hitEffectTwo;
	
	public AudioClip m_soundEffect;
	public float m_soundEffectRange;
	
	public TrailRenderer m_trailRenderer;
	private Transform m_trailRendererTransform;
	
	private Tower		m_tower;	
	private Creep		m_target; //target.gameObject.tag == hostile
	
	private int m_altitudeMask;
	
	private float		m_damage;
	private float		m_splashRadius;
	private float		m_slowFactor;
	private float 		m_slowDuration;
	private SlowEffectType m_slowType;
	private int			m_damageOverTimeTicks;
	private float       m_damageOverTimeTickInterval;
	private float       m_damageOverTimeTickDamage;
    private DamageOverTimeEffectType m_damageOverTimeType;

    private float       m_triggerPoint;
    private float       m_initialTargetDist;
	private float		m_targetDist;
	private Vector3		m_lastTargetPosition;
	private bool		m_hitTarget;

    private bool        m_applyMortarBonus;
    private float       m_mortarBossDamageBonus;
	
	//quaternions and Vector3s are structs so they are passed by value instead
	//of by reference -- so to speed things up they will be global rather than
	//local variables.  These values have no meaning outside the function in
	//which they are used.
	private Quaternion	m_dir;
	private float m_pi = 3.1415927f;
	
	private Transform 	m_transform;

    private AudioSource m_audio;
    private GameObject m_audioObject;
	
	private bool m_isNewObject = true;
    private TowerType m_sourceTowerType;
    private int m_sourceTowerLevel;

    private bool m_usingFastTrailRenderer;
    private FastTrailRenderer m_fastTrailRenderer;

    private Vector3 m_startPosition;
    private Quaternion m_startRotation;

    /// <summary>
    /// Defaults only; Initialize resets m_triggerPoint each shot and copies the rest from the
    /// firing tower.
    /// </summary>
    public Projectile()
    {
        m_speed = 10;
        m_soundEffectRange = 10;
        m_slowType = SlowEffectType.None;
        m_damageOverTimeType = DamageOverTimeEffectType.None;
        m_triggerPoint = 0.5f;
    }

    //optimization to avoid calling GetComponent during attack
    public virtual void OnFirstInitialize(Tower tower)
    {
        gameObject.tag = "Projectile";
        m_transform = transform;
        if(m_trailRenderer != null) m_trailRendererTransform = m_trailRenderer.transform;
        else m_trailRendererTransform = null;

        // The mortar boss bonus is decided once, from the tower given on the first Initialize, and
        // is never rechecked on reuse.
        if(TowerType.Mortar == tower.m_towerType && tower.m_tierThreeTechPoints != 0)
        {
            m_applyMortarBonus = true;
            m_mortarBossDamageBonus = Tower.s_mortarTechBossDamageBonus;
        }
        else
        {
            m_applyMortarBonus = false;
            m_mortarBossDamageBonus = 0;
        }

        // The audio object is created only once per pooled projectile and reused, so a sound can
        // keep playing after the projectile is despawned.
        if(m_soundEffect != null)
        {
            //sound effects are attached to their own object with an AudioSource
            m_audioObject = new GameObject("ImpactSound");
            m_audio = (AudioSource)m_audioObject.AddComponent(typeof(AudioSource));

            m_audio.minDistance = m_soundEffectRange;
            m_audio.clip = m_soundEffect;
            m_audio.loop = false;
            m_audio.playOnAwake = false;
            m_audioObject.transform.parent = GameControl.GetGameControlInstance().m_towerAttackAudioInstances.transform;
        }

        //the renderer might actually be an object with a child render component, thus this call
        m_fastTrailRenderer = (m_trailRenderer == null ? null : (FastTrailRenderer)m_trailRenderer.GetComponent(typeof(FastTrailRenderer)));

        m_usingFastTrailRenderer = m_fastTrailRenderer != null;
    }

    //the projectile was found to be slightly faster after switching from pooling to manually despawning and reusing
    //one object for multiple shots
	public virtual void Initialize(Tower tower, Transform target)
	{
        // Cached references are set up only once; later shots reuse them.
        if (m_isNewObject) OnFirstInitialize(tower);
		m_isNewObject = false;
		
		// Clamped to 0..65 degrees so the arc offset in SeekTarget stays bounded.
		m_curveAngle = Mathf.Clamp(m_curveAngle, 0.0f, 65.0f);

        m_hitTarget = false;
        // Reset because a previous shot may have changed it from the collider size.
        m_triggerPoint = 0.5f;

        //just despawn the projectile if its target data wasn't set
		if(null == target)
		{
            // A null target still goes through Despawn so the pooled object is returned.
            StartCoroutine(Despawn());
		}
		else
        {
            if(m_usingFastTrailRenderer) m_fastTrailRenderer.Initialize();

            //enable projectile if it is currently disabled
            if (null != renderer) renderer.enabled = true;

            // Saved so the trail can be pinned to the muzzle until its first update.
            m_startPosition = m_transform.position;
            m_startRotation = m_transform.rotation;

            //save source tower data for experience tables
            m_sourceTowerType = tower.m_towerType;
            m_sourceTowerLevel = tower.m_towerLevel;

			m_tower = tower;
            m_target = target.GetComponent<Creep>();
			
			//save necessary tower values
			m_altitudeMask = tower.m_altitudeLayerMask;
			// Stats are copied now, so later tower upgrades or sales do not change a shot already
			// in flight.
			m_damage = tower.m_adjustedDamage;
			m_splashRadius = tower.m_adjustedSplashRadius;
			m_slowType = tower.m_slowType;
			m_slowFactor = tower.m_adjustedSlowFactor;
			m_slowDuration = tower.m_adjustedSlowDuration;
			m_damageOverTimeType = tower.m_damageOverTimeType;
			m_damageOverTimeTicks = tower.m_adjustedDamageOverTimeTicks;
			m_damageOverTimeTickDamage = tower.m_adjustedDamageOverTimeTickDamage;
			m_damageOverTimeTickInterval = tower.m_adjustedDamageOverTimeTickInterval;

            if(tower.m_isReapingTower && TowerAttackType.ChaoticReapingBolt == m_towerAttackType)
            {
                // Example: with 100 damage and a bonus of 0.5, the bolt deals 150.
                m_damage += m_damage * Tower.s_reapingTechMegaBoltDamageBonus;
            }
			
            //the targeting center marks the middle of a creep, so that is where we're going to aim
            m_lastTargetPosition = m_target.m_targetingCenter.position;

            BoxCollider creepCollider = (BoxCollider)target.gameObject.GetComponent(typeof(BoxCollider));
            if(creepCollider != null)
            {
                //average the collider size -- the collider size is only X and Z wide, but the projectile should
                //still hit all sides of the creep
                m_triggerPoint = (creepCollider.size.x + creepCollider.size.z) * 0.25f;
            }

			// Used as the divisor for arc progress in SeekTarget, so it must be non-zero.
			m_initialTargetDist = Vector3.Distance(m_transform.position, m_lastTargetPosition);
			
			//for this if/else statement m_target is too long to readably type in
			Creep creep = m_target;
			
			if(TowerType.Gun == tower.m_towerType)
			{
				// Index 0 of the damage over time ticks is read as the fire effect.
				bool onFire = tower.m_tierOneTechPoints > 0 && creep.m_damageOverTimeEffectsActive && creep.m_damageOverTimeEffectTicksRemaining[0] > 0;
				bool isBoss = tower.m_tierTwoTechPoints > 0 && creep.m_isBoss;
				
				// The gun damage values replace the base damage instead of adding to it.
				if(onFire && isBoss)
					m_damage = tower.m_adjustedGunDamageAgainstBossOnFire;
				else if(onFire)
					m_damage = tower.m_adjustedGunDamageAgainstFire;
				else if(isBoss)
					m_damage = tower.m_adjustedGunDamageAgainstBoss;
			}
            else if (TowerType.Skywatch == tower.m_towerType && tower.m_tierThreeTechPoints != 0)
            {
                // APPLY CHARGE BONUS!
                m_damage += m_damage * Tower.s_skywatchTechChargingBonusPerSecond * Mathf.Min(Time.fixedTime - tower.m_skywatchChargeStartTime, Tower.s_skywatchTechMaxChargeTime);
            }

            //move toward target
            StartCoroutine(SeekTarget());
		}
	}
	
	/// <summary>
	/// Runs once each fixed update until Hit; the overshoot check happens before the yield, so the
	/// hit lands on the step after the final move.
	/// </summary>
	public virtual IEnumerator SeekTarget()
	{
		//declare variable outside of the loop for speed -- it shouldn't be reset every loop
		float movementDistance = 0;
		
        bool wouldOvershoot = false;
        int yieldCount = 0;
		//always check that the target isn't overshot before continuing movement
        while (!m_hitTarget)
        {
            yieldCount++;
            // yieldCount starts at 0 and is incremented first, so this test always passes.
            if (yieldCount > 0)
            {
                if (wouldOvershoot || Vector3.Distance(m_transform.position, m_lastTargetPosition) < m_triggerPoint)
                {
                    Hit();

                    break;
                }
            }
            //if we didn't hit the projectile then wait for the next update and do some more calculations
            yield return new WaitForFixedUpdate();

            //if the target was despawned in the middle of the attack then target.gameObject would normally
            //cause a reference not set to an instance of an object crash
            //instead of despawning targets on attack when they have a tag mismatch (memory leak of pool entry),
            //the projectile continues toward the target's last known position
            if (null != m_target)
            {
                m_targetDist = Vector3.Distance(m_transform.position, m_target.m_targetingCenter.position);

                m_dir = Quaternion.LookRotation(m_target.m_targetingCenter.position - m_transform.position);
                m_transform.rotation = m_dir;


                //should be able to continue seeking but not let any damage go through -- the target continues
                //moving in the update loop at equal or higher priority, so this shouldn't have any negative
                //effect -- except for MAYBE solving the ghost projectile problem
                m_lastTargetPosition = m_target.m_targetingCenter.position;

                //the target is dead!
                if (m_target.m_isDead || m_target.m_escaped || m_target.GetCurrentHitPoints() <= 0) m_target = null;
            }
            else
            {
                m_targetDist = Vector3.Distance(m_transform.position, m_lastTargetPosition);

                m_dir = Quaternion.LookRotation(m_lastTargetPosition - m_transform.position);
                m_transform.rotation = m_dir;
            }

            //apply curve angle
            float degrees = m_transform.rotation.eulerAngles.x - (-90.0f + m_curveAngle*Mathf.Sin(0.6f * m_pi * ((m_initialTargetDist - m_targetDist) / m_initialTargetDist + 0.3f * m_pi)));

            Quaternion currRot = m_transform.rotation;
            Vector3 eulers = currRot.eulerAngles;
            eulers.x = degrees;
            currRot.eulerAngles = eulers;
            m_transform.rotation = currRot;

            // Speed is in units per second, scaled to one fixed step.
            movementDistance = m_speed * Time.fixedDeltaTime;
            //prevent movement from overshooting target
            if (movementDistance > m_targetDist)
            {
                movementDistance = m_targetDist;
                wouldOvershoot = true;
            }

            // The projectile moves along local up, so the curved pitch must already be applied.
            m_transform.Translate(Vector3.up * movementDistance);

            if(m_usingFastTrailRenderer && !m_fastTrailRenderer.m_sawFirstUpdate)
            {
                m_trailRendererTransform.position = m_startPosition;
                m_trailRendererTransform.rotation = m_startRotation;
            }
        }
	}
	
	public virtual void ApplyDamage(Creep target, float amount)
	{
        // The tower may be gone by the time of the hit, so only the kill notice depends on it.
        if (target.ApplyDamage(amount, m_sourceTowerType, m_sourceTowerLevel) && m_tower != null)
		{
			//tell the original tower that it killed the creep
			m_tower.OnCreepKilled();
		}
	}
	
	public virtual void Hit()
	{
		// Setting this first stops the SeekTarget loop from calling Hit again.
		m_hitTarget = true;

        Transform hitEffect = m_hitEffect;

        //these effects occur on touch, so they don't need to wait for a collider check
		if(m_target != null)
		{
			ApplyDamage(m_target, m_damage);
			
			if(m_slowDuration > 0)
				m_target.ApplySlow((int)m_slowType, m_slowFactor, m_slowDuration);
			
			if(m_damageOverTimeTicks > 0)
				m_target.ApplyDamageOverTime((int)m_damageOverTimeType,
											 m_damageOverTimeTicks,
											m_damageOverTimeTickDamage,
											m_damageOverTimeTickInterval);
		}
		
		//area of effect damage
		if(m_splashRadius > 0)
		{
			// The splash is centred on the projectile, not the creep, and the altitude mask limits
			// it to the tower's target layers.
			Collider[] cols = Physics.OverlapSphere(m_transform.position, m_splashRadius, m_altitudeMask);
			
			float damage = m_damage;
			
			if(m_applyMortarBonus)
			{
			    // Any boss inside the splash raises splash damage and switches to the second hit
			    // effect.
			    bool bossInSplash = false;
			    foreach (Collider col in cols)
			    {
			        // Every collider on the mask is expected to sit under a Creep parent.
			        Creep creep = col.transform.parent.GetComponent<Creep>();
			        if (creep.m_isBoss)
			        {
			            bossInSplash = true;
			            break;
			        }
			    }

			    if (bossInSplash)
			    {
                    damage += damage * m_mortarBossDamageBonus;
                    hitEffect = m_hitEffectTwo;
			    }
			}
			
			//note: the creep parameters have been cut down across the board to just Creep, down from Transform, Creep,
			//CreepProperties -- the amount of casting throughout alone almost guarentees a slow down from the
			//previous way component references were handled
			foreach(Collider col in cols)
			{
				//skip applying the explosive damage to the primary target -- that damage is being applied by the call
				//to ApplyDamage up above
				Creep creep = col.transform.parent.GetComponent<Creep>();
				// The main target already took direct damage above; this check keeps it from being
				// hit twice.
				if(creep == m_target) continue;
				
				ApplyDamage(creep, damage);
				
				if(m_slowDuration > 0)
					creep.ApplySlow((int)m_slowType, m_slowFactor, m_slowDuration);
				
				if(m_damageOverTimeTicks > 0)
					creep.ApplyDamageOverTime((int)m_damageOverTimeType,
			                                   m_damageOverTimeTicks, 
							                   m_damageOverTimeTickDamage,
										       m_damageOverTimeTickInterval);
			}
		}
		
		//play hit effect
		if(hitEffect != null)
            Instantiate(hitEffect, m_transform.position, Quaternion.identity);
		
		//play sound effect
		if(m_soundEffect != null)
		{
			m_audioObject.transform.position = m_transform.position;
			m_audio.Play();
		}
		
        // The trail end follows the creep while the trail fades out.
        if (m_usingFastTrailRenderer && null != m_target) m_fastTrailRenderer.SetTargetTransform(m_target.m_targetingCenter);

        StartCoroutine(Despawn());
	}
	
	/// <summary>
	/// The object returns to the pool only after the trail and the impact sound have had time to
	/// finish.
	/// </summary>
	public virtual IEnumerator Despawn()
    {
        //disable projectile -- this personally looks better than the abrupt trail renderer stop
        if (null != renderer) renderer.enabled = false;

        float despawnDelay = 0;
		//attempt to continue any existing trail material until its time bound has exceeded
        if (null != m_trailRenderer)
        {
            //wait for the trail to finish before despawning
            yield return new WaitForSeconds(m_trailRenderer.time);

            //disable the renderer -- the performance might have an effect if the resources are reclaimed by the game
            m_trailRenderer.gameObject.active = false;

            //adjust despawn delay
            despawnDelay = m_trailRenderer.time;
        }


        //make sure the sound has time to play before despawning on the other end
        if (null != m_audio && m_audio.isPlaying) despawnDelay = Mathf.Max(despawnDelay, (m_audio.clip.length - m_audio.time));

        // Despawn with no delay is used when nothing needs to finish.
        if (0 == despawnDelay) PoolManager.Pools["Towers"].Despawn(m_transform);
        else PoolManager.Pools["Towers"].Despawn(m_transform, despawnDelay);
    }
}
