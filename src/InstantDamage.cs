/*
 * Applies a tower's damage, slow and damage-over-time to one creep in a single call, then returns
 * itself to the "Towers" pool. Initialize runs the first-time audio setup once per pooled instance
 * and plays the impact sound at the target. It reads the tower's adjusted stats directly rather
 * than storing them. It always ends in Despawn, so only the audio object and source tower data
 * remain between shots.
 */
using System;
using UnityEngine;

[System.Serializable]
public class InstantDamage : MonoBehaviour {
	public TowerAttackType m_towerAttackType;
	public Transform m_hitEffect;
	public AudioClip m_soundEffect;
	public float m_soundEffectRange;
	private Transform m_transform;
	private AudioSource m_audio;
	private GameObject m_audioObject;
	private bool m_isNewObject;
	private TowerType m_sourceTowerType;
	private int m_sourceTowerLevel;
	public InstantDamage() {
		m_soundEffectRange = 10;
		m_isNewObject = true;
	}
	public virtual void OnFirstInitialize() {
		gameObject.tag = "InstantDamage";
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
	public virtual void Initialize(Tower tower, Transform target) {
		if (m_isNewObject) {
			OnFirstInitialize();
			m_isNewObject = false;
		}
		// A null target skips the hit but still despawns, so the pooled object is returned.
		if (null == target) {
			Despawn();
			return;
		}
		if (m_soundEffect != null) {
			m_audioObject.transform.position = target.position;
			m_audio.Play();
		}
		m_sourceTowerType = tower.m_towerType;
		m_sourceTowerLevel = tower.m_towerLevel;
		var creep = (Creep)target.GetComponent(typeof(Creep));
		var targetTransform = creep.m_targetingCenter;
		var damage = tower.m_adjustedDamage;
		ApplyDamage(creep, damage, tower);
		if (tower.m_adjustedSlowDuration > 0) {
			creep.ApplySlow((int)tower.m_slowType, tower.m_adjustedSlowFactor, tower.m_adjustedSlowDuration);
		}
		if (tower.m_adjustedDamageOverTimeTicks > 0) {
			creep.ApplyDamageOverTime((int)tower.m_damageOverTimeType, tower.m_adjustedDamageOverTimeTicks, tower.m_adjustedDamageOverTimeTickDamage, tower.m_adjustedDamageOverTimeTickInterval);
		}
		Despawn();
	}
	/// <summary>
	/// Forwards to the creep. When the creep's ApplyDamage returns true and a tower was given, that
	/// tower's OnCreepKilled is called.
	/// </summary>
	public virtual void ApplyDamage(Creep target, float amount, Tower tower) {
		if (target.ApplyDamage(amount, m_sourceTowerType, m_sourceTowerLevel) && tower != null) {
			tower.OnCreepKilled();
		}
	}
	/// <summary>
	/// Deactivates now and returns to the pool after any remaining impact sound time. With no sound
	/// playing, the delay is zero and the return is immediate.
	/// </summary>
	public virtual void Despawn() {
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
