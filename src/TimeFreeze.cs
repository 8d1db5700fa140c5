/*
 * Drives a freeze beam through three phases using FixedUpdate and two coroutines. It descends by
 * m_dropHeight toward the epicenter, detonates and holds for the beam duration, then descends
 * below the epicenter and destroys itself. Detonation starts either a mini freeze with a radius or
 * a full time freeze, and the matching finished callback runs before destruction. Initialize must
 * be called first.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class TimeFreeze : MonoBehaviour
{
	public float m_freezeDuration = 10f;

	public float m_dropHeight = 30f;

	public float m_laserVelocityIn = 10f;

	public float m_laserVelocityOut = 10f;

	public float m_beamDuration = 3f;

	public bool m_isMiniFreeze;

	public Transform m_shockwaveTransform;

	public float m_shockwaveRadius = 10f;

	public float m_shockwaveExpansionRate = 5f;

	public float m_shockwaveRotationSpeed = 90f;

	private GameControl m_gameControl;

	private Transform m_transform;

	private Vector3 m_epicenter;

	private float m_fallRemaining;

	private bool m_fallingIn;

	private bool m_fallingOut;

	private float m_fallOutLimit;

	public virtual void Initialize(Vector3 epicenter)
	{
		this.m_gameControl = GameControl.GetGameControlInstance();
		this.m_transform = base.transform;
		this.m_fallingIn = true;
		this.m_fallingOut = false;
		this.m_fallRemaining = this.m_dropHeight;
		this.m_epicenter = epicenter;
		this.m_shockwaveTransform.gameObject.active = false;
	}

	public virtual void FixedUpdate()
	{
		if (this.m_fallingIn)
		{
			if (this.m_fallRemaining > 0f)
			{
				float fallStep = this.m_laserVelocityIn * Time.fixedDeltaTime;
				this.m_fallRemaining -= fallStep;
				Vector3 position = this.m_transform.position;
				// Max stops the beam at the epicenter height even if the last step overshoots.
				position.y = Mathf.Max(position.y - fallStep, this.m_epicenter.y);
				this.m_transform.position = position;
			}
			else
			{
				// Cleared before Detonate starts so that it starts only once. Both flags then stay
				// false while Detonate waits, which leaves FixedUpdate idle.
				this.m_fallingIn = false;
				this.StartCoroutine(this.Detonate());
			}
		}
		else if (this.m_fallingOut)
		{
			if (this.m_fallRemaining > 0f)
			{
				float fallStep = this.m_laserVelocityOut * Time.fixedDeltaTime;
				this.m_fallRemaining -= fallStep;
				Vector3 position = this.m_transform.position;
				position.y = Mathf.Max(position.y - fallStep, this.m_fallOutLimit);
				this.m_transform.position = position;
			}
			else
			{
				if (this.m_isMiniFreeze)
				{
					this.m_gameControl.OnCommanderMiniFreezeFinished();
				}
				else
				{
					this.m_gameControl.OnCommanderTimeFreezeFinished();
				}
				this.m_fallingOut = false;
				UnityEngine.Object.Destroy(this.gameObject);
			}
		}
	}

	public virtual IEnumerator Detonate()
	{
		if (this.m_isMiniFreeze)
		{
			this.m_gameControl.BeginMiniFreeze(this.m_freezeDuration, this.m_epicenter, this.m_shockwaveRadius);
		}
		else
		{
			this.m_gameControl.BeginTimeFreeze(this.m_freezeDuration);
		}
		this.m_shockwaveTransform.gameObject.active = true;
		this.StartCoroutine(this.ExpandShockwave());
		yield return new WaitForSeconds(this.m_beamDuration);
		this.m_fallRemaining = this.m_dropHeight + 2f;
		// Example: a drop height of 30 at epicenter y 0 gives 32 units to fall and a floor at y
		// -32.
		this.m_fallOutLimit = this.m_epicenter.y - this.m_fallRemaining;
		this.m_fallingOut = true;
	}

	public virtual IEnumerator ExpandShockwave()
	{
		// Expansion takes the time needed to reach the radius, capped at the beam duration. From
		// scale 0 at 5 units per second to radius 10 takes 2 seconds, so fading starts after 1
		// second and lasts 1 second.
		float expansionDuration = Mathf.Min(this.m_beamDuration, (this.m_shockwaveRadius - this.m_shockwaveTransform.localScale.x) / this.m_shockwaveExpansionRate);
		float fadePercent = 0.5f;
		float fadeTime = Time.time + expansionDuration * (1f - fadePercent);
		float fadeDuration = expansionDuration * fadePercent;
		Material material = this.m_shockwaveTransform.renderer.material;
		Color color = material.color;
		color.a = 1f;
		material.color = color;
		while (this.m_shockwaveTransform.localScale.x < this.m_shockwaveRadius)
		{
			this.m_shockwaveTransform.Rotate(0f, this.m_shockwaveRotationSpeed * Time.deltaTime, 0f);
			Vector3 localScale = this.m_shockwaveTransform.localScale;
			localScale.x += Time.deltaTime * this.m_shockwaveExpansionRate;
			localScale.z = localScale.x;
			this.m_shockwaveTransform.localScale = localScale;
			// Once the ring passes the radius, it is flattened to zero width and the coroutine
			// ends, which hides it without deactivating it.
			if (this.m_shockwaveTransform.localScale.x > this.m_shockwaveRadius)
			{
				localScale.x = 0f;
				localScale.z = 0f;
				this.m_shockwaveTransform.localScale = localScale;
				yield break;
			}
			if (Time.time > fadeTime)
			{
				color = material.color;
				// Alpha starts at 1, drops to 0.5 when fading begins, and reaches 0 at the end of
				// fadeDuration.
				color.a = Mathf.Lerp(0.5f, 0f, (Time.time - fadeTime) / fadeDuration);
				material.color = color;
			}
			yield return null;
		}
	}

	public virtual void Main()
	{
	}
}
