/*
 * Shows kill progress as a ring whose emissive color steps through three colors at thirds of the
 * maximum kill count, fading for two seconds on each step, and it can also pulse its x and y
 * scale. Initialize must run first, because it builds the thresholds, caches the transform and
 * records the scale that pulsing shrinks from.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ReapingCircle : MonoBehaviour
{
	public Color m_color1;
	
	public Color m_color2;
	
	public Color m_color3;
	
	private int m_currentKills;
	
	private int m_maxKills;
	
	private bool m_isPulsing;
	
	private int[] m_colorRanges;
	
	private Transform m_transform;
	
	private float m_pulseDuration = 0.7f;
	
	private float m_pulsePercent = 0.85f;
	
	private float m_pulseScaleMin;
	
	private float m_pulseScaleMax;
	
	public virtual void Initialize( int currentKills, int maxKills, bool isPulsing )
	{
		InitializeColorRanges( maxKills );
		
		m_transform = this.transform;
		
		m_currentKills = currentKills;
		m_maxKills = maxKills;
		
		m_isPulsing = isPulsing;
		
		m_pulseScaleMax = m_transform.localScale.x;
		// The pulse runs between the full starting scale and 85% of it; a starting x scale of 2
		// pulses between 2 and 1.7.
		m_pulseScaleMin = ( m_pulseScaleMax * m_pulsePercent );
		
		this.renderer.material.SetColor ( "_EmisColor", GetColorFromKillCount ( currentKills ) );
		
		if ( m_isPulsing )
		{
			Pulse();
		}
	}
	
	public virtual void InitializeColorRanges( int maxKills )
	{
		// Integer division sets the thresholds: maxKills 10 gives thirdNum 3 and thresholds 0, 3
		// and 6, so 0–2 kills show color1, 3–5 show color2, and 6 or more show color3.
		int thirdNum = maxKills / 3;
		m_colorRanges = new int[3];
		m_colorRanges[0] = 0;
		m_colorRanges[1] = thirdNum;
		m_colorRanges[2] = thirdNum * 2;
	}
	
	public virtual void Update()
	{
		if ( !m_isPulsing )
		{
			return;
		}
		
		Pulse();
	}
	
	public virtual void Pulse()
	{
		// PingPong over 0.7 s rises from 0 to 0.7 and back, and dividing by the duration maps that
		// to 0–1, so the scale shrinks and regrows once every 1.4 s.
		float scale = Mathf.Lerp ( m_pulseScaleMax, m_pulseScaleMin, Mathf.PingPong ( Time.time, m_pulseDuration ) / m_pulseDuration );
		
		m_transform.localScale = new Vector3 ( scale,  m_transform.localScale.y, m_transform.localScale.z );
		m_transform.localScale = new Vector3 ( m_transform.localScale.x, scale, m_transform.localScale.z );
	}
	
	public virtual void AddKill()
	{
		// Counting stops at the maximum, so m_currentKills never goes above maxKills through this
		// method.
		if ( m_currentKills == m_maxKills )
		{
			return;
		}
		
		m_currentKills++;
		
		// A fade starts only when the count lands exactly on a threshold, and counts between
		// thresholds leave the color unchanged.
		if ( m_currentKills == m_colorRanges[2] )
		{
			StartCoroutine ( UpdateColor ( m_color3 ) );
		}
		else if ( m_currentKills == m_colorRanges[1] )
		{
			StartCoroutine ( UpdateColor ( m_color2 ) );
		}
	}
	
	public virtual Color GetColorFromKillCount( int killCount )
	{
		if ( killCount < m_colorRanges[2] )
		{
			return killCount < m_colorRanges[1] ? m_color1 : m_color2;
		}
		
		return m_color3;
	}
	
	public virtual IEnumerator UpdateColor( Color color )
	{
		// Fades linearly from the current emissive color for 2 s, then sets the exact target,
		// because the fraction on the last looped frame stays below 1.
		Color startColor = this.renderer.material.GetColor ( "_EmisColor" );
		
		float duration = 2.0f;
		float startTime = Time.time;
		float endTime = startTime + duration;
		while( Time.time < endTime )
		{
			this.renderer.material.SetColor ( "_EmisColor", Color.Lerp ( startColor, color, ( Time.time - startTime ) / duration ) );
			yield return null;
		}
		this.renderer.material.SetColor ( "_EmisColor", color );
	}
}
