using UnityEngine;

[System.Serializable]
public class SplinePathFollower : MonoBehaviour {
	public Spline	m_splinePath;
	public float	m_velocity			= 1.0f;		//how fast the object moves, in units per second
	
	public bool		m_loop				= false;	//should the path perpetually loop?
	public bool		m_randomStartPosition = false;	//should the object start at random point on the spline?
	public bool		m_smoothRotation	= false;	//should change in rotation be smoothed or snap direction to direction
	public float	m_smoothingFactor	= 1.0f;		//used when smoothing rotation, larger numbers = choppier movement, but faster rotation
	
	private Transform	m_transform;
	private float		m_splineTPerSecond;
	private float		m_splineT; //t across the spline
	
	void Awake() {
		m_transform = transform;
		// Start t is drawn from [0, 0.99) so a random start never lands on the end point, where
		// FixedUpdate would stop at once.
		m_splineT = m_randomStartPosition == false ? 0 : Random.Range(0.0f, 0.99f);
		// Converts speed to t per second; a 10-unit spline at velocity 2 gives 0.2 t/s, so one
		// pass takes 5 seconds.
		m_splineTPerSecond = m_velocity / m_splinePath.Length;
		
		m_transform.position = m_splinePath.GetPositionOnSpline(m_splineT);
		m_transform.rotation = m_splinePath.GetOrientationOnSpline(m_splineT);
	}

	void FixedUpdate () {
		// Once a non-looping path reaches t = 1 the object stays parked there; a zero or negative
		// velocity also freezes it.
		if( m_splineT >= 1.0f || m_velocity <= 0 )
			return;
		
		MoveAlongSpline();
	}
	
	public void SnapToPoint( Vector3 point ) {
		// Only moves t; position and rotation catch up on the next MoveAlongSpline call.
		m_splineT = m_splinePath.GetClosestPoint( point, 5 ); //5 is a lazy hack
	}
	
	public Vector3 GetPosition() {
		return m_splinePath.GetPositionOnSpline(m_splineT);
	}
	
	public Quaternion GetRotation() {
		return m_splinePath.GetOrientationOnSpline(m_splineT);		
	}
	
	public float GetVelocity() {
		return m_velocity;
	}
	
	/// <summary>
	/// Rate must be recomputed here, since MoveAlongSpline only reads the cached t per second.
	/// </summary>
	public void SetVelocity(float velocity) {
		m_velocity = velocity;
		m_splineTPerSecond = m_velocity / m_splinePath.Length;
	}
	
	public void MoveAlongSpline() {
		//increment spline point
		m_splineT += m_splineTPerSecond * Time.deltaTime; //don't keep this calcuation in an instance variable; it may need to adjust per-frame based on performance!
		if(m_splineT >= 1.0f) { 
			// Modulo keeps the overshoot, so t = 1.03 resumes at 0.03 instead of restarting at 0.
			m_splineT = m_loop == false ? 1.0f : m_splineT % 1.0f; //when looping, do a wrap around
		}
		
		//set xform's position and rotation based on this new t
		m_transform.position = m_splinePath.GetPositionOnSpline(m_splineT);
		
		Quaternion nextOrientation = m_splinePath.GetOrientationOnSpline(m_splineT);
		// Lerp with deltaTime times the factor eases toward the target each step; a product of 1
		// or more snaps straight to it.
		if( m_smoothRotation )
			m_transform.rotation = Quaternion.Lerp(m_transform.rotation, nextOrientation, Time.deltaTime * m_smoothingFactor);
		else
			m_transform.rotation = nextOrientation;
	}
}
