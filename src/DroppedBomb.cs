/*
 * Drops a bomb from above a target point while a secondary camera follows it down, then damages
 * creeps around the point and hands control back to GameControl. Initialize must run first, since
 * it sets the transform and game control that the other methods use. StartCinematic swaps cameras
 * and forces time scale to 1, and Explode restores them through EndCinematic. FixedUpdate moves
 * the bomb until its remaining distance reaches zero.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class DroppedBomb : MonoBehaviour
{
	public Transform m_innerHolder;

	public Transform m_explosionPrefab;

	public float m_baseDamage = 20f;

	public float m_damageRadius = 4f;

	public float m_initialVelocity = 3f;

	public float m_dropHeight = 20f;

	public float m_rotationDegreesPerSecond = 60f;

	public float m_cameraStartingHeightOffset = 4f;

	public float m_cameraFollowDistance = 10f;

	public float m_cameraFollowHeight = 5f;

	public float m_cameraHeightDamping = 2f;

	private GameControl m_gameControl;

	private Transform m_transform;

	private bool m_exploded;

	private Vector3 m_targetPoint;

	private float m_velocity;

	private float m_distanceToTarget;

	private SmoothFollow m_smoothFollow;

	private Camera m_mainCamera;

	private Camera m_secondaryCamera;

	private float m_timeScale;

	private float m_adjustedDamage;

	public virtual void Initialize(Vector3 targetPoint)
	{
		this.m_gameControl = GameControl.GetGameControlInstance();
		this.m_transform = base.transform;
		this.m_targetPoint = targetPoint;
		this.m_velocity = this.m_initialVelocity;
		this.m_exploded = false;
		this.m_transform.position = this.m_targetPoint;
		Vector3 position = this.m_transform.position;
		position.y += this.m_dropHeight;
		this.m_transform.position = position;
		this.m_distanceToTarget = Vector3.Distance(this.m_transform.position, targetPoint);
		this.m_transform.LookAt(targetPoint);
		int currentWaveIndex = this.m_gameControl.m_currentWaveIndex;
		this.m_adjustedDamage = this.m_baseDamage;
		if (null != this.m_gameControl.m_waveScalingNode)
		{
			// Damage grows linearly with the wave index and is then scaled by the global factor.
			// Base 20, hp scale 0.1 and wave 5 give 20 + 20 * 0.1 * 5 = 30, and a factor of 1.5
			// makes that 45.
			this.m_adjustedDamage += this.m_baseDamage * this.m_gameControl.m_waveScalingNode.m_creepHpScale * currentWaveIndex;
		}
		this.m_adjustedDamage *= this.m_gameControl.m_baseHpScaleFactor;
	}

	public virtual void StartCinematic(Camera mainCamera, Camera secondaryCamera)
	{
		this.m_mainCamera = mainCamera;
		this.m_secondaryCamera = secondaryCamera;
		this.m_smoothFollow = (SmoothFollow)secondaryCamera.gameObject.AddComponent(typeof(SmoothFollow));
		this.m_smoothFollow.Initialize(this.m_transform, this.m_cameraFollowDistance, this.m_cameraFollowHeight, 0f, this.m_cameraHeightDamping, 2f, this.m_cameraStartingHeightOffset);
		// Saved so that EndCinematic can pass the time scale from before the cinematic back once
		// the bomb explodes.
		this.m_timeScale = Time.timeScale;
		secondaryCamera.transform.localPosition = Vector3.zero;
		secondaryCamera.transform.localRotation = Quaternion.identity;
		if (1 != Time.timeScale)
		{
			Time.timeScale = 1f;
		}
		this.m_gameControl.ImmediateCameraSwap(this.m_mainCamera, this.m_secondaryCamera, true);
	}

	public virtual void FixedUpdate()
	{
		if (!this.m_exploded)
		{
			this.m_innerHolder.Rotate(0f, 0f, this.m_rotationDegreesPerSecond * Time.fixedDeltaTime);
			float step = this.m_velocity * Time.fixedDeltaTime;
			this.m_transform.Translate(Vector3.forward * step);
			this.m_distanceToTarget -= step;
			// Explode sets m_exploded before its first yield, and StartCoroutine runs that far at
			// once, so the coroutine is started only once.
			if (this.m_distanceToTarget <= 0f)
			{
				this.StartCoroutine(this.Explode());
			}
		}
	}

	public virtual void EndCinematic()
	{
		UnityEngine.Object.Destroy(this.m_smoothFollow);
		// Runs on GameControl rather than here because this object is destroyed at the end of
		// Explode, which would stop a coroutine started on it.
		this.m_gameControl.StartCoroutine(this.m_gameControl.OnCommanderCinematicAbilityFinished(this.m_mainCamera, this.m_secondaryCamera, this.m_timeScale));
	}

	public virtual IEnumerator Explode()
	{
		this.m_exploded = true;
		this.m_innerHolder.renderer.enabled = false;
		if (this.m_explosionPrefab != null)
		{
			Vector3 explosionPoint = this.m_targetPoint;
			explosionPoint.y += 0.1f;
			UnityEngine.Object.Instantiate(this.m_explosionPrefab, explosionPoint, Quaternion.identity);
		}
		this.ApplyDamage();
		this.EndCinematic();
		this.m_gameControl.m_bombStatus = AbilityState.Charging;
		if (this.m_gameControl.m_audioManager.IsSoundEnabled())
		{
			if (GameControl.IsKindleFire())
			{
				this.m_gameControl.m_audioManager.PlayDroppedBombImpactSound();
			}
			else
			{
				this.audio.Play();
				// Polling keeps the object alive until its own sound finishes, since destroying it
				// earlier would cut the clip off.
				while (this.audio.isPlaying)
				{
					yield return new WaitForSeconds(0.1f);
				}
			}
		}
		UnityEngine.Object.Destroy(this.gameObject);
	}

	public virtual void ApplyDamage()
	{
		// Each collider in the mask within the radius of the target point deals damage through the
		// Creep on its parent transform.
		Collider[] colliders = Physics.OverlapSphere(this.m_targetPoint, this.m_damageRadius, GameControl._maskCreepCollidersBoth);
		for (int i = 0; i < colliders.Length; i++)
		{
			Creep creep = (Creep)colliders[i].transform.parent.GetComponent(typeof(Creep));
			creep.ApplyDamage(this.m_adjustedDamage, TowerType.Comm, 1);
		}
	}

	public virtual void Main()
	{
	}
}
