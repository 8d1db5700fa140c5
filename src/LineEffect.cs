/*
 * Fires a line attack that hits every creep found by a sphere cast from this object toward the
 * chosen target, reaching out to the tower's range. Initialize does the first-time audio setup and
 * plays the impact sound. It then sweeps the sphere and raises damage for flame towers with
 * tier-three tech that hit several creeps. It applies damage, slow and damage-over-time to each
 * creep hit, and finally despawns to the "Towers" pool.
 */
using System;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class LineEffect : MonoBehaviour {
	public TowerAttackType m_towerAttackType;
	public float m_sphereCastRadius;
	public Transform m_hitEffect;
	public AudioClip m_soundEffect;
	public float m_soundEffectRange;
	private Transform m_transform;
	private AudioSource m_audio;
	private GameObject m_audioObject;
	private bool m_isNewObject;
	private TowerType m_sourceTowerType;
	private int m_sourceTowerLevel;
	public LineEffect() {
		m_soundEffectRange = 10;
		m_isNewObject = true;
	}
	public virtual void OnFirstInitialize() {
		gameObject.tag = "LineEffect";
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
		var creep = target.GetComponent<Creep>();
		var targetTransform = creep.m_targetingCenter;
		var direction = (targetTransform.position - m_transform.position);
		var altitudeLayerMask = tower.m_altitudeLayerMask;
		Creep enemy = null;
		// The sweep length is range minus radius, so the sphere's far edge stops at the range. For
		// example, range 10 and radius 1 moves the centre 9 units, so the edge reaches 10.
		var enemies = Physics.SphereCastAll(m_transform.position, m_sphereCastRadius, direction, tower.m_adjustedRange - m_sphereCastRadius, altitudeLayerMask);
		var damage = tower.m_adjustedDamage;
		var dotDamage = tower.m_adjustedDamageOverTimeTickDamage;
		// Each creep hit beyond the first, up to the cap, adds a bonus fraction of the base damage
		// and tick damage. For example, 4 hits with a cap of 3 give creepCount 2, so damage
		// becomes damage × (1 + 2 × bonus).
		if (TowerType.Flame == tower.m_towerType && tower.m_tierThreeTechPoints != 0 && enemies.Length > 1) {
			var creepCount = Mathf.Min(enemies.Length, Tower.s_flameTechTierThreeMaxBonusCreeps) - 1;
			damage += damage * Tower.s_flameTechTierThreeFireDamageBonus * creepCount;
			dotDamage += dotDamage * Tower.s_flameTechTierThreeTickDamageBonus * creepCount;
			// Runs on the tower, since this shot is deactivated by Despawn below.
			tower.StartCoroutine(tower.ShowMultiHitFlames());
		}
		foreach (RaycastHit hitInfo in enemies) {
			// The Creep component is read from the parent of the hit collider's transform.
			enemy = hitInfo.transform.parent.GetComponent<Creep>();
			ApplyDamage(enemy, damage, tower);
			if (tower.m_adjustedSlowDuration > 0) {
				enemy.ApplySlow((int)tower.m_slowType, tower.m_adjustedSlowFactor, tower.m_adjustedSlowDuration);
			}
			if (tower.m_adjustedDamageOverTimeTicks > 0) {
				enemy.ApplyDamageOverTime((int)tower.m_damageOverTimeType, tower.m_adjustedDamageOverTimeTicks, dotDamage, tower.m_adjustedDamageOverTimeTickInterval);
			}
		}
		Despawn();
	}
	public virtual void ApplyDamage(Creep target, float amount, Tower tower) {
		if (target.ApplyDamage(amount, m_sourceTowerType, m_sourceTowerLevel) && tower != null) {
			tower.OnCreepKilled();
		}
	}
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
