/*
 * A pooled projectile that a tower fires at a creep. It steers toward the creep each physics step
 * along a sine-shaped curve, then applies damage, slow and damage over time to that creep or to
 * every collider inside a splash sphere. Initialize copies the tower's adjusted stats at launch
 * and starts SeekTarget. SeekTarget calls Hit on arrival, and Hit starts Despawn, which waits for
 * the trail and the impact sound before returning the transform to the "Towers" pool. Because
 * instances are reused, Initialize resets the per-flight state on every launch.
 */
using UnityEngine;
using System;
using System.Collections;

[System.Serializable]
public class Missile : MonoBehaviour {

    public TowerAttackType m_towerAttackType;
    public float m_speed = 10;
    public Transform m_hitEffect;
    public AudioClip m_soundEffect;
    public float m_soundEffectRange = 10;
    public TrailRenderer m_trailRenderer;
    /// <summary>
    /// Cached so SeekTarget can pin the trail to the launch pose until the fast trail renderer
    /// reports its first update.
    /// </summary>
    Transform m_trailRendererTransform;
    public bool m_fixedCurveX = false;
    public float m_maxCurveX = 30;
    public float m_maxCurveY = 15;
    public bool m_randCoeffX = true;
    public bool m_randCoeffY = true;
    public float m_coeffX = 1;
    public float m_coeffY = 1;

    Transform m_transform;
    AudioSource m_audio;
    GameObject m_audioObject;

    Tower m_tower;
    Creep m_target;

    int m_altitudeMask;

    float m_damage;
    float m_splashRadius;
    float m_slowFactor;
    float m_slowDuration;
    SlowEffectType m_slowType = SlowEffectType.None;

    int m_damageOverTimeTicks;
    float m_damageOverTimeTickInterval;
    float m_damageOverTimeTickDamage;
    DamageOverTimeEffectType m_damageOverTimeType = DamageOverTimeEffectType.None;

    /// <summary>
    /// Defaults only; Initialize overwrites these three from the tower's range and the random curve
    /// rolls.
    /// </summary>
    float m_maxRange = 15;
    float m_curveAngleX = 15;
    float m_curveAngleY = 15;

    float m_initialTargetDist;
    float m_targetDist;
    Vector3 m_lastTargetPosition;
    bool m_hitTarget;
    Quaternion m_dir;
    /// <summary>
    /// Arrival distance from the last known target position. It is reset to 0.5 on each launch and
    /// replaced by the target's box collider footprint when one exists.
    /// </summary>
    float m_triggerPoint = 0.5f;

    /// <summary>
    /// Makes OnFirstInitialize run once per pooled instance rather than on every launch.
    /// </summary>
    bool m_isNewObject = true;

    TowerType m_sourceTowerType;
    int m_sourceTowerLevel;

    bool m_usingFastTrailRenderer;
    FastTrailRenderer m_fastTrailRenderer;
    Vector3 m_startPosition;
    Quaternion m_startRotation;

    /// <summary>
    /// One-time setup: caches transforms, builds a separate impact-sound object under the game
    /// control's audio container, and detects a FastTrailRenderer beside the trail.
    /// </summary>
    public virtual void  OnFirstInitialize () {
		gameObject.tag = "Missile";
		m_transform = transform;
		if(m_trailRenderer != null)
			m_trailRendererTransform = m_trailRenderer.transform;
		else
			m_trailRendererTransform = null;

        if (m_soundEffect != null) {
            m_audioObject = new GameObject("ImpactSound");
            m_audio = (AudioSource)m_audioObject.AddComponent(typeof(AudioSource));
            m_audio.minDistance = m_soundEffectRange;
            m_audio.clip = m_soundEffect;
            m_audio.loop = false;
            m_audio.playOnAwake = false;

            m_audioObject.transform.parent = GameControl.GetGameControlInstance().m_towerAttackAudioInstances.transform;
        }

        m_fastTrailRenderer = (m_trailRenderer != null ? (FastTrailRenderer)m_trailRenderer.GetComponent(typeof(FastTrailRenderer)) : null);
        m_usingFastTrailRenderer = (m_fastTrailRenderer != null);
    }

    public virtual void  Initialize (Tower tower, Transform target) {
	    if(m_isNewObject) {
	        OnFirstInitialize();
	        m_isNewObject = false;
        }

		m_hitTarget = false;
		m_triggerPoint = 0.5f;

        // With no target the missile skips flight and despawns straight away.
        if (null == target)
             StartCoroutine(Despawn());
        else {
            if (m_usingFastTrailRenderer)
                m_fastTrailRenderer.Initialize();

            if (null != renderer)
                renderer.enabled = true;

            m_startPosition = m_transform.position;
            m_startRotation = m_transform.rotation;

            // Lightning-variant disruption towers are credited as plain Disruption when damage is
            // reported.
            m_sourceTowerType = TowerType.DisruptionLightning == tower.m_towerType ?
                TowerType.Disruption : tower.m_towerType;
            m_sourceTowerLevel = tower.m_towerLevel;
            m_tower = tower;
            m_target = target.GetComponent<Creep>();

            m_altitudeMask = tower.m_altitudeLayerMask;

            m_damage = tower.m_adjustedDamage;
            m_splashRadius = tower.m_adjustedSplashRadius;
            m_slowType = tower.m_slowType;
            m_slowFactor = tower.m_adjustedSlowFactor;
            m_slowDuration = tower.m_adjustedSlowDuration;
            
            m_maxRange = tower.m_adjustedRange;

            m_damageOverTimeType = tower.m_damageOverTimeType;
            m_damageOverTimeTicks = tower.m_adjustedDamageOverTimeTicks;
            m_damageOverTimeTickDamage = tower.m_adjustedDamageOverTimeTickDamage;
            m_damageOverTimeTickInterval = tower.m_adjustedDamageOverTimeTickInterval;

            m_lastTargetPosition = m_target.m_targetingCenter.position;
            // A box of size x=2, z=2 gives (2+2)/4 = 1, the average half-width of its footprint.
            var box = (BoxCollider)target.gameObject.GetComponent(typeof(BoxCollider));
            if (box != null)
                m_triggerPoint = (box.size.x + box.size.z) / 4;

            m_initialTargetDist = Vector3.Distance(m_transform.position, m_lastTargetPosition);

            // Rocket bonus grows with launch distance up to a cap. With distance 10 and factor
            // 0.02 the bonus is 0.2, turning 100 damage into 120 unless the cap is lower.
            if (tower.m_isRocketTower && tower.m_tierOneTechPoints != 0) {
                m_damage += m_damage * Mathf.Min(m_initialTargetDist * tower.m_tierOneTechFactor, Tower.s_rocketTechMaxBonusDamageFromTravelDistance);
            }

            // Curve strength scales with launch distance relative to tower range. At distance 7.5
            // of range 15 with m_maxCurveX 30, the free roll lands in [0, 15], and the fixed roll
            // lands in [10, 20].
            if (!m_fixedCurveX)
                m_curveAngleX = m_initialTargetDist / m_maxRange * UnityEngine.Random.Range(0, m_maxCurveX);
            else if (m_fixedCurveX)
                m_curveAngleX = m_initialTargetDist / m_maxRange * UnityEngine.Random.Range(m_maxCurveX - 10f, m_maxCurveX + 10f);
            
            m_curveAngleY = m_initialTargetDist / m_maxRange * UnityEngine.Random.Range(-m_maxCurveY, m_maxCurveY);
            
            // Coefficients in [0.5, 1.5] stretch or shorten how much of each sine wave is covered
            // over the flight.
            if (m_randCoeffX)
                m_coeffX = UnityEngine.Random.Range(.5f, 1.5f);
            
            if (m_randCoeffY)
                m_coeffY = UnityEngine.Random.Range(.5f, 1.5f);
            
            StartCoroutine(SeekTarget());
        }
	}

	public virtual IEnumerator SeekTarget () {
        float movementDistance;
        // Set when a step is clamped to the remaining distance, so the next loop pass hits without
        // moving again.
        bool wouldOvershoot = false;
        while (!m_hitTarget) {
            // The arrival test runs before the first wait, so a missile launched inside the
            // trigger distance hits at once.
            if (wouldOvershoot || (Vector3.Distance(m_transform.position, m_lastTargetPosition) < m_triggerPoint)) {
                Hit();
                break;
            } else {
                yield return new WaitForFixedUpdate();

                // Tracks the live creep until it dies, escapes or hits zero HP. After that the
                // missile flies to the last seen position, and a non-splash Hit then damages
                // nothing.
                if (m_target != null) {
                    m_targetDist = Vector3.Distance(m_transform.position, m_target.m_targetingCenter.position);
                    m_dir = Quaternion.LookRotation(m_target.m_targetingCenter.position - m_transform.position);
                    m_transform.rotation = m_dir;
                    m_lastTargetPosition = m_target.m_targetingCenter.position;

                    if (m_target.m_isDead || m_target.m_escaped || m_target.GetCurrentHitPoints() <= 0)
                        m_target = null;
                } else {
                    m_targetDist = Vector3.Distance(m_transform.position, m_lastTargetPosition);
                    m_dir = Quaternion.LookRotation(m_lastTargetPosition - m_transform.position);
                    m_transform.rotation = m_dir;
                }

                Quaternion rotation = m_transform.rotation;
                Vector3 euler = rotation.eulerAngles;
                // Progress p = (initial - current) / initial runs from 0 at launch to 1 at
                // arrival. The 90-degree pitch turns local up toward the target, since movement
                // uses Vector3.up. The curve term is +m_curveAngleX at launch, 0 halfway and, with
                // coefficient 1, -m_curveAngleX on arrival.
                euler.x = euler.x - (-90 + m_curveAngleX * Mathf.Sin(m_coeffX * Mathf.PI * ((m_initialTargetDist - m_targetDist)/m_initialTargetDist) + (Mathf.PI / 2)));
                rotation.eulerAngles = euler;
                m_transform.rotation = rotation;

                rotation = m_transform.rotation;
                euler = rotation.eulerAngles;
                // The yaw offset starts at 0 and, with coefficient 1, peaks at m_curveAngleY
                // halfway (p = 0.5) and returns to 0 on arrival.
                euler.y = euler.y - (m_curveAngleY * Mathf.Sin(m_coeffY * Mathf.PI * ((m_initialTargetDist - m_targetDist)/m_initialTargetDist)));
                rotation.eulerAngles = euler;
                m_transform.rotation = rotation;
                
                // The step is clamped to the remaining distance so the missile lands on the target
                // point instead of passing it.
                movementDistance = m_speed * Time.fixedDeltaTime;
                if (movementDistance > m_targetDist) {
                    movementDistance = m_targetDist;
                    wouldOvershoot = true;
                }
                m_transform.Translate(Vector3.up * movementDistance);
                
                // Holds the trail at the launch pose until the fast renderer has updated once, so
                // the trail starts from the muzzle.
                if(m_usingFastTrailRenderer && m_fastTrailRenderer.m_sawFirstUpdate == false)
                {
                    m_trailRendererTransform.position = m_startPosition;
                    m_trailRendererTransform.rotation = m_startRotation;
                }
            }
        }
    }

    /// <summary>
    /// The creep's ApplyDamage returns true on a kill, which is reported to the firing tower if it
    /// still exists.
    /// </summary>
    public virtual void ApplyDamage (Creep target, float amount) {
        if (target.ApplyDamage(amount, m_sourceTowerType, m_sourceTowerLevel))
            if (m_tower != null) m_tower.OnCreepKilled();
    }

    public virtual void Hit ()  {
        m_hitTarget = true;

        if (m_hitEffect != null) {
            Instantiate(m_hitEffect, m_transform.position, Quaternion.identity);
        }
        
        // A zero or negative splash radius means single-target mode, which does nothing if the
        // target was dropped during flight.
        if (m_splashRadius <= 0) {
            if (m_target != null) {
                ApplyDamage(m_target, m_damage);
                
                if (m_slowDuration > 0)
                    m_target.ApplySlow((int)m_slowType, m_slowFactor, m_slowDuration);
                
                if (m_damageOverTimeTicks > 0)
                    m_target.ApplyDamageOverTime((int)m_damageOverTimeType, m_damageOverTimeTicks, m_damageOverTimeTickDamage, m_damageOverTimeTickInterval);
            }
        } else {
            // Only colliders on the tower's altitude layers count. Each collider's parent is
            // expected to carry the Creep component.
            var hits = Physics.OverlapSphere(m_transform.position, m_splashRadius, m_altitudeMask);

            Creep creep;
            foreach (var hit in hits) {
                creep = hit.transform.parent.GetComponent<Creep>();
                ApplyDamage(creep, m_damage);
                
                if (m_slowDuration > 0)
                    creep.ApplySlow((int)m_slowType, m_slowFactor, m_slowDuration);

                if (m_damageOverTimeTicks > 0)
                    creep.ApplyDamageOverTime((int)m_damageOverTimeType, m_damageOverTimeTicks, m_damageOverTimeTickDamage, m_damageOverTimeTickInterval);
            }
        }

        if (m_soundEffect != null) {
            m_audioObject.transform.position = m_transform.position;
            m_audio.Play();
        }

        // Points the trail's end at the creep's center.
        if(m_usingFastTrailRenderer && null != m_target)
            m_fastTrailRenderer.SetTargetTransform(m_target.m_targetingCenter);

        StartCoroutine(Despawn());
    }

    /// <summary>
    /// Hides the mesh, waits out the trail's fade time, then despawns once the impact sound has
    /// finished.
    /// </summary>
    public virtual IEnumerator Despawn() {
        if (null != renderer)
            renderer.enabled = false;

        float despawnDelay = 0;
        if (null != m_trailRenderer) {
            yield return new WaitForSeconds(m_trailRenderer.time);
            m_trailRenderer.gameObject.active = false;
        }

        // With a 2 s clip that has played 0.5 s, the pool despawn is delayed by another 1.5 s.
        if (null != m_audio && m_audio.isPlaying)
            despawnDelay = Mathf.Max(despawnDelay, m_audio.clip.length - (m_audio.time));

        if(0 == despawnDelay)
            PoolManager.Pools["Towers"].Despawn(m_transform);
        else
            PoolManager.Pools["Towers"].Despawn(m_transform, despawnDelay);
    }

    public virtual void Main ()
    {
    }
}
