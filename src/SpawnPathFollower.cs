using UnityEngine;
using System;

[Serializable]
public class SpawnPathFollower : MonoBehaviour
{
	public float m_movementSpeed = 3.0f;
	/// <summary>
	/// Filled by CalculateRunLengths; each entry is the length of the straight run it belongs to,
	/// and the last entry is 0.
	/// </summary>
	[HideInInspector] public int[] m_runLengths;	// One element per waypoint, corresponds to upcoming turn.

	private Transform m_transform;
	private Vector3[] m_waypoints;

	private Vector3 m_currentWaypoint;
	private int m_waypointIndex;
	private float m_waypointDistance;
	private float m_distanceTraveled;
	private bool m_nextWaypointIsEnd;

	private bool m_useSmoothTurns;
	private Vector3 m_towardsWaypoint;
	private bool m_turning;
	private Vector3 m_turnStart;
	private float m_turnTime;
	[NonSerialized] private Action<int> m_onTurnedDelegate;

	private bool m_finished;
	[NonSerialized] private Action m_onFinishedDelegate;

	public SpawnPathFollower() { }

	/// <summary>
	/// spawnPath must have at least 2 waypoints, since SetWaypoint(1) runs at the end.
	/// </summary>
	public virtual void Initialize(SpawnPath spawnPath, bool flipPath, bool useSmoothTurns)
	{
		m_transform = transform;

		var waypoints = spawnPath.m_waypoints;
		m_waypoints = new Vector3[waypoints.Length];

		//// Copy the SpawnPath.. flipped or unflipped.
		if (flipPath)
		{
			var j = 0;

			for (var i = waypoints.Length - 1; i >= 0; i--)
				m_waypoints[j++] = waypoints[i];
		}
		else
		{
			for (var i = 0; i < waypoints.Length; i++)
				m_waypoints[i] = waypoints[i];
		}

		//// Calculate run lengths for gimpy rotation.
		CalculateRunLengths();

		//// Initialize other variables.
		m_useSmoothTurns = useSmoothTurns;
		m_nextWaypointIsEnd = false;
		m_turning = false;
		m_finished = false;
		m_distanceTraveled = 0;

		//// Set up the first waypoint instantly.
		SetWaypoint(1, true);
	}

	/// <summary>
	/// Splits the path into straight runs and gives each waypoint in a run that run's length. For
	/// example, runs of 2 and 1 over four waypoints give {2, 2, 1, 0}.
	/// </summary>
	public virtual void CalculateRunLengths()
	{
		var last = m_waypoints.Length - 1;

		m_runLengths = new int[m_waypoints.Length];

		//// Calculate run lengths until the last waypoint.
		var i = 0;
		var runLength = default(int);

		// Each pass moves i forward by at least 1, because GetRunLength returns at least 1, so the
		// loop always ends.
		while (i < last)
		{
			runLength = GetRunLength(i);

			var next = i + runLength;

			while (i < next)
				m_runLengths[i++] = runLength;
		}

		//// The last waypoint is never a turn.
		m_runLengths[last] = 0;
	}

	public virtual int GetRunLength(int index)
	{
		var length = 1;

		//// Determine if we'll be checking delta-x lengths or delta-z lengths.
		var delta = m_waypoints[index + 1] - m_waypoints[index];
		// If the first segment barely moves in x, the run continues until x changes; otherwise it
		// continues until z changes. The 0.1 tolerance allows for small placement errors.
		var xAxis = Mathf.Abs(delta.x) < 0.1f;

		//// Starting at the next waypoint, walk further forward .. mark
		//// then that they have a run length of [length] and that they will turn
		//// if distance along the required axis is above the treshold.

		var last = m_waypoints.Length - 1;
		index++;

		while (index < last)
		{
			delta = m_waypoints[index + 1] - m_waypoints[index];

			if (xAxis && Mathf.Abs(delta.x) > 0.1f)
				break;

			if (!xAxis && Mathf.Abs(delta.z) > 0.1f)
				break;

			length++;
			index++;
		}

		return length;
	}

	public virtual void SetOnTurnedDelegate(Action<int> @delegate)
	{
		m_onTurnedDelegate = @delegate;
	}

	public virtual void SetOnFinishedDelegate(Action @delegate)
	{
		m_onFinishedDelegate = @delegate;
	}

	public virtual void SetWaypoint(int index, bool instantTurn)
	{
		m_waypointIndex = index;

		m_currentWaypoint = m_waypoints[m_waypointIndex];
		m_waypointDistance = Vector3.Distance(m_transform.position, m_currentWaypoint);

		m_towardsWaypoint = m_currentWaypoint - m_transform.position;
		m_towardsWaypoint.Normalize();

		// A turn is detected when the facing and the new direction differ by more than 0.1 as unit
		// vectors.
		var willTurn = Vector3.Distance(m_transform.forward, m_towardsWaypoint) > 0.1f;

		if (willTurn && null != m_onTurnedDelegate)
			m_onTurnedDelegate(m_runLengths[index]);

		//// Perform instant or smooth turn to face next waypoint.
		if (!instantTurn && willTurn)
		{
			m_turning = true;
			m_turnStart = m_transform.forward;
			m_turnTime = 0;
		}
		else
		{
			m_transform.forward = m_towardsWaypoint;
		}

		//// Check for the last waypoint.
		if (m_waypointIndex == m_waypoints.Length - 1)
			m_nextWaypointIsEnd = true;
	}

	public virtual void IncrementWaypoint()
	{
		//// Prepare for and perform the action for the next waypoint.

		if (m_nextWaypointIsEnd)
		{
			m_finished = true;

			//// Inform the SpawnController that we're done.
			if (null != m_onFinishedDelegate)
				m_onFinishedDelegate();
		}
		else
		{
			SetWaypoint(m_waypointIndex + 1, !m_useSmoothTurns);
		}
	}

	public virtual void FixedUpdate()
	{
		if (m_finished) return;

		//// Slerp turn to face the next waypoint.
		//// (Or actual turn first thing.)

		if (m_turning)
		{
			// At a factor of 8 a turn lasts 1/8 s whatever the fixed timestep is.
			m_turnTime += Time.fixedDeltaTime * 8;
			m_transform.forward = Vector3.Slerp(m_turnStart, m_towardsWaypoint, m_turnTime);

			// The body does not move while it is turning.
			if (m_turnTime < 1) return;

			m_transform.forward = m_towardsWaypoint;
			m_turning = false;
		}

		//// Keep moving or start moving towards the next waypoint.

		var speed = m_movementSpeed * Time.fixedDeltaTime;
		// Capped so a single step never passes the current waypoint.
		var move = Mathf.Min(speed, m_waypointDistance);

		m_distanceTraveled += move;

		// Any distance left over after reaching a waypoint carries on toward the next one within
		// the same tick.
		while (speed > 0 && move > 0)
		{
			m_transform.Translate((m_turning ? m_towardsWaypoint : Vector3.forward) * move, m_turning ? Space.World : Space.Self);

			m_waypointDistance -= move;

			// Reaching the last waypoint sets m_finished, but the loop only ends when speed or
			// move reaches 0.
			if (m_waypointDistance <= 0)
				IncrementWaypoint();

			speed -= move;
			move = Mathf.Min(speed, m_waypointDistance);
		}
	}
}
