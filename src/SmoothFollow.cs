using UnityEngine;
using System;

/// <summary>
/// Moves the parent holder behind and above the target with damping, and turns this transform
/// toward the target separately.
/// </summary>
[Serializable]
[AddComponentMenu("Camera-Control/Smooth Follow")]
public class SmoothFollow : MonoBehaviour
{
	public Transform m_target;
	public float m_distance = 10.0f;		// The distance in the x-z plane to the target
	public float m_height = 5.0f;		// the height we want the camera to be above the target
	public float m_heightDamping = 2.0f;
	public float m_rotationDamping = 1.0f;
	public float m_lookDamping = 2.0f;

	private SpawnPathFollower m_spawnPathFollower;
	private bool m_hasSpawnPathFollower = false;
	private Transform m_cameraHolder;

	/// <summary>
	/// A target set in the inspector is followed without Initialize, so the holder is taken here.
	/// </summary>
	public virtual void Awake()
	{
		m_cameraHolder = transform.parent;
	}

	/// <summary>
	/// Snaps into place at once with no damping, adding initialHeightOffset to the height only for
	/// this first placement. Needs a parent transform.
	/// </summary>
	public virtual void Initialize(Transform target, float followDistance, float followHeight, float rotationDamping, float heightDamping, float lookDamping, float initialHeightOffset)
	{
		SetTarget(target);
		m_distance = followDistance;
		m_height = followHeight;
		m_heightDamping = heightDamping;
		m_rotationDamping = rotationDamping;
		m_lookDamping = lookDamping;
		
		m_cameraHolder = transform.parent;
		Quaternion initialRotation = Quaternion.Euler(0, m_target.eulerAngles.y, 0);
		
		m_cameraHolder.position = m_target.position;
		
		// Example: yaw 0 and distance 10 puts the holder 10 units along -z from the target.
		m_cameraHolder.position -= initialRotation * Vector3.forward * m_distance;
		
		var wantedHeight = m_target.position.y + m_height + initialHeightOffset;
		var cameraHolderPosition = m_cameraHolder.position;
		cameraHolderPosition.y = wantedHeight;
		m_cameraHolder.position = cameraHolderPosition;
		
		m_cameraHolder.LookAt(target);
		transform.LookAt(target);
	}
	
	public virtual void SetTarget(Transform target)
	{
		m_target = target;
		// Cached here so a changed target gets a fresh lookup.
		m_spawnPathFollower = target.GetComponent(typeof(SpawnPathFollower)) as SpawnPathFollower;
		m_hasSpawnPathFollower = m_spawnPathFollower != null;
	}
	
	public virtual void SetRotationDamping(float damping)
	{
		m_rotationDamping = damping;
	}
	
	public virtual void SetLookDamping(float damping)
	{
		m_lookDamping = damping;
	}
	
	public virtual void FixedUpdate()
	{
		if(!m_target)
			return;
		
		var wantedRotationAngle = m_target.eulerAngles.y;
		var wantedHeight = m_target.position.y + m_height;
		
		var currentRotationAngle = m_cameraHolder.eulerAngles.y;
		var currentHeight = m_cameraHolder.position.y;
		
		// Damping times step size is the lerp fraction; 1.0 at a 0.02 step moves 2% of the gap per
		// tick.
		currentRotationAngle = Mathf.LerpAngle(currentRotationAngle, wantedRotationAngle, m_rotationDamping * Time.fixedDeltaTime);
		
		currentHeight = Mathf.Lerp(currentHeight, wantedHeight, m_heightDamping * Time.fixedDeltaTime);

		Quaternion currentRotation = Quaternion.Euler(0, currentRotationAngle, 0);
		
		// Set the position of the camera on the x-z plane to:
		// m_distance meters behind the target
		m_cameraHolder.position = m_target.position;
		m_cameraHolder.position -= currentRotation * Vector3.forward * m_distance;
		
		// Set the height of the camera
		var wantedPosition = m_cameraHolder.position;
		wantedPosition.y = currentHeight;
		m_cameraHolder.position = wantedPosition;

		// Always look at the target
		var originalRotation = transform.rotation;
		m_cameraHolder.LookAt(m_target);
		transform.rotation = originalRotation;
		
		
		var lookRotation = Quaternion.LookRotation(m_target.position - transform.position);
		transform.rotation = Quaternion.Slerp(transform.rotation, lookRotation, Time.fixedDeltaTime * m_lookDamping);
	}
}
