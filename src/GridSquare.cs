/*
 * Holds one grid cell's position, optional tower, pathfinding node and a list of path markers
 * keyed by spawn path. WriteMarker reuses or adds a marker for a path. EraseMarker and
 * EraseAllMarkers only deactivate markers and never remove them, so the list never shrinks.
 * GetMarker returns the first marker that is still active.
 */
using UnityEngine;

[System.Serializable]
public class GridSquare {
	public Tower m_tower = null;
	public UnityScript.Lang.Array m_pathMarkers = new UnityScript.Lang.Array();
	public Vector3 m_position;
	public bool m_enabled;
	public Pathfinding.Node m_pathfindingNode;
	
	public GridSquare (float xPos, float yPos, float zPos) {
		m_position = new Vector3(xPos, yPos, zPos);
	}
	
	/// <summary>
	/// Searches every marker, active or not, for this path, so an erased marker is reactivated with
	/// the new index instead of being added twice.
	/// </summary>
	public virtual void WriteMarker (SpawnPath spawnPath, int waypointIndex) {
		PathMarker marker = null;
		PathMarker localPathMarker = null;
		for (var i = 0; i < m_pathMarkers.length; i++) {
			localPathMarker = (PathMarker)m_pathMarkers[i];
			if (localPathMarker.m_spawnPath == spawnPath) {
				marker = localPathMarker;
				break;
			}
		}
		if (null == marker) {
			marker = new PathMarker(spawnPath, waypointIndex);
			m_pathMarkers.Add(marker);
		} else {
			marker.m_isActive = true;
			marker.m_spawnPath = spawnPath;
			marker.m_waypointIndex = waypointIndex;
		}
	}
	
	public virtual void EraseMarker (SpawnPath spawnPath) {
		PathMarker localPathMarker = null;
		for (var i = 0; i < m_pathMarkers.length; i++) {
			localPathMarker = (PathMarker)m_pathMarkers[i];
			if (localPathMarker.m_spawnPath == spawnPath) {
				localPathMarker.m_isActive = false;
				break;
			}
		}
	}
	
	public virtual void EraseAllMarkers () {
		PathMarker localPathMarker = null;
		for (var i = 0; i < m_pathMarkers.length; i++) {
			localPathMarker = (PathMarker)m_pathMarkers[i];
			localPathMarker.m_isActive = false;
		}
	}
	
	/// <summary>
	/// Returns the earliest-added active marker for any path, or null when none is active.
	/// </summary>
	public virtual PathMarker GetMarker () {
		PathMarker localPathMarker = null;
		for (var i = 0; i < m_pathMarkers.length; i++) {
			localPathMarker = (PathMarker)m_pathMarkers[i];
			if (localPathMarker.m_isActive == true)
			{
				return localPathMarker;
			}
		}
		return null;
	}
	
	public virtual PathMarker GetMarker (SpawnPath spawnPath) {
		PathMarker localPathMarker = null;
		for (var i = 0; i < m_pathMarkers.length; i++) {
			localPathMarker = (PathMarker)m_pathMarkers[i];
			if (localPathMarker.m_isActive == true && localPathMarker.m_spawnPath == spawnPath)
			{
				return localPathMarker;
			}
		}
		return null;
	}
}
