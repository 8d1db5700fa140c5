/*
 * Spins its object about the local y axis at a fixed 30 degrees per second, scaled by frame time
 * so the speed does not depend on frame rate.
 */
using UnityEngine;

[System.Serializable]
public class RotateSlowly : MonoBehaviour
{
	private GameObject m_gameObject;
	
	private Transform m_transform;
	
	public virtual void Awake()
	{
		m_gameObject = this.gameObject;
		m_transform = this.transform;
	}
	
	public virtual void Update()
	{
		m_transform.Rotate ( new Vector3 ( 0, 30.0f * Time.deltaTime, 0 ) );
	}
}
