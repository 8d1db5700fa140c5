/*
 * Spins its object about the local y axis at m_rotationSpeed degrees per second, 30 by default and
 * scaled by frame time, and a negative value reverses the direction.
 */
using UnityEngine;

[System.Serializable]
public class RotateTransform : MonoBehaviour
{
	public float m_rotationSpeed = 30.0f;
	
	private GameObject m_gameObject;
	
	private Transform m_transform;
	
	public virtual void Awake()
	{
		m_gameObject = this.gameObject;
		m_transform = this.transform;
	}
	
	public virtual void Update()
	{
		m_transform.Rotate ( new Vector3 ( 0, m_rotationSpeed * Time.deltaTime, 0 ) );
	}
}
