/*
 * Draws a line-rendered beam from a tower's origin point to one creep and applies the tower's
 * damage, slow and damage-over-time. Initialize copies the tower's adjusted stats into private
 * fields, plays the impact sound at the target and starts the ShootBeam coroutine. ShootBeam moves
 * the line each fixed step until the beam duration ends, the target dies or escapes, or the origin
 * is gone, then calls Hit or Despawn. A beam either deals its damage once at the end or spreads it
 * over every step. Despawn returns the object to the shared "Towers" pool, delayed until the
 * impact sound finishes.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

[System.Serializable]
public class Beam : MonoBehaviour {
	public TowerAttackType m_towerAttackType;
	private Creep m_target;
	private int m_altitudeMask;
	private float m_damage;
	private float m_splashRadius;
	private float m_slowFactor;
	private float m_slowDuration;
	private SlowEffectType m_slowType;
	private int m_damageOverTimeTicks;
	private float m_damageOverTimeTickInterval;
	private float m_damageOverTimeTickDamage;
	private DamageOverTimeEffectType m_damageOverTimeType;
	public float m_beamDuration;
	public bool m_continuousDamage;
	public Transform m_hitEffect;
	public AudioClip m_soundEffect;
	public float m_soundEffectRange;
	private Tower m_tower;
	private Transform m_beamOrigin;
	private float m_timeInitialized;
	/// <summary>
	/// Distance along the ray from the target toward this object at which the hit effect sits,
	/// before the extra 0.35. It is reset to 0.5 on each shot and replaced by a value from the
	/// target's box collider when one exists.
	/// </summary>
	private float m_triggerPoint;
	private Vector3 m_lastTargetPosition;
	private LineRenderer m_lineRenderer;
	private Transform m_transform;
	private AudioSource m_audio;
	private GameObject m_audioObject;
	/// <summary>
	/// Stays true until the first Initialize, so a pooled instance runs OnFirstInitialize once per
	/// object rather than once per shot.
	/// </summary>
	private bool m_isNewObject;
	private TowerType m_sourceTowerType;
	private int m_sourceTowerLevel;
	public Beam() {
		m_slowType = SlowEffectType.None;
		m_damageOverTimeType = DamageOverTimeEffectType.None;
		m_beamDuration = 0.35f;
		m_soundEffectRange = 10;
		m_triggerPoint = 0.5f;
		m_isNewObject = true;
	}
	/// <summary>
	/// Creates one audio object per beam instance and parents it under the game control's audio
	/// container, so deactivating this object does not deactivate the sound.
	/// </summary>
	public virtual void OnFirstInitialize() {
		gameObject.tag = "Beam";
		m_transform = transform;
		if (m_soundEffect != null) {
			m_audioObject = new GameObject("ImpactSound");
			m_audio = (AudioSource)m_audioObject.AddComponent(typeof(AudioSource));
			m_audio.minDistance = m_soundEffectRange;
			m_audio.clip = m_soundEffect;
			m_audio.loop = false;
			m_audio.playOnAwake = false;
			m_audioObject.transform.parent = GameControl.GetGameControlInstance().m_towerAttackAudioInstances.transform;
		}
	}
	public virtual IEnumerator ShootBeam() {
		Transform instanceHitEffect = null;
		var targetTransform = m_target.m_targetingCenter;
		if (m_hitEffect != null && m_target != null) {
			instanceHitEffect = (Transform)Instantiate(m_hitEffect, targetTransform.position, Quaternion.identity);
		}
		// Timing uses fixed time. For example, a 0.35 s duration with a 0.02 s fixed step runs the
		// loop about 18 times.
		var stopTime = Time.fixedTime + m_beamDuration;
		while (Time.fixedTime < stopTime) {
			if (null == m_target || m_target.m_isDead || m_target.m_escaped || m_target.GetCurrentHitPoints() <= 0) {
				break;
			}
			if (null == m_beamOrigin) {
				break;
			}
			m_lineRenderer.SetPosition(0, m_beamOrigin.position);
			if (null != m_target) {
				m_lineRenderer.SetPosition(1, targetTransform.position);
				m_lastTargetPosition = targetTransform.position;
			}
			else {
				m_lineRenderer.SetPosition(1, m_lastTargetPosition);
			}
			if (instanceHitEffect != null) {
				Ray ray = new Ray(targetTransform.position, m_transform.position - targetTransform.position);
				// With a 1 by 1 box collider the trigger point is (1+1)/4 = 0.5, so the effect
				// sits 0.85 units from the target toward the beam.
				instanceHitEffect.position = ray.GetPoint(m_triggerPoint + 0.35f);
			}
			if (m_continuousDamage) {
				Hit();
			}
			yield return new WaitForFixedUpdate();
		}
		// A one-shot beam deals all its damage once the loop ends. A continuous beam has already
		// hit on every step, so it only needs removing.
		if (!m_continuousDamage) {
			Hit();
		}
		else {
			Despawn();
		}
	}
	public virtual void ApplyDamage(Creep target, float amount) {
		if (target.ApplyDamage(amount, m_sourceTowerType, m_sourceTowerLevel) && m_tower != null) {
			m_tower.OnCreepKilled();
		}
	}
	public virtual void Hit() {
		if (m_splashRadius <= 0) {
			if (m_target != null) {
				if (m_continuousDamage) {
					// Spreads m_damage across the beam's duration. With 0.35 s and a 0.02 s step,
					// each hit deals damage*0.02/0.35, so about 18 steps add up to the full
					// amount.
					ApplyDamage(m_target, m_damage * Time.fixedDeltaTime / m_beamDuration);
				}
				else {
					ApplyDamage(m_target, m_damage);
				}
				if (m_slowDuration > 0) {
					m_target.ApplySlow((int)m_slowType, m_slowFactor, m_slowDuration);
				}
				if (m_damageOverTimeTicks > 0) {
					m_target.ApplyDamageOverTime((int)m_damageOverTimeType, m_damageOverTimeTicks, m_damageOverTimeTickDamage, m_damageOverTimeTickInterval);
				}
			}
		}
		else {
			// Splash is centred on the beam object's own position, and the tower's altitude mask
			// picks which layers count. Each collider's Creep is read from its parent.
			var overlappedColliders = Physics.OverlapSphere(this.transform.position, m_splashRadius, m_altitudeMask);
			Creep creep;
			foreach (Collider overlappedCollider in overlappedColliders) {
				creep = overlappedCollider.transform.parent.GetComponent<Creep>();
				if (m_continuousDamage) {
					ApplyDamage(creep, m_damage * Time.fixedDeltaTime / m_beamDuration);
				}
				else {
					ApplyDamage(creep, m_damage);
				}
				if (m_slowDuration > 0) {
					creep.ApplySlow((int)m_slowType, m_slowFactor, m_slowDuration);
				}
				if (m_damageOverTimeTicks > 0) {
					creep.ApplyDamageOverTime((int)m_damageOverTimeType, m_damageOverTimeTicks, m_damageOverTimeTickDamage, m_damageOverTimeTickInterval);
				}
			}
		}
		// A continuous beam stays alive between its per-step hits while a target exists. A
		// one-shot hit ends the beam here.
		if (!m_continuousDamage || m_target == null) {
			Despawn();
		}
	}
	public virtual void Initialize(Tower tower, Transform target, Transform beamOrigin) {
		if (m_isNewObject) {
			OnFirstInitialize();
			m_isNewObject = false;
		}
		// Tower type and level are copied when the shot is fired and passed with every damage
		// call.
		m_sourceTowerType = tower.m_towerType;
		m_sourceTowerLevel = tower.m_towerLevel;
		m_triggerPoint = 0.5f;
		m_tower = tower;
		m_beamOrigin = beamOrigin;
		m_timeInitialized = Time.fixedTime;
		m_lineRenderer = (LineRenderer)gameObject.GetComponent(typeof(LineRenderer));
		if (m_lineRenderer != null) {
			m_lineRenderer.useWorldSpace = true;
		}
		else {
			Debug.Log("Error. LineRenderer is required for Beam type shoot object . Please assign one");
		}
		// A missing target ends the shot at once. The line renderer lookup above has still run by
		// this point.
		if (null == target) {
			Despawn();
			return;
		}
		if (m_soundEffect != null) {
			m_audioObject.transform.position = target.transform.position;
			m_audio.Play();
		}
		m_target = target.GetComponent<Creep>();
		m_altitudeMask = tower.m_altitudeLayerMask;
		m_damage = tower.m_adjustedDamage;
		m_splashRadius = tower.m_adjustedSplashRadius;
		m_slowType = tower.m_slowType;
		m_slowFactor = tower.m_adjustedSlowFactor;
		m_slowDuration = tower.m_adjustedSlowDuration;
		m_damageOverTimeType = tower.m_damageOverTimeType;
		m_damageOverTimeTicks = tower.m_adjustedDamageOverTimeTicks;
		m_damageOverTimeTickDamage = tower.m_adjustedDamageOverTimeTickDamage;
		m_damageOverTimeTickInterval = tower.m_adjustedDamageOverTimeTickInterval;
		m_lastTargetPosition = m_target.m_targetingCenter.position;
		var collider = (BoxCollider)target.gameObject.GetComponent(typeof(BoxCollider));
		if (collider != null) {
			// A quarter of the collider's x plus z size. For example, a 2 by 1 box gives 0.75.
			m_triggerPoint = (collider.size.x + collider.size.z) / 4;
		}
		StartCoroutine(ShootBeam());
	}
	public virtual void Despawn() {
		// Hides the beam at once but delays the pool return by the sound's remaining time. For
		// example, a 1.2 s clip at 0.5 s waits 0.7 s.
		gameObject.active = false;
		float delayTime = 0;
		if (null != m_audio && m_audio.isPlaying) {
			delayTime = m_audio.clip.length - m_audio.time;
		}
		if (delayTime == 0) {
			PoolManager.Pools["Towers"].Despawn(m_transform);
		}
		else {
			PoolManager.Pools["Towers"].Despawn(m_transform, delayTime);
		}
	}
	public virtual void Main() {
	}
}
