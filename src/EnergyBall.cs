/*
 * Runs an energy ball that spins its two holders on separate axes, damages each ground creep it
 * touches once, and can drive a follow camera for a limited time. StartCinematic swaps to the
 * secondary camera and sets a deadline. The cinematic ends at the deadline or when the path
 * finishes, whichever comes first. The m_cinematicEnded flag keeps EndCinematic from running
 * twice. When the path finishes, the ball grows, destroys itself, and the ability returns to
 * charging.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class EnergyBall : MonoBehaviour
{
	public GameControl m_gameControl;

	public Transform m_outerHolder;

	public Transform m_innerHolder;

	public float m_baseDamage = 15f;

	public float m_maxCinematicTime = 5f;

	public float m_rotationDegreesPerSecond = 180f;

	public float m_finishingEffectScale = 2f;

	public float m_finishingEffectDuration = 0.5f;

	public float m_cameraStartingHeightOffset = 4f;

	public float m_cameraFollowDistance = 10f;

	public float m_cameraFollowHeight = 5f;

	public float m_cameraHeightDamping = 2f;

	private float m_cameraRotationDamping = 1f;

	private SmoothFollow m_smoothFollow;

	private Camera m_mainCamera;

	private Camera m_secondaryCamera;

	private float m_timeScale;

	private bool m_controllingCinematic;

	private bool m_cinematicEnded;

	private float m_cinematicEndTime;

	private float m_adjustedDamage;

	public virtual void Initialize()
	{
		this.m_gameControl = GameControl.GetGameControlInstance();
		this.m_controllingCinematic = false;
		int currentWaveIndex = this.m_gameControl.m_currentWaveIndex;
		this.m_adjustedDamage = this.m_baseDamage;
		if (null != this.m_gameControl.m_waveScalingNode)
		{
			// Uses the same wave scaling as the dropped bomb: base 15, hp scale 0.1 and wave 4
			// give 15 + 15 * 0.1 * 4 = 21 before the global factor.
			this.m_adjustedDamage += this.m_baseDamage * this.m_gameControl.m_waveScalingNode.m_creepHpScale * currentWaveIndex;
		}
		this.m_adjustedDamage *= this.m_gameControl.m_baseHpScaleFactor;
	}

	public virtual void StartCinematic(Camera mainCamera, Camera secondaryCamera)
	{
		this.m_mainCamera = mainCamera;
		this.m_secondaryCamera = secondaryCamera;
		this.m_smoothFollow = (SmoothFollow)secondaryCamera.gameObject.AddComponent(typeof(SmoothFollow));
		this.m_smoothFollow.Initialize(base.transform, this.m_cameraFollowDistance, this.m_cameraFollowHeight, 0f, this.m_cameraHeightDamping, 2f, this.m_cameraStartingHeightOffset);
		this.m_timeScale = Time.timeScale;
		this.m_cinematicEnded = false;
		// The deadline is checked in FixedUpdate. With the default 5 seconds, a cinematic started
		// at time 12 ends after time 17 even if the path is longer.
		this.m_cinematicEndTime = Time.time + this.m_maxCinematicTime;
		this.m_controllingCinematic = true;
		secondaryCamera.transform.localPosition = Vector3.zero;
		secondaryCamera.transform.localRotation = Quaternion.identity;
		if (1 != Time.timeScale)
		{
			Time.timeScale = 1f;
		}
		this.m_gameControl.ImmediateCameraSwap(this.m_mainCamera, this.m_secondaryCamera, true);
	}

	public virtual void EndCinematic()
	{
		this.m_cinematicEnded = true;
		UnityEngine.Object.Destroy(this.m_smoothFollow);
		this.m_gameControl.StartCoroutine(this.m_gameControl.OnCommanderCinematicAbilityFinished(this.m_mainCamera, this.m_secondaryCamera, this.m_timeScale));
	}

	public virtual void FixedUpdate()
	{
		if (this.m_controllingCinematic && !this.m_cinematicEnded && Time.time > this.m_cinematicEndTime)
		{
			this.EndCinematic();
		}
		float rotationStep = this.m_rotationDegreesPerSecond * Time.fixedDeltaTime;
		this.m_innerHolder.Rotate(rotationStep, 0f, 0f);
		this.m_outerHolder.Rotate(0f, 0f, rotationStep);
	}

	public virtual void OnTriggerEnter(Collider otherCollider)
	{
		if (otherCollider.gameObject.layer == GameControl._layerCreepCollidersGround)
		{
			Creep creep = (Creep)otherCollider.transform.parent.GetComponent(typeof(Creep));
			// The flag is kept on the creep, so a creep is damaged at most once while the flag
			// stays set, however often it enters the trigger.
			if (!creep.m_wasHitByEnergyBall)
			{
				creep.ApplyDamage(this.m_adjustedDamage, TowerType.Comm, 3);
				creep.m_wasHitByEnergyBall = true;
			}
		}
	}

	public virtual void OnPathTurned(int runLength)
	{
		if (null != this.m_smoothFollow)
		{
			float rotationDamping;
			float lookDamping;
			// Longer runs get larger rotation and look damping, from 0.35 and 0.75 at one or fewer
			// up to 2 and 3.5 at five or more.
			if (runLength <= 1)
			{
				rotationDamping = 0.35f;
				lookDamping = 0.75f;
			}
			else if (2 == runLength)
			{
				rotationDamping = 0.8f;
				lookDamping = 1.5f;
			}
			else if (3 == runLength)
			{
				rotationDamping = 1f;
				lookDamping = 2f;
			}
			else if (4 == runLength)
			{
				rotationDamping = 1.5f;
				lookDamping = 3f;
			}
			else
			{
				rotationDamping = 2f;
				lookDamping = 3.5f;
			}
			this.m_smoothFollow.SetRotationDamping(rotationDamping);
			this.m_smoothFollow.SetLookDamping(lookDamping);
		}
	}

	public virtual void OnPathFinished()
	{
		// A ball whose cinematic never started, or has already timed out, does not call
		// EndCinematic with unset cameras or call it a second time.
		if (this.m_controllingCinematic && !this.m_cinematicEnded)
		{
			this.EndCinematic();
		}
		this.StartCoroutine(this.Vanish());
		GameControl.GetGameControlInstance().m_energyBallStatus = AbilityState.Charging;
	}

	public virtual IEnumerator Vanish()
	{
		Vector3 startScale = base.transform.localScale;
		Vector3 endScale = startScale * this.m_finishingEffectScale;
		float t = 0f;
		float startTime = Time.time;
		while (t <= 1f)
		{
			// Lerp clamps t, so overshooting 1 on the last frame is harmless. With the defaults,
			// 0.25 seconds in gives t of 0.5 and a scale of 1.5 times the start.
			t = (Time.time - startTime) / this.m_finishingEffectDuration;
			base.transform.localScale = Vector3.Lerp(startScale, endScale, t);
			yield return new WaitForFixedUpdate();
		}
		base.transform.localScale = endScale;
		UnityEngine.Object.Destroy(this.gameObject);
	}

	public virtual void Main()
	{
	}
}
