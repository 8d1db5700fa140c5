using Pathfinding;
using System;
using UnityEngine;

[Serializable]
public class CreepPathing : MonoBehaviour 
{
	private GameControl m_gameControl;
	private Creep m_creep;
	private Vector3[] m_dynamicDestinations;
	private Vector3[] m_dynamicDestinationCopies;
	private Transform m_creepTransform;
	private Seeker m_seeker;
	private Vector3 m_currentWaypoint;
	private float m_waypointDistance;
	private SpawnPathingMode m_pathingMode;
	private bool m_multiTargetPath;
	private bool m_newPathRequested;
	private bool m_nextWaypointIsGoal;
	private Vector3 m_towardsWaypoint;
	private bool m_turning;
	private Vector3 m_turnStart;
	private float m_turnTime;
	private bool m_useSmoothTurns;
	private bool m_computeSplinePath;
	private Spline m_splinePath;
	private float m_splinePathLength;
	private float m_splineDistanceTraveled;
	private float m_splineT;
	private GridSquare[,] m_grid;
	private int m_gridSquareSize;
	private int m_gridOffsetX;
	private int m_gridOffsetZ;
	private Vector3 m_gridCenter;

	[HideInInspector]
	public SpawnPath m_spawnPath;
	[HideInInspector]
	public Vector3[] m_waypoints;
	[HideInInspector]
	public int m_waypointIndex;
	public float m_nextWaypointDistance = 0.2f;

	private bool m_isNewObject = true;

	// Called once, the first time Initialize() runs; caches components and grid settings
	public virtual void OnFirstInitialize()
	{
		// Cache relevant components
		m_gameControl = GameControl.GetGameControlInstance();
		// GetComponent returns null if no Creep is attached, and every later method reads m_creep,
		// so this script needs a Creep on the same object.
		m_creep = (Creep)gameObject.GetComponent(typeof(Creep));
		// A Seeker is added here rather than looked up, so it is added once per object; the
		// m_isNewObject guard keeps pooled creeps from gaining a second one.
		m_seeker = (Seeker)gameObject.AddComponent(typeof(Seeker));
		m_creepTransform = m_creep.transform;
		
		// Flying creeps never arc through turns, whatever the creep's setting says.
		m_useSmoothTurns = m_creep.m_useSmoothTurns && !m_creep.m_isFlying;
		m_computeSplinePath = m_creep.m_computeSplinePath;
		
		m_grid = m_gameControl.m_grid;
		m_gridSquareSize = m_gameControl.m_gridSquareSize;
		m_gridOffsetX = m_gameControl.m_gridOffsetX;
		m_gridOffsetZ = m_gameControl.m_gridOffsetZ;
		m_gridCenter = m_gameControl.m_gridCenter;
		
		m_turning = false;
	}
	
	
	// Set up the creep to follow the given spawn path
	public virtual void Initialize(SpawnPath spawnPath)
	{
		// This should only run the first time the object is initialized
		if (m_isNewObject)
		{
			OnFirstInitialize();
			m_isNewObject = false;
		}
	
		m_spawnPath = spawnPath;
		m_waypoints = null;
		
		m_dynamicDestinations = spawnPath.GetDynamicSpawnDestinations();
		// The copy buffer matches the destination count so RequestNewPath can fill it without
		// reallocating.
		m_dynamicDestinationCopies = new Vector3[m_dynamicDestinations.Length];
		
		m_pathingMode = spawnPath.m_pathingMode;
		m_newPathRequested = false;

		m_nextWaypointIsGoal = false;
		
		if (m_computeSplinePath)
		{
			m_splinePath = spawnPath.m_splinePath;
			m_splinePathLength = m_splinePath.Length;
			m_splineDistanceTraveled = 0;
		}
		
		// A multi-target request is only used when a dynamic path has two or more destinations;
		// with one, a plain single-target path is requested.
		if (m_pathingMode == SpawnPathingMode.DynamicPath && m_dynamicDestinations.Length > 1)
			m_multiTargetPath = true;
		else
			m_multiTargetPath = false;
			
		m_waypoints = spawnPath.m_waypoints;
			
		// Index 0 is taken as the spawn point, so the path needs at least two waypoints.
		BeginPath();
	}
	
	// Set to the given waypoint, do any work or calculation that is necessary,
	// and potentially instantly turn if it is very close.
	public virtual void SetWaypoint(int index, bool instantTurn)
	{
		m_waypointIndex = index;
		// The index must lie in [0, m_waypoints.Length - 1], or this throws.
		m_currentWaypoint = m_waypoints[m_waypointIndex];
		// Check frequently in FixedUpdate if we are at the current waypoint and increment appropriately
		m_waypointDistance = Vector3.Distance(m_creepTransform.position, m_currentWaypoint);
		
		// Compute direction towards new waypoint
		m_towardsWaypoint = m_currentWaypoint - m_creepTransform.position;
		m_towardsWaypoint.Normalize();
		
		// Set the distance to exit
		m_creep.m_distanceToExit = m_gameControl.GetPathDistanceFromNumWaypoints(m_waypoints.Length - m_waypointIndex);
		
		// Push away slightly in the direction of turning, to prevent odd body intersections
		if (!m_creep.m_isFlying && Vector3.Distance(m_creepTransform.forward, m_towardsWaypoint) > 0.1f)
		{
			// If smooth turns are on, draw a nice arc
			if (!instantTurn && m_useSmoothTurns)
			{
				m_creep.AdjustOffsetForTurning(true);
				m_turning = true;
				m_turnStart = m_creepTransform.forward;
				m_turnTime = 0;
			}
			// Otherwise just turn instantly
			else
			{
				m_creep.AdjustOffsetForTurning(true);
				m_creepTransform.forward = m_towardsWaypoint;
				m_creep.m_bodyTransform.forward = m_towardsWaypoint;
				m_creep.AdjustOffsetForTurning(false);		
			}
		}
		else
		{
			m_creepTransform.forward = m_towardsWaypoint;
			if (m_useSmoothTurns)
				m_creep.m_bodyTransform.forward = m_towardsWaypoint;
		}
	
		// Once set, the goal flag is only cleared by Initialize, so a path received later does not
		// reset it.
		if (m_waypointIndex == m_waypoints.Length - 1)
			m_nextWaypointIsGoal = true;
	}
	
	// Begin moving this object towards the first waypoint after the spawn point.
	public virtual void BeginPath()
	{		
		// Turns instantly so a creep starts facing its first target instead of arcing on the spawn
		// point.
		SetWaypoint(1, true);
	}
	
	// Request a new path from the pathfinding system to the dynamic spawn destinations.
	public virtual void RequestNewPath()
	{
		// Only one request may be in flight; further calls are ignored until its answer arrives.
		if (m_newPathRequested)
			return;
	
		m_newPathRequested = true;
	
		// Copy the destinations, since no further modifications to the paths can be done
		// until this request completes
		for (int i = 0; i < m_dynamicDestinations.Length; i++)
			m_dynamicDestinationCopies[i] = m_dynamicDestinations[i];
		
		if (m_multiTargetPath)
			m_seeker.StartMultiTargetPath(m_creepTransform.position, m_dynamicDestinationCopies, false, OnPathReceived, -1);
		else
			m_seeker.StartPath(m_creepTransform.position, m_dynamicDestinationCopies[0], OnPathReceived, -1);
	}
	
	// Called when a new path has been received, set up the new path's waypoints and initial state
	public virtual void OnPathReceived(Path p)
	{
		if (!p.error) 
		{
			m_waypoints = p.vectorPath;
				
			// A path with one point is followed to index 0, since index 1 would be out of range.
			SetWaypoint(m_waypoints.Length <= 1 ? 0 : 1, false);
		}
		else 
		{
			Debug.Log("Path error: " + p.errorLog);
			// With waypoints cleared, PathIntersectsGridSquare returns false for this creep, and
			// the next waypoint it reaches asks for a new path.
			m_waypoints = null;
		}
		m_newPathRequested = false;
	}
	
	// Called every physics step
	public virtual void FixedUpdate ()
	{
		if (m_creep.m_isDead || m_creep.m_escaped)
				return;

		// If moving along spline path, adjust position that way instead of standard waypoints
		if (m_computeSplinePath)
		{
			// Spline movement uses the same speed and slow factor as waypoint movement.
			float movementAmount = m_creep.m_movementSpeed * m_creep.m_slowFactor * Time.fixedDeltaTime;
			m_splineDistanceTraveled += movementAmount;
			
			// Restrict to the spline path
			if (m_splineDistanceTraveled >= m_splinePathLength)
			{
				// Clamped so the parameter below never exceeds 1.
				m_splineDistanceTraveled = m_splinePathLength;
				// If we traveled the whole path, get rid of this so it doesn't move the distance
				// traveled up
				if (!m_creep.m_escaped)
					m_creep.CreepEscaped();
			}

			m_creep.m_distanceTraveled = m_splineDistanceTraveled;
			m_creep.m_distanceToExit = m_splinePathLength - m_splineDistanceTraveled;

			// The spline parameter is taken as the fraction of length traveled, e.g. 30 of 120
			// units gives 0.25.
			float splineT = m_splineDistanceTraveled / m_splinePathLength;
			m_creepTransform.position = m_splinePath.GetPositionOnSpline(splineT);
			m_creepTransform.rotation = m_splinePath.GetOrientationOnSpline(splineT);
		}	
		else
		{
			// If in the middle of turning, do that first
			if (m_turning)
			{
				// A turn takes 1/8 second: at a 0.02 s fixed step that is about 6 or 7 steps.
				m_turnTime += Time.fixedDeltaTime * 8;
				m_creepTransform.forward = Vector3.Slerp(m_turnStart, m_towardsWaypoint, m_turnTime);
				m_creep.m_bodyTransform.forward = m_creepTransform.forward;
				
				if (m_turnTime >= 1)
				{
					m_creepTransform.forward = m_towardsWaypoint;
					m_creep.m_bodyTransform.forward = m_creepTransform.forward;
					m_creep.AdjustOffsetForTurning(false);
					m_turning = false;
				}
				else return;
			}
			
			float movementAmount = m_creep.m_movementSpeed * m_creep.m_slowFactor * Time.fixedDeltaTime;
			// Capped at the distance left to the waypoint so the creep never overshoots it.
			float amountToMove = Mathf.Min(movementAmount, m_waypointDistance);
			
			// Track the distance traveled and the distance remaining until the end
			m_creep.m_distanceTraveled += amountToMove;
			m_creep.m_distanceToExit -= amountToMove;
			
			// Spare movement carries on past the reached waypoint within the same step, so fast
			// creeps do not lose distance at each corner.
			while (movementAmount > 0 && amountToMove > 0)
			{
				// Move towards current waypoint, assume the creep is already slightly pushed
				// in the direction of this waypoint
				m_creepTransform.Translate((m_turning ? m_towardsWaypoint : Vector3.forward) * amountToMove, m_turning ? Space.World : Space.Self);
				
				m_waypointDistance -= amountToMove;
				if (m_waypointDistance <= 0)
					IncrementWaypoint();
				
				movementAmount -= amountToMove;
				amountToMove = Mathf.Min(movementAmount, m_waypointDistance);
			}
		}
	}
	
	// Increment to the next waypoint
	public virtual void IncrementWaypoint()
	{
		// If this was the last waypoint, escape
		if (m_nextWaypointIsGoal)
		{
			if (!m_creep.m_escaped)
				m_creep.CreepEscaped();
		}
		else
		{
			// Check if this creep spawned in the middle of the path and didn't
			// set the spawn path and waypoint index by itself.
			if (m_spawnPath == null)
			{
				GridSquare currentGridSquare = 
					m_gameControl.GetGridSquare(m_creepTransform.position.x, m_creepTransform.position.z);
				PathMarker currentMarker = currentGridSquare.GetMarker();
				if (currentMarker != null)
				{
					m_spawnPath = currentMarker.m_spawnPath;
					m_waypoints = m_spawnPath.m_waypoints;
					m_waypointIndex = currentMarker.m_waypointIndex;
				}
			}

			// If we ran out of waypoints, re/calculate a new path
			if (m_waypoints == null)
				RequestNewPath();
			else
				SetWaypoint(m_waypointIndex + 1, false);	
		}
	}
	
	// Check if this creep's pathing intersects a specific grid square
	public virtual bool PathIntersectsGridSquare(GridSquare gridSquare)
	{
		if (m_waypoints != null)
		{
			// The last waypoint is not checked.
			for (int i = m_waypointIndex, waypointsLength = (m_waypoints.Length - 1); i < waypointsLength; i++)
			{
				// Rounding the world offset first gives whole units before dividing by the square
				// size; the result is used directly as an index, so points off the grid throw.
				int gridX = (int)(Mathf.Round(m_waypoints[i].x - m_gridCenter.x) / m_gridSquareSize + m_gridOffsetX);
				int gridZ = (int)(Mathf.Round(m_waypoints[i].z - m_gridCenter.z) / m_gridSquareSize + m_gridOffsetZ);
				
				if (m_grid[gridX, gridZ] == gridSquare)
				{
					return true;
				}
			}
		}
	
		return false;
	}
	
	// Main function for UnityScript conversion, do not use directly!
	public virtual void Main()
	{
	}	
}
