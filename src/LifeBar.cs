using System;
using UnityEngine;

/// <summary>
/// A creep's health bar: it hovers above the creep's collider, faces the UI camera and scales its
/// bar to the creep's fraction of hit points left.
/// </summary>
[Serializable]
public class LifeBar : MonoBehaviour
{
	public Transform m_bar;
	public float m_heightAboveCollider = 0.5f;
	[HideInInspector] public Camera m_uiCamera;
	[HideInInspector] public float m_fraction = 1;

	private Transform m_creep;
	private float m_height;
	private float m_fullWidth = 1;

	public virtual void Init(BoxCollider creepCollider, Transform creep)
	{
		m_creep = creep;
		m_height = creepCollider.bounds.max.y - creep.position.y + m_heightAboveCollider;
		if (null != m_bar)
			m_fullWidth = m_bar.localScale.x;
		UpdateFromCreep(1);
	}

	/// <summary>
	/// The fraction is clamped to 0..1, since an overkill leaves the creep's percentage negative.
	/// </summary>
	public virtual void UpdateFromCreep(float hpPercentage)
	{
		m_fraction = Mathf.Clamp01(hpPercentage);
		if (null != m_bar)
		{
			Vector3 scale = m_bar.localScale;
			scale.x = m_fullWidth * m_fraction;
			m_bar.localScale = scale;
		}
		Follow();
	}

	public virtual void LateUpdate()
	{
		Follow();
	}

	private void Follow()
	{
		if (null == m_creep)
			return;
		transform.position = m_creep.position + new Vector3(0, m_height, 0);
		if (null != m_uiCamera)
			transform.rotation = m_uiCamera.transform.rotation;
	}
}
