using System;
using UnityEngine;

[Serializable]
public class FastTrailRenderer : MonoBehaviour
{
	public bool m_followTargetAfterHit;
	
	[HideInInspector]
	public bool m_sawFirstUpdate;
	private bool m_movedToParent;
	private bool m_followingTarget;
	private Transform m_targetTransform;

	public virtual void Initialize()
	{
		// Moves to the parent before the flags are reset, so the new trail starts at the parent
		// and not at its old spot.
		MoveToParent();		
		
		m_sawFirstUpdate = false;
		m_movedToParent = false;
		m_followingTarget = false;
		m_targetTransform = null;
	}

	public virtual void MoveToParent()
	{
		transform.localPosition = Vector3.zero;
		transform.localRotation = Quaternion.identity;
	}
	
	/// <summary>
	/// Does nothing unless m_followTargetAfterHit is set; the target must stay alive while it is
	/// followed.
	/// </summary>
	public virtual void SetTargetTransform(Transform targetTransform)
	{
		// If not enabled, nothing to do
		if (!m_followTargetAfterHit)
			return;
			
		m_followingTarget = true;
		m_targetTransform = targetTransform;
	}
	
	// Update is called once per frame
	public virtual void Update ()
	{
		// Skip first update, it happens before we move to parent and leaves a trail starting (0,0,0)
		if (!m_sawFirstUpdate)
		{
			m_sawFirstUpdate = true;
		}
		// If following a target, update position according to it
		else if (m_followingTarget)
		{
			transform.position = m_targetTransform.position;
		}
		// Regular firing update, attach to parent for position
		else if (!m_movedToParent)
		{
			// Snaps to the parent only once; afterwards the parent's motion carries the trail.
			MoveToParent();
			m_movedToParent = true;
		}
	}
	
	// Main function for UnityScript conversion, do not use directly!
	public virtual void Main()
	{
	}		
}
