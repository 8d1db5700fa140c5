/*
 * Records which spawn path crosses a square and at what waypoint index, starting active.
 */
using UnityEngine;

[System.Serializable]
public class PathMarker {
	public bool m_isActive = true;
	public SpawnPath m_spawnPath;
	public int m_waypointIndex;
	
	public PathMarker (SpawnPath spawnPath, int waypointIndex) {
		m_spawnPath = spawnPath;
		m_waypointIndex = waypointIndex;
	}
}
