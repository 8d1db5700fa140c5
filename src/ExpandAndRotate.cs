/*
 * Pulses a transform: while a pulse runs, the transform spins around its z axis and its x and y
 * scale grow at a steady rate. Once the scale passes the maximum, both axes snap to zero and
 * nothing changes until the cycle delay has passed.
 */
using System;
using UnityEngine;

[Serializable]
public class ExpandAndRotate : MonoBehaviour {

	public float m_rotationDegreesPerSecond = 90;
	public float m_minExpansionScale;
	public float m_maxExpansionScale = 1;
	public float m_expansionRate = 0.1f;
	public float m_cycleDelay = 1;
	public Transform m_transformToRotate;

	private float m_expansionPerSecond;
	private float m_nextPulseTime;

	// Use this for initialization
	public virtual void Awake()
	{
		// Growth per second is a fraction of the scale span; for example, min 0, max 1 and rate
		// 0.1 give 0.1 per second, so a pulse from zero takes about 10 seconds.
		m_expansionPerSecond = (m_maxExpansionScale - m_minExpansionScale) * m_expansionRate;
		// Setting this to the current time lets the first pulse start at once.
		m_nextPulseTime = Time.time;
	}
	
	// Update is called once per frame
	public virtual void Update ()
	{
		// During the delay both rotation and growth are paused.
		if (Time.time < m_nextPulseTime)
			return;
			
		m_transformToRotate.Rotate(0, 0, m_rotationDegreesPerSecond * Time.deltaTime);
		
		Vector3 scale = m_transformToRotate.localScale;
		scale.x = scale.x + Time.deltaTime * m_expansionPerSecond;
		// The y scale copies x so the growth stays uniform in the plane, and z is never changed.
		scale.y = scale.x;
		m_transformToRotate.localScale = scale;
					
		if (m_transformToRotate.localScale.x > m_maxExpansionScale)
		{
			scale = m_transformToRotate.localScale;
			// The restart is from 0, so m_minExpansionScale only affects the growth rate computed
			// in Awake.
			scale.x = 0;
			scale.y = 0;
			m_transformToRotate.localScale = scale;
			m_nextPulseTime = Time.time + m_cycleDelay;				
		}
	}
	
	// Main function for UnityScript conversion, do not use directly!
	public virtual void Main()
	{
	}	
}
