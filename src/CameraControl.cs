/*
 * Moves a tilted overhead camera in response to touch gestures: drags pan it over the ground, and
 * pinches either tilt it or move it along its view. After each move, clamps keep the viewed ground
 * point inside a rectangle and the height between two limits. The viewed ground point is taken as
 * tan(90 - pitch) times height, ahead along world +z. The handlers are attached only while the
 * component is enabled, and they do nothing while GetGUIHUD returns null.
 */
using System;
using UnityEngine;

[Serializable]
public class CameraControl : MonoBehaviour
{
	[NonSerialized]
	private static float s_basePinchRotateScale = 0.4f;

	[NonSerialized]
	private static float s_basePinchZoomScale = CameraControl.s_basePinchRotateScale / 8f;

	[NonSerialized]
	private static float s_dragMultiplier = 0.045f;

	public GameControl m_gameControl;

	public Rect m_horizontalLimit = new Rect(-50f, -50f, 100f, 100f);

	public float m_zoomCloseLimit = -7f;

	public float m_zoomFarLimit = 1f;

	public float m_maxRotation = 60f;

	public float m_minRotation = 35f;

	private Transform m_thisTransform;

	public virtual void Awake()
	{
		this.m_thisTransform = base.transform;
	}

	/// <summary>
	/// Slows panning as the height moves away from 1. Lerp clamps its factor, so y = 1 gives 1, y =
	/// 5 gives 0.75, and any distance of 8 or more gives 0.5.
	/// </summary>
	private float GetHeightScale()
	{
		return Mathf.Lerp(1f, 0.5f, Mathf.Abs(this.m_thisTransform.position.y - 1f) / 8f);
	}

	private void HorizontalLimit()
	{
		// Example: pitch 45 at height 10 gives an offset of 10. A viewed point at x 60 clamps to
		// 50, and the camera moves to x 50 with z = point z - 10.
		float lookAtDistance = Mathf.Tan(Mathf.Deg2Rad * (90 - this.m_thisTransform.eulerAngles.x)) * this.m_thisTransform.position.y;
		Vector3 lookAtPoint = new Vector3(this.m_thisTransform.position.x, 0f, this.m_thisTransform.position.z + lookAtDistance);
		bool clamped = false;
		if (lookAtPoint.x < this.m_horizontalLimit.x)
		{
			lookAtPoint.x = this.m_horizontalLimit.x;
			clamped = true;
		}
		else if (lookAtPoint.x > this.m_horizontalLimit.x + this.m_horizontalLimit.width)
		{
			lookAtPoint.x = this.m_horizontalLimit.x + this.m_horizontalLimit.width;
			clamped = true;
		}
		if (lookAtPoint.z < this.m_horizontalLimit.y)
		{
			lookAtPoint.z = this.m_horizontalLimit.y;
			clamped = true;
		}
		else if (lookAtPoint.z > this.m_horizontalLimit.y + this.m_horizontalLimit.height)
		{
			lookAtPoint.z = this.m_horizontalLimit.y + this.m_horizontalLimit.height;
			clamped = true;
		}
		if (clamped)
		{
			this.m_thisTransform.position = new Vector3(lookAtPoint.x, this.m_thisTransform.position.y, lookAtPoint.z - lookAtDistance);
		}
	}

	private void ZoomLimit()
	{
		if (this.m_thisTransform.position.y <= this.m_zoomCloseLimit || this.m_thisTransform.position.y >= this.m_zoomFarLimit)
		{
			float lookAtDistance = Mathf.Tan(Mathf.Deg2Rad * (90 - this.m_thisTransform.eulerAngles.x)) * this.m_thisTransform.position.y;
			Vector3 lookAtPoint = new Vector3(this.m_thisTransform.position.x, 0f, this.m_thisTransform.position.z + lookAtDistance);
			Vector3 position = this.m_thisTransform.position;
			if (position.y < this.m_zoomCloseLimit)
			{
				position.y = this.m_zoomCloseLimit;
				this.m_thisTransform.position = position;
			}
			else if (position.y > this.m_zoomFarLimit)
			{
				position.y = this.m_zoomFarLimit;
				this.m_thisTransform.position = position;
			}
			// Recomputes the offset for the clamped height, so the ground point captured before
			// the clamp stays in view.
			lookAtDistance = Mathf.Tan(Mathf.Deg2Rad * (90 - this.m_thisTransform.eulerAngles.x)) * this.m_thisTransform.position.y;
			position = this.m_thisTransform.position;
			position.z = lookAtPoint.z - lookAtDistance;
			this.m_thisTransform.position = position;
		}
	}

	public virtual void ConstrainCameraPositionToLimits()
	{
		this.HorizontalLimit();
		this.ZoomLimit();
	}

	public virtual void OnEnable()
	{
		// These are static events, so the matching removal in OnDisable stops a disabled camera
		// from still receiving gestures. Removal works because delegates for the same method and
		// target compare equal.
		FingerGestures.OnDragMove += new FingerGestures.DragMoveEventHandler(FingerGestures_onDragMove);
		FingerGestures.OnPinchMove += new FingerGestures.PinchMoveEventHandler(FingerGestures_onPinchMove);
	}

	public virtual void OnDisable()
	{
		FingerGestures.OnDragMove -= new FingerGestures.DragMoveEventHandler(FingerGestures_onDragMove);
		FingerGestures.OnPinchMove -= new FingerGestures.PinchMoveEventHandler(FingerGestures_onPinchMove);
	}

	public virtual void FingerGestures_onDragMove(Vector2 fingerPos, Vector2 delta)
	{
		if (null != this.m_gameControl.GetGUIHUD())
		{
			// The inverse transform cancels the local-space Translate below, so the camera moves
			// along world (-dx, 0, -dy) and keeps its height at any pitch.
			Vector3 moveDirection = this.m_thisTransform.InverseTransformDirection(new Vector3(-delta.x, 0f, -delta.y));
			this.m_thisTransform.Translate(moveDirection * CameraControl.s_dragMultiplier * this.m_gameControl.GetGUIHUD().m_dpiScale * this.GetHeightScale());
			this.HorizontalLimit();
		}
	}

	public virtual void FingerGestures_onPinchMove(Vector2 fingerPos1, Vector2 fingerPos2, float delta)
	{
		if (null != this.m_gameControl.GetGUIHUD())
		{
			// Tilts while pitch is short of the maximum, or on a positive delta at the close
			// limit. Delta 5 at dpi scale 1 turns pitch 2 degrees.
			if (0.0001f < this.m_maxRotation - this.m_thisTransform.eulerAngles.x || (delta > 0 && GameControl.FloatsEqual(this.m_thisTransform.position.y, this.m_zoomCloseLimit)))
			{
				float lookAtDistance = Mathf.Tan(Mathf.Deg2Rad * (90 - this.m_thisTransform.eulerAngles.x)) * this.m_thisTransform.position.y;
				Vector3 lookAtPoint = new Vector3(this.m_thisTransform.position.x, 0f, this.m_thisTransform.position.z + lookAtDistance);
				Vector3 eulerAngles = this.m_thisTransform.eulerAngles;
				eulerAngles.x = Mathf.MoveTowards(this.m_thisTransform.eulerAngles.x, delta > 0 ? this.m_minRotation : this.m_maxRotation, this.m_gameControl.GetGUIHUD().m_dpiScale * CameraControl.s_basePinchRotateScale * Mathf.Abs(delta));
				this.m_thisTransform.eulerAngles = eulerAngles;
				lookAtDistance = Mathf.Tan(Mathf.Deg2Rad * (90 - this.m_thisTransform.eulerAngles.x)) * this.m_thisTransform.position.y;
				Vector3 position = this.m_thisTransform.position;
				position.z = lookAtPoint.z - lookAtDistance;
				this.m_thisTransform.position = position;
			}
			else
			{
				// Moves along the camera's forward axis: delta 10 at dpi scale 1 moves 0.5 units,
				// and then only the height limit is reapplied.
				this.m_thisTransform.Translate(Vector3.forward * CameraControl.s_basePinchZoomScale * this.m_gameControl.GetGUIHUD().m_dpiScale * delta);
				this.ZoomLimit();
			}
		}
	}

	public virtual void Main()
	{
	}
}
