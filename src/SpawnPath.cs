/*
 * Builds and maintains the route creeps follow from a spawn point. Init(GameControl) copies the
 * grid geometry and builds either fixed waypoints or destination vectors, adds a Seeker, and maps
 * exit indicators to grid squares. The parameterless Init must come after it: it requests the
 * first dynamic path or draws the fixed markers. Dynamic paths arrive later in
 * OnDynamicPathReceived, which stores the vector path, marks grid squares and places pooled
 * indicators; UpdateDynamicPath erases the old grid marks and asks again. m_gridSquares and
 * m_visualMarkers record what was written so it can be erased or despawned, and Update animates
 * the indicators as a travelling fade.
 */
using Pathfinding;
using UnityEngine;

[System.Serializable]
public class SpawnPath : MonoBehaviour
{
    public SpawnPathingMode m_pathingMode = SpawnPathingMode.DynamicPath;
    public bool m_isFlightPath;
    private Transform m_fixedPathSource;
    public Transform m_dynamicPathSource;
    public Transform[] m_dynamicPathDestinations;
    public Transform[] m_exitIndicators;
    /// <summary>
    /// Grid squares under the exit indicators. WritePathMarkers uses them to find where the visible
    /// path should stop.
    /// </summary>
    private GridSquare[] m_exitGridSquares;
    [HideInInspector] public Vector3[] m_destinationVectors;
    /// <summary>
    /// Filled from m_destinationVectors before each path request, so the seeker receives a separate
    /// array.
    /// </summary>
    [HideInInspector] private Vector3[] m_destinationVectorCopies;
    public Transform[] m_fixedPathWaypoints;
    public Spline m_splinePath;
    public ParticleEmitter m_portalEmitter;
    public Transform m_pathIndicator;
    public float m_maxIndicatorOpacity = 0.5f;
    private bool m_visualMarkersEnabled = true;
    /// <summary>
    /// Grid squares this path last marked. ErasePathMarkers and ContainsGridSquare use this list.
    /// </summary>
    [HideInInspector] public UnityScript.Lang.Array m_gridSquares;
    [HideInInspector] public Vector3[] m_waypoints;
    /// <summary>
    /// Lifts spline waypoints above the spline surface; the spline path's markers subtract it again.
    /// </summary>
    [System.NonSerialized] private static float s_waypointOffset = 0.25f;
    private GameObject audioSource;
    private GameControl m_gameControl;           
    private Seeker m_seeker;
    
    public void Init(GameControl gameControl)
    {
        m_gameControl = gameControl;
        m_grid = gameControl.m_grid;
        m_gridSquareSize = gameControl.m_gridSquareSize;
        m_gridOffsetX = gameControl.m_gridOffsetX;
        m_gridOffsetZ = gameControl.m_gridOffsetZ;
        m_gridCenter = gameControl.m_gridCenter;        
        
        if (m_pathingMode == SpawnPathingMode.FixedPath)
        {
            if (m_splinePath != null)
            {
                SplineMesh splineMesh = m_splinePath.GetComponent<SplineMesh>();
                // The spline is sampled at four points per mesh segment, or 400 segments without a
                // mesh. For example, 25 segments give 100 steps of 0.01 and 101 waypoints, with t
                // running from 0 to about 1.
                int numSegments = (splineMesh != null) ? splineMesh.segmentCount * 4 : 400;
                int numWaypoints = numSegments + 1;
                float interpolationStep = 1f / numSegments;
                float splineT = 0;
                m_waypoints = new Vector3[numWaypoints];
                
                for (i = 0; i < numWaypoints; ++i, splineT += interpolationStep)
                {
                    m_waypoints[i] = m_splinePath.GetPositionOnSpline(splineT);
                    m_waypoints[i].y += s_waypointOffset;
                }
                
                // A spline has no transform at its start, so a new object is placed at the first
                // waypoint to act as the spawn point.
                m_fixedPathSource = new GameObject("FixedPathSource").transform;
                m_fixedPathSource.position = m_waypoints[0];
            }
            else
            {                
                m_waypoints = new Vector3[m_fixedPathWaypoints.Length];
                for (i = 0; i < m_fixedPathWaypoints.Length; ++i)
                    m_waypoints[i] = m_fixedPathWaypoints[i].position;
                    
                // The first waypoint transform doubles as the spawn point, so at least one
                // waypoint is required.
                m_fixedPathSource = m_fixedPathWaypoints[0];
            }
        }
        else
        {
            m_destinationVectors = new Vector3[m_dynamicPathDestinations.Length];
            m_destinationVectorCopies = new Vector3[m_dynamicPathDestinations.Length];
            for (i = 0; i < m_dynamicPathDestinations.Length; ++i)
                m_destinationVectors[i] = m_dynamicPathDestinations[i].position;
        }   
        
        m_gridSquares = new UnityScript.Lang.Array();
        m_seeker = this.gameObject.AddComponent<Seeker>();

        // Each exit is found by its world x and z.
        m_exitGridSquares = new GridSquare[m_exitIndicators.Length];
        for (i = 0; i < m_exitIndicators.Length; ++i)
            m_exitGridSquares[i] = m_gameControl.GetGridSquare(m_exitIndicators[i].position.x, m_exitIndicators[i].position.z);       
    }
    
    public void Init()
    {
        UpdateDynamicPath();
              
        if (m_pathingMode == SpawnPathingMode.FixedPath)
            UpdateVisualMarkers(m_waypoints, false, 0);            
    }
    
    public bool IsReady()
    {
        // A dynamic path is ready only once a path has arrived; fixed waypoints already exist
        // after Init.
        if (m_pathingMode == SpawnPathingMode.DynamicPath)
            return m_waypoints != null;
            
        return true;    
    }
    
    public void SetPath(Path path)
    {
        m_waypoints = path.vectorPath;
    }
    
    public float GetDistanceToExit()
    {
        if (m_splinePath != null)
            return m_splinePath.Length;
        else    
            return m_gameControl.GetPathDistanceFromNumWaypoints(this.m_waypoints.Length - 1);
    }
    
    public void SetPortalEmitterEnabled(bool enabled)
    {
        if (m_portalEmitter == null)
            return;
        
        // Emission is assigned only when it actually changes.
        if (m_portalEmitter.emit != enabled)
            m_portalEmitter.emit = enabled;
    }
    
    public void WritePathMarkers(Path path)
    {
        Vector3[] vectorPath = path.vectorPath;
        int pathLength = vectorPath.Length - 1;
        GridSquare gridSquare = null;
        int pCurX;
        int pCurZ;
        bool containsTower = false;
        int trimCount = pathLength;        
        
        // The first and last path points are skipped. Each point becomes grid indices as
        // round(world - center) / size + offset, truncated; for example, center 0, size 2, offset
        // 5 and x 3.2 give 3 / 2 + 5 = 6.5, so index 6.
        for (int i = 1; i < pathLength; ++i)
        {
            pCurX = (int)(Mathf.Round(vectorPath[i].x - m_gridCenter.x) / m_gridSquareSize + m_gridOffsetX);
            pCurZ = (int)(Mathf.Round(vectorPath[i].z - m_gridCenter.z) / m_gridSquareSize + m_gridOffsetZ);
            gridSquare = m_grid[pCurX, pCurZ];
            // The step index is stored with the marker, and the square is recorded so
            // ErasePathMarkers can remove the marker later.
            gridSquare.WriteMarker(this, i);
            containsTower |= (null != gridSquare.m_tower);
            m_gridSquares.Push(gridSquare);
            
            for (int j = 0; j < m_exitGridSquares.Length; ++j)
            {
                if (gridSquare == m_exitGridSquares[j])
                {
                    // The break only leaves the inner loop, so a later exit hit overwrites this.
                    // The value ends up as the last path index that lands on an exit square.
                    trimCount = i;
                    break;
                }
            }
        }
        
        if (!path.error)        
            UpdateVisualMarkers(path.vectorPath, containsTower, pathLength - trimCount);
    }
    
    public void SetVisualMarkersEnabled(bool enabled)
    {
        // The flag also stops Update from animating.
        m_visualMarkersEnabled = enabled;
        
        for (int i = 0; i < m_visualMarkers.length; ++i)
            (m_visualMarkers[i] as Transform).gameObject.SetActiveRecursively(enabled);     
    }
    
    public void UpdateVisualMarkers(Vector3[] waypoints, bool pathIsBlocked, int trimCount)
    {        
        SpawnPool indicatorPool = PoolManager.Pools["PathIndicators"];
        // Every previous indicator goes back to the pool, and the fade animation restarts from the
        // first marker.
        foreach (object o in m_visualMarkers)
        {
            Transform oldMarker = o as Transform;
            indicatorPool.Despawn(oldMarker);
        }

        m_visualMarkers.Clear();
        m_centerVisualMarker = 0;
        m_visualMarkersLerpT = 0;
        m_markersHaveLooped = false;
        // Dynamic paths get a marker at every point. Fixed paths get about one per tenth of the
        // waypoints; for example, 101 spline waypoints give a skip of 10.
        int indexSkip = (SpawnPathingMode.FixedPath != m_pathingMode) ? 1 : Mathf.Max(1, waypoints.Length / 10);        
        int numVisibleWaypoints = waypoints.Length - trimCount;
        // For dynamic paths, longer paths fade faster: 10 visible points give 2.5, clamped between
        // 0.75 and 6.
        m_visualMarkersLerpRate = (SpawnPathingMode.FixedPath != m_pathingMode) ?
                                    Mathf.Clamp(numVisibleWaypoints * 0.25f, 0.75f, 6.0f) :
                                    2.0f;
        // The upper bound keeps i + 1 inside the array. For example, 12 visible points with a skip
        // of 1 give markers at indices 1 to 10.
        for (int i = 1; i < (numVisibleWaypoints - indexSkip); i += indexSkip)
        {
            Vector3 direction = waypoints[i + 1] - waypoints[i];
            direction.Normalize();
            Transform marker = indicatorPool.Spawn(m_pathIndicator, waypoints[i], Quaternion.FromToRotation(Vector3.forward, direction));
            
            marker.position = waypoints[i];

            // Zeroing roll and then pitch leaves only the yaw, so each marker lies flat while
            // pointing at the next waypoint.
            Vector3 eulerAngles = marker.localEulerAngles;
            eulerAngles.z = 0;
            marker.localEulerAngles = eulerAngles;
            eulerAngles = marker.localEulerAngles;
            eulerAngles.x = 0;
            marker.localEulerAngles = eulerAngles;
            
            if (SpawnPathingMode.FixedPath == m_pathingMode && m_splinePath != null)
            {
                Vector3 markerPosition = marker.transform.position;
                markerPosition.y -= s_waypointOffset;
                marker.transform.position = markerPosition;
            }
            
            marker.GetComponent<PathIndicator>().SetState(pathIsBlocked, (SpawnPathingMode.FixedPath == m_pathingMode));
            m_visualMarkers.Push(marker);
        }
    }
    
    public void Update()
    {
        if (!m_visualMarkersEnabled || m_visualMarkers.length == 0)
            return;
        
        PathIndicator curMarker = (m_visualMarkers[m_centerVisualMarker] as Transform).GetComponent<PathIndicator>();
        // A lerp value of zero means a new step has started, so the marker's renderer, hidden when
        // it last faded out, is shown again.
        if (GameControl.FloatsEqual(0, m_visualMarkersLerpT))
            curMarker.m_childRenderer.enabled = true;
        
        // Over 1 / rate seconds the current marker fades in while the marker three places back
        // fades out.
        m_visualMarkersLerpT += m_visualMarkersLerpRate * Time.deltaTime;
        curMarker.SetOpacity(Mathf.Lerp(0, m_maxIndicatorOpacity, m_visualMarkersLerpT));        
        
        // Before the first wrap, negative indices have no marker to fade; after wrapping, they
        // count back from the end of the list, wrapping more than once when it holds fewer than
        // three.
        int prevMarkerIndex = m_centerVisualMarker - 3;       
        PathIndicator prevMarker = null;
        
        if (m_markersHaveLooped || prevMarkerIndex >= 0)
        {                                       
            while (prevMarkerIndex < 0)
                prevMarkerIndex = m_visualMarkers.length + prevMarkerIndex;
            
            prevMarker = (m_visualMarkers[prevMarkerIndex] as Transform).GetComponent<PathIndicator>();
            prevMarker.SetOpacity(Mathf.Lerp(m_maxIndicatorOpacity, 0, m_visualMarkersLerpT));
        }
        
        if (m_visualMarkersLerpT > 1)
        {
            m_centerVisualMarker++;
            m_visualMarkersLerpT = 0;
            
            // The same condition as above, with the index unchanged, so prevMarker was assigned
            // and is not null here.
            if (m_markersHaveLooped || prevMarkerIndex >= 0)
                prevMarker.m_childRenderer.enabled = false;
            
            // Reaching the end wraps the fade back to the first marker, and later steps fade out
            // markers from the end of the list.
            if (m_centerVisualMarker == m_visualMarkers.length)
            {    
                m_centerVisualMarker = 0;
                m_markersHaveLooped = true;
            }
        }           
    }
       
    /// <summary>
    /// Each recorded square drops this path's marker, and the list is then cleared for the next
    /// path.
    /// </summary>
    public void ErasePathMarkers()
    {
        GridSquare gridSquare = null;
        for (int i = 0; i < m_gridSquares.length; ++i)
        {
            gridSquare = m_gridSquares[i] as GridSquare;
            gridSquare.EraseMarker(this);
        }
        
        m_gridSquares.Clear();
    }
    
    public bool ContainsGridSquare(GridSquare gridSquare)
    {
        for (int i = 0; i < m_gridSquares.length; ++i)
        {
            if ((m_gridSquares[i] as GridSquare) == gridSquare)
                return true;
        }
        
        return false;
    }
    
    public Transform GetSpawnTransform()
    {
        return m_pathingMode != SpawnPathingMode.FixedPath ? m_dynamicPathSource : m_fixedPathSource;
    }
    
    public Vector3[] GetDynamicSpawnDestinations()
    {
        return m_destinationVectors;
    }
    
    public Transform GetPortal()
    {
        return null != m_portalEmitter ? m_portalEmitter.transform.parent : null;
    }
    
    public void UpdateDynamicPath()
    {
        // Fixed paths never request a route.
        if (m_pathingMode == SpawnPathingMode.FixedPath)
            return;
            
        // Grid marks are erased before the request, so the new path's marks replace them when it
        // arrives.
        ErasePathMarkers();
        
        for (int i = 0; i < m_destinationVectors.Length; ++i)        
            m_destinationVectorCopies[i] = m_destinationVectors[i];
        
        // More than one destination uses a multi-target request; otherwise only the first
        // destination is used, so at least one is required.
        if (m_destinationVectorCopies.Length > 1)
            m_seeker.StartMultiTargetPath(m_dynamicPathSource.position, m_destinationVectorCopies, false, new OnPathDelegate(this.OnDynamicPathReceived), -1);
        else
            m_seeker.StartPath(m_dynamicPathSource.position, m_destinationVectorCopies[0], new OnPathDelegate(this.OnDynamicPathReceived), -1);
    }
    
    public void OnDynamicPathReceived(Path path)
    {
        // On error, m_waypoints keeps the previous path, while the grid marks stay erased from
        // UpdateDynamicPath.
        if (path.error)
            Debug.Log("Path error: " + path.errorLog);
        else
        {
            this.SetPath(path);
            this.WritePathMarkers(path);
        }
    }    
    
    /// <summary>
    /// Loop counters used by Init(GameControl).
    /// </summary>
    private int i;
    private int j;
    private GridSquare[,] m_grid;                                            // two-dimensional array of GridSquare objects represents the play area
    private int m_gridSquareSize;                                            // grid size
    private int m_gridOffsetX;                                               // corner of the board, for x; since our grid may have negative x and z values
    private int m_gridOffsetZ;                                               // corner of the board, for z
    /// <summary>
    /// World position subtracted before dividing by the square size in WritePathMarkers.
    /// </summary>
    private Vector3 m_gridCenter;    
    /// <summary>
    /// Pooled indicator transforms in path order, rebuilt by UpdateVisualMarkers.
    /// </summary>
    private UnityScript.Lang.Array m_visualMarkers = new UnityScript.Lang.Array();
    /// <summary>
    /// Fade progress of the current marker. Above 1, the animation moves to the next marker.
    /// </summary>
    private float m_visualMarkersLerpT;
    private float m_visualMarkersLerpRate = 2.0f;
    /// <summary>
    /// Index of the marker currently fading in.
    /// </summary>
    private int m_centerVisualMarker;
    /// <summary>
    /// Set after the first wrap, so negative fade-out indices count back from the end.
    /// </summary>
    private bool m_markersHaveLooped;
}
