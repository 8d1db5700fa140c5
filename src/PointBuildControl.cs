/*
 * Turns a screen tap into a commander bomb drop, a mini-freeze, a tower selection or the opening
 * of build mode at a grid-snapped square. Init must run first: it caches the game control, grid
 * size and HUD, subscribes to taps and collects the graph nodes that tower placement is checked
 * against. Update closes build mode when the game ends. The path request methods send a Seeker to
 * fixed destinations and only draw or log the results.
 */
using Pathfinding;
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class PointBuildControl : MonoBehaviour
{
	private GameControl m_gameControl;
	private HUD m_hud;
	private float m_gridSize;
	private Ray m_ray;
	private RaycastHit m_raycastHit;
	private bool m_isBuilding;
	private Vector3 m_currentPos = Vector3.zero;
	[NonSerialized]
	private static int s_raycastMask = 8192;
	/// <summary>
	/// Distinct nearest graph nodes of the dynamic spawn sources, passed with m_exitNodes to the
	/// pathfinder's tower validity check.
	/// </summary>
	private List<Node> m_spawnNodes;
	private List<Node> m_exitNodes;
	private Vector3[] tempDestination = new Vector3[]
	{
		new Vector3(0f, -1f, -22f),
		new Vector3(22f, -1f, 0f)
	};

    public virtual void Init(GameControl gameControl)
	{
		m_gameControl = gameControl;
		m_gridSize = gameControl.m_gridSquareSize;
		m_hud = gameControl.GetGUIHUD();
		FingerGestures.OnTap += FingerGestures_onTap;
		InitializeNodeLists();
	}

	public virtual void InitializeNodeLists()
	{
		m_spawnNodes = new List<Node>();
		m_exitNodes = new List<Node>();
		Node nearest = null;
		SpawnPath[] spawnPaths = m_gameControl.m_spawnPaths;
		for (int i = 0; i < spawnPaths.Length; i++)
		{
			// Only spawn paths that are neither flight paths nor fixed paths add nodes.
			if (spawnPaths[i].m_isFlightPath || spawnPaths[i].m_pathingMode == SpawnPathingMode.FixedPath)
			{
				continue;
			}
			nearest = (Node)AstarPath.active.GetNearest(spawnPaths[i].m_dynamicPathSource.position, null, null);
			// The Contains checks keep each node once when several spawn paths share a source or
			// destination.
			if (null != nearest && !m_spawnNodes.Contains(nearest))
			{
				m_spawnNodes.Add(nearest);
			}
			foreach (Vector3 v in spawnPaths[i].m_destinationVectors)
			{
				nearest = (Node)AstarPath.active.GetNearest(v, null, null);
				if (null != nearest && !m_exitNodes.Contains(nearest))
				{
					m_exitNodes.Add(nearest);
				}
			}
		}
	}

    public virtual void Update()
	{
		// m_isBuilding makes this run once after the game ends instead of every frame.
		if (m_gameControl.m_gameState == GameState.Ended && m_isBuilding)
		{
			ExitBuildMode();
		}
	}

    public virtual void ExitBuildMode()
	{
		m_isBuilding = false;
		m_hud.SetBuildMode(false);
	}
	
	public virtual void OnDisable()
	{
		// Removes the handler added in Init, so a disabled component stops receiving taps.
		FingerGestures.OnTap -= FingerGestures_onTap;
	}
	
	public virtual void FingerGestures_onTap(Vector2 fingerPos, int tapCount)
	{
		if (m_gameControl.m_abilityCinematicInProgress || GestureMediator.usingGui)
		{
			return;
		}
		m_ray = Camera.main.ScreenPointToRay(fingerPos);
		if (!Physics.Raycast(m_ray, out m_raycastHit, float.PositiveInfinity, s_raycastMask))
		{
			return;
		}
		Vector3 point = m_raycastHit.point;
		// Snaps to the nearest grid line: with grid size 2, x = 3.4 gives 3.4 / 2 = 1.7, which
		// rounds to 2, so x becomes 4.
		point.x = Mathf.Round(point.x / m_gridSize) * m_gridSize;
		point.z = Mathf.Round(point.z / m_gridSize) * m_gridSize;
		GridSquare gridSquare = m_gameControl.GetGridSquare(point.x, point.z);
		// A grid square is always required; a disabled square is accepted only while a bomb or
		// freeze target is being chosen.
		if (null == gridSquare || (!m_hud.m_selectingMiniFreezeTarget && !m_hud.m_selectingBombTarget && !gridSquare.m_enabled))
		{
			return;
		}
		if (m_hud.m_selectingBombTarget)
		{
			// Abilities use the unsnapped hit point, not the square's centre.
			m_gameControl.CommanderBombDrop(m_raycastHit.point);
			return;
		}
		if (m_hud.m_selectingMiniFreezeTarget)
		{
			m_gameControl.CommanderMiniFreeze(m_raycastHit.point);
			return;
		}
		// While the tutorial square is active, taps on any other square are ignored.
		if (m_gameControl.m_tutorialBuildSquareActive && (m_gameControl.m_tutorialBuildSquareX != m_gameControl.GetGridIndexX(point.x) || m_gameControl.m_tutorialBuildSquareZ != m_gameControl.GetGridIndexZ(point.z)))
		{
			return;
		}
		// An occupied square never opens build mode; its tower is selected only when active.
		if (null != gridSquare.m_tower)
		{
			if (gridSquare.m_tower.m_isTowerActive)
			{
				m_gameControl.SetSelectedTower(gridSquare.m_tower);
			}
			return;
		}
		if (!IsTowerLocationValid(point))
		{
			m_gameControl.ShowSelectionIndicator(point, false);
			return;
		}
		m_currentPos = point;
		m_gameControl.ShowSelectionIndicator(m_currentPos, true);
		m_isBuilding = true;
		StartCoroutine_Auto(m_gameControl.SetBuilding(true));
		m_hud.SetBuildPos(m_currentPos);
		m_hud.SetBuildMode(true);
	}

    public virtual bool IsTowerLocationValid(Vector3 position)
	{
		GridSquare gridSquare = m_gameControl.GetGridSquare(position.x, position.z);
		// A square without a marker passes without any path check; otherwise the nearest node of
		// the first graph is tested against the spawn and exit node lists, and no node means
		// invalid.
		if (null == gridSquare.GetMarker())
		{
			return true;
		}
		NNInfo nearest = AstarPath.active.astarData.graphs[0].GetNearest(position);
		if (null != nearest.node)
		{
			return AstarPath.active.IsTowerLocationValid(nearest.node, m_spawnNodes, m_exitNodes);
		}
		return false;
	}

    public virtual void RequestMultiTargetPath(Vector3 v)
	{
		Seeker seeker = (Seeker)GetComponent(typeof(Seeker));
		// The start height is forced to -1, the same height as both destinations.
		Vector3 start = new Vector3(v.x, -1f, v.z);
		seeker.StartMultiTargetPath(start, tempDestination, true, OnMultiTargetPathReceived, -1);
	}
	
	public virtual void RequestSingleTargetPath(Vector3 v)
	{
		Seeker seeker = (Seeker)GetComponent(typeof(Seeker));
		Vector3 start = new Vector3(v.x, -1f, v.z);
		seeker.StartPath(start, tempDestination[0], OnPathReceived, -1);
	}

    public virtual void OnMultiTargetPathReceived(Path p)
	{
		MultiTargetPath multiTargetPath = p as MultiTargetPath;
		// An entry is null when its target could not be reached; the first path is drawn red and
		// the rest yellow, each line staying visible for 4 seconds.
		for (int i = 0; i < multiTargetPath.vectorPaths.Length; i++)
		{
			Debug.Log("Plotting path: " + i);
			Vector3[] vectorPath = multiTargetPath.vectorPaths[i];
			if (null == vectorPath)
			{
				Debug.Log("Path number " + i + " could not be found");
				continue;
			}
			
			Color color = default(Color);
			if (i == 0)
			{
				color = Color.red;
			}
			else
			{
				color = Color.yellow;
			}
			// Joins consecutive points, so a path with a single point draws nothing.
			for (int j = 0; j < vectorPath.Length - 1; j++)
			{
				Debug.DrawLine(vectorPath[j], vectorPath[j + 1], color, 4f);
			}
		}
	}

    public virtual void OnPathReceived(Path p)
    {
        // Successful single paths are not used; only errors are logged.
        if (p.error)
        {
            Debug.Log("Path error: " + p.errorLog);
        }
    }

    public virtual void Main()
    {
    }
}
