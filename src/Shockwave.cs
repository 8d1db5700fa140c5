/*
 * Runs a pooled, expanding ring attack from a tower. Initialize copies the tower's stats, resets
 * the per-burst flag and the material alpha, then starts the Expand coroutine. Expand grows the X
 * and Z scale from elapsed fixed time, spins the ring, fades it once past the fade distance, and
 * calls HitCreeps once when the ring reaches half its largest size. HitCreeps hits every creep in
 * a sphere of the full radius on the tower's altitude layers, and the object then goes back to the
 * "Towers" pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Shockwave : MonoBehaviour
{
    public TowerAttackType m_towerAttackType;
    
	//"defined" in prefab
	public float		m_expansionRate = 10;
	/// <summary>
	/// m_fadeOutPoint is the fraction of the radius where fading starts, and m_fadeOutExtension
	/// stretches the largest size past the radius.
	/// </summary>
	public float        m_fadeOutPoint = 0.5f, m_fadeOutExtension = 0.25f;
	public float		m_rotationDegreesPerSecond = 70;
	
	//transform of the object attached to this script.
	private Transform	m_transform;
	private Tower		m_tower;
	private int			m_altitudeMask;
	
	//ability stats
	private float		m_radius;
	private float		m_damage;
	private float		m_slowFactor;
	private float		m_slowDuration;
	private SlowEffectType	m_slowType;
	private int			m_damageOverTimeTicks;
	private float       m_damageOverTimeTickInterval;
	private float       m_damageOverTimeTickDamage;
	private DamageOverTimeEffectType m_damageOverTimeType;
    private float       m_fadeOutDistance;

    //store offsets derived from the radius to save on time
    private float       m_hitCreepsDistance;
    private float       m_radiusOffset;

		
	//other private data
	private bool		m_initialized = false;
	private float		m_timeInitialized = 0;

    /// <summary>
    /// Guards against damaging twice in one burst; Initialize resets it because the object is
    /// reused from the pool.
    /// </summary>
    private bool        m_hasCalledHitCreeps = false;

    /// <summary>
    /// Lets OnFirstInitialize cache the transform only on the first use of a pooled instance.
    /// </summary>
    private bool m_isNewObject = true;
    private TowerType m_sourceTowerType;
    private int m_sourceTowerLevel;

    public Shockwave()
    {
        m_slowType = SlowEffectType.None;
        m_damageOverTimeType = DamageOverTimeEffectType.None;
    }

    public virtual void OnFirstInitialize()
    {
        gameObject.tag = "Shockwave";
        m_transform = transform;
    }

    //object will be pooled and despawned rather than destroyed
    public virtual void Initialize(Tower tower, bool isUnstableBurst)
    {
        if (m_isNewObject) OnFirstInitialize();
        m_isNewObject = false;

        m_sourceTowerType = tower.m_towerType;
        m_sourceTowerLevel = tower.m_towerLevel;

        m_hasCalledHitCreeps = false;

		m_tower = tower;
		m_altitudeMask = tower.m_altitudeLayerMask;
		m_radius = tower.m_adjustedRange;
		m_damage = tower.m_adjustedDamage;
		m_slowType = tower.m_slowType;
		m_slowFactor = tower.m_adjustedSlowFactor;
		m_slowDuration = tower.m_adjustedSlowDuration;

        // The unstable burst boost is added before the derived distances below, so the fade and
        // hit points scale with it too.
        if(isUnstableBurst)
            m_radius += m_radius * Tower.s_disruptionTechUnstableRangeBoost;
		
		m_damageOverTimeType = tower.m_damageOverTimeType;
		m_damageOverTimeTicks = tower.m_adjustedDamageOverTimeTicks;
		m_damageOverTimeTickDamage = tower.m_adjustedDamageOverTimeTickDamage;
		m_damageOverTimeTickInterval = tower.m_adjustedDamageOverTimeTickInterval;

        // With radius 10 and the prefab defaults, the ring grows to 12.5, starts fading at 5 and
        // hits creeps at 6.25.
        m_radiusOffset = m_radius * (1 + m_fadeOutExtension);
        m_fadeOutDistance = m_radius * m_fadeOutPoint;

        m_hitCreepsDistance = m_radiusOffset * 0.5f;

        //object is resumed when it needs to be used
        //no longer disabling the renderer, it looks bad that the trail renderer for the shockwave remains
        Color color = m_transform.renderer.material.color;
        color.a = 1;
        m_transform.renderer.material.color = color;
        // Expand measures size from this time, so the growth follows elapsed time rather than the
        // number of steps.
        m_timeInitialized = Time.fixedTime;


        StartCoroutine(Expand());
	}
	
	public virtual IEnumerator Expand()
    {
		//control the size of the shockwave
		float size = 0;

        // Size is still zero here, so this only fires when the largest size is zero or negative
        // and the loop below never runs.
        if (size >= m_radiusOffset) HitCreeps();

		//used for early FadeOut -- the pop works better for this type of attack
		float fadePoint = m_fadeOutDistance;
		
		while (size < m_radiusOffset)
        {
			//worked better linear rather than exponential
            if (size > fadePoint)
            {
                // With radius 10, alpha drops from 1 to 0.5 when fading starts at size 5, then
                // falls linearly to 0 at size 11. Past that point it goes negative.
                float alphaValue = 0.5f * (m_radiusOffset - m_fadeOutDistance - (size - m_fadeOutDistance) * 1.25f) / (m_radiusOffset - m_fadeOutDistance);
                Color color = m_transform.renderer.material.color;
                color.a = alphaValue;
                m_transform.renderer.material.color = color;
            }

            // Size is updated after the fade check, so the fade uses the previous step's size.
            size = (Time.fixedTime - m_timeInitialized) * m_expansionRate;
            m_transform.localScale = new Vector3(size, m_transform.localScale.y, m_transform.localScale.z);
            m_transform.localScale = new Vector3(m_transform.localScale.x, m_transform.localScale.y, size);
			m_transform.Rotate(0, m_rotationDegreesPerSecond * Time.fixedDeltaTime, 0);

            // Damage uses the full m_radius however large the visible ring is at that moment.
            if(size > m_hitCreepsDistance && !m_hasCalledHitCreeps)
            {
                HitCreeps();
            }

            yield return new WaitForFixedUpdate();
        }

        Despawn();
    }

    public virtual void ApplyDamage(Creep target, float amount)
    {
        if (target.ApplyDamage(amount, m_sourceTowerType, m_sourceTowerLevel) && m_tower != null)
        {
            //tell the original tower that it killed the creep
            m_tower.OnCreepKilled();
        }
    }

    public virtual void HitCreeps()
    {
        m_hasCalledHitCreeps = true;

        Collider[] cols = Physics.OverlapSphere(m_transform.position, m_radius, m_altitudeMask);

        foreach (Collider col in cols)
        {
            // Each collider on the altitude layers must have a parent with a Creep component.
            Creep creep = col.transform.parent.GetComponent<Creep>();
            ApplyDamage(creep, m_damage);

            if(m_slowDuration > 0)
                creep.ApplySlow((int)m_slowType, m_slowFactor, m_slowDuration);

            if(m_damageOverTimeTicks > 0)
                creep.ApplyDamageOverTime((int)m_damageOverTimeType,
                                          m_damageOverTimeTicks,
                                          m_damageOverTimeTickDamage,
                                          m_damageOverTimeTickInterval);
        }
    }

    /// <summary>
    /// Despawning keeps the object alive for reuse, which is why Initialize resets all per-burst
    /// state.
    /// </summary>
    public virtual void Despawn() { PoolManager.Pools["Towers"].Despawn(m_transform); }
}
