/*
 * Marks which cells of the shared game grid are usable and draws their outlines as one mesh. Init
 * needs Awake to have run and needs m_gameControl with its grid size, square size and m_grid
 * already set. It casts a ray straight down onto each cell center, writes the result into that
 * cell's m_enabled, and disables any grid-layer collider it hits. For each enabled cell, AddSquare
 * appends line strips to parallel position and UV lists and skips sides already drawn by the left
 * or lower neighbor. Init then uploads these lists to this object's MeshFilter as an unindexed
 * triangle list.
 */
using System;

[Serializable]
public class GridManager : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Grid colliders sit on layer 18, so the mask below is that single bit, 1 &lt;&lt; 18 =
    /// 262144.
    /// </summary>
    [NonSerialized]
    private static int s_gridColliderLayer = 18;
    [NonSerialized]
    private static int s_gridColliderMask = 1 << s_gridColliderLayer;
    [NonSerialized]
    private static int s_pathObstacleMask = 1024;
    public GameControl m_gameControl;
    public float m_lineWidth;
    /// <summary>
    /// When true, a cell is enabled where the ray hits a grid collider. When false, a cell is
    /// enabled where the ray hits nothing, and path obstacles also count as hits.
    /// </summary>
    public bool m_collidersAreInclusive;
    /// <summary>
    /// Positions and UVs are pushed in matching order, and every three consecutive entries form one
    /// triangle.
    /// </summary>
    private UnityScript.Lang.Array m_gridPts;
    private UnityScript.Lang.Array m_gridParams;
    private float m_halfSquareSize;
    private float m_outerLineOffset;
    /// <summary>
    /// The inner offset equals half a square minus half the line width, so each line is lineWidth
    /// wide and centered on the cell border.
    /// </summary>
    private float m_innerLineOffset;
    private float m_innerLineParamOffsetFromZero;
    private float m_innerLineParamOffsetFromOne;
    private UnityEngine.Transform m_thisTransform;

    /// <summary>
    /// Serialized inspector values replace these defaults after construction.
    /// </summary>
    public GridManager()
    {
        m_lineWidth = 0.1f;
        m_collidersAreInclusive = true;
    }

    public virtual void Awake()
    {
        // Init pushes into these lists, so Awake has to run before Init.
        m_gridPts = new UnityScript.Lang.Array();
        m_gridParams = new UnityScript.Lang.Array();
        m_thisTransform = gameObject.transform;
    }

    public virtual void Init()
    {
        // With a square size of 1 and a line width of 0.1, this gives half 0.5, outer 0.55, inner
        // 0.45, and UV insets of 0.1 and 0.9.
        m_halfSquareSize = m_gameControl.m_gridSquareSize / 2f;
        m_outerLineOffset = m_halfSquareSize + (m_lineWidth / 2f);
        m_innerLineOffset = m_outerLineOffset - m_lineWidth;
        m_innerLineParamOffsetFromZero = m_lineWidth / m_gameControl.m_gridSquareSize;
        m_innerLineParamOffsetFromOne = 1f - m_innerLineParamOffsetFromZero;
        // The first cell center lies half the grid back from this object plus half a square, so
        // the grid straddles the object's position. For example, 10 rows of size 1 start at z = -5
        // + 0.5 = -4.5.
        float zCenter = ((float)(m_gameControl.m_gridSize.y / -2) * m_gameControl.m_gridSquareSize) + m_halfSquareSize;
        var corner = new UnityEngine.Vector3((float)(m_gameControl.m_gridSize.x / -2) * m_gameControl.m_gridSquareSize + m_halfSquareSize, 0, zCenter);
        // Exclusive mode also tests path obstacles, so cells that an obstacle covers end up
        // disabled.
        int layerMask = m_collidersAreInclusive ? s_gridColliderMask : s_gridColliderMask | s_pathObstacleMask;
        for (int col = 0; col < m_gameControl.m_gridSize.x; col++)
        {
            // Rows restart at the lowest z for each column, while x advances once per column at
            // the bottom of the outer loop.
            corner.z = zCenter;
            for (int row = 0; row < m_gameControl.m_gridSize.y; row++)
            {
                var hit = new UnityEngine.RaycastHit();
                // The ray starts 10 units above the cell center and has unlimited length. The
                // offset is added to this object's world position with no rotation or scale
                // applied.
                bool hitPath = UnityEngine.Physics.Raycast(new UnityEngine.Vector3(m_thisTransform.position.x + corner.x, m_thisTransform.position.y + corner.y + 10, m_thisTransform.position.z + corner.z), UnityEngine.Vector3.down, out hit, UnityEngine.Mathf.Infinity, layerMask);
                // Only hits on the grid collider layer are disabled, so those colliders stop
                // intercepting later raycasts; obstacle colliders stay enabled.
                if (hitPath && s_gridColliderLayer == hit.collider.gameObject.layer)
                {
                    hit.collider.enabled = false;
                }
                // This is equivalent to hitPath == m_collidersAreInclusive.
                m_gameControl.m_grid[col, row].m_enabled = m_collidersAreInclusive && hitPath || !m_collidersAreInclusive && !hitPath;
                if (m_gameControl.m_grid[col, row].m_enabled)
                {
                    // Because columns and rows are visited in increasing order, the left (col-1)
                    // and lower (row-1) neighbors are already decided and have drawn their right
                    // and top strips. The first column and row pass false, so those border sides
                    // are always drawn.
                    AddSquare(corner, col == 0 ? false : m_gameControl.m_grid[col-1, row].m_enabled, row == 0 ? false : m_gameControl.m_grid[col, row-1].m_enabled);
                }
                corner.z = corner.z + m_gameControl.m_gridSquareSize;
            }
            corner.x = corner.x + m_gameControl.m_gridSquareSize;
        }
        // No vertices are shared, so index i is simply vertex i. Each cell adds 12, 18 or 24
        // vertices depending on how many neighbor sides it skips.
        int[] triangles = new int[m_gridPts.length];
        var normals = new UnityEngine.Vector3[m_gridPts.length];
        for (int i = 0; i < triangles.Length; i++)
        {
            triangles[i] = i;
            normals[i] = UnityEngine.Vector3.up;
        }
        var mesh = new UnityEngine.Mesh();
        // Vertices are assigned before triangles because Unity rejects triangle indices beyond the
        // current vertex count. The UV list has the same length as the vertex list because both
        // are pushed in pairs.
        mesh.vertices = (UnityEngine.Vector3[])m_gridPts.ToBuiltin(typeof(UnityEngine.Vector3));
        mesh.uv = (UnityEngine.Vector2[])m_gridParams.ToBuiltin(typeof(UnityEngine.Vector2));
        mesh.normals = normals;
        mesh.triangles = triangles;
        var meshFilter = (UnityEngine.MeshFilter)gameObject.GetComponent(typeof(UnityEngine.MeshFilter));
        meshFilter.mesh = mesh;
        meshFilter.mesh.RecalculateBounds();
        // Only the position list is released after upload; the UV list is kept.
        m_gridPts = null;
    }
    
    /// <summary>
    /// Each side is a trapezoid of two triangles running from the outer corners (±outer offset) to
    /// the inner corners (±inner offset), which miters the corners. The top (+z) and right (+x)
    /// strips are always added. The bottom (-z) strip is added unless noBottom is set, and the left
    /// (-x) strip unless noLeft is set. UV x uses 0 and 1 at outer corners and the inner insets at
    /// inner corners.
    /// </summary>
    private void AddSquare(UnityEngine.Vector3 center, bool noLeft, bool noBottom)
    {
        m_gridPts.Push(center + new UnityEngine.Vector3(-m_outerLineOffset, 0, m_outerLineOffset));
        m_gridParams.Push(new UnityEngine.Vector2(0, 1));
        m_gridPts.Push(center + new UnityEngine.Vector3(m_innerLineOffset, 0, m_innerLineOffset));
        m_gridParams.Push(new UnityEngine.Vector2(m_innerLineParamOffsetFromOne, 0));
        m_gridPts.Push(center + new UnityEngine.Vector3(-m_innerLineOffset, 0, m_innerLineOffset));
        m_gridParams.Push(new UnityEngine.Vector2(m_innerLineParamOffsetFromZero, 0));
        m_gridPts.Push(center + new UnityEngine.Vector3(m_outerLineOffset, 0, m_outerLineOffset));
        m_gridParams.Push(new UnityEngine.Vector2(1, 1));
        m_gridPts.Push(center + new UnityEngine.Vector3(m_innerLineOffset, 0, m_innerLineOffset));
        m_gridParams.Push(new UnityEngine.Vector2(m_innerLineParamOffsetFromOne, 0));
        m_gridPts.Push(center + new UnityEngine.Vector3(-m_outerLineOffset, 0, m_outerLineOffset));
        m_gridParams.Push(new UnityEngine.Vector2(0, 1));
        // Skipped when the lower neighbor is enabled, since that neighbor's top strip covers the
        // same band.
        if (!noBottom)
        {
            m_gridPts.Push(center + new UnityEngine.Vector3(-m_outerLineOffset, 0, -m_outerLineOffset));
            m_gridParams.Push(new UnityEngine.Vector2(0, 0));
            m_gridPts.Push(center + new UnityEngine.Vector3(-m_innerLineOffset, 0, -m_innerLineOffset));
            m_gridParams.Push(new UnityEngine.Vector2(m_innerLineParamOffsetFromZero, 1));
            m_gridPts.Push(center + new UnityEngine.Vector3(m_innerLineOffset, 0, -m_innerLineOffset));
            m_gridParams.Push(new UnityEngine.Vector2(m_innerLineParamOffsetFromOne, 1));
            m_gridPts.Push(center + new UnityEngine.Vector3(m_outerLineOffset, 0, -m_outerLineOffset));
            m_gridParams.Push(new UnityEngine.Vector2(1, 0));
            m_gridPts.Push(center + new UnityEngine.Vector3(-m_outerLineOffset, 0, -m_outerLineOffset));
            m_gridParams.Push(new UnityEngine.Vector2(0, 0));
            m_gridPts.Push(center + new UnityEngine.Vector3(m_innerLineOffset, 0, -m_innerLineOffset));
            m_gridParams.Push(new UnityEngine.Vector2(m_innerLineParamOffsetFromOne, 1));
        }
        m_gridPts.Push(center + new UnityEngine.Vector3(m_outerLineOffset, 0, m_outerLineOffset));
        m_gridParams.Push(new UnityEngine.Vector2(1, 1));
        m_gridPts.Push(center + new UnityEngine.Vector3(m_innerLineOffset, 0, -m_innerLineOffset));
        m_gridParams.Push(new UnityEngine.Vector2(m_innerLineParamOffsetFromZero, 0));
        m_gridPts.Push(center + new UnityEngine.Vector3(m_innerLineOffset, 0, m_innerLineOffset));
        m_gridParams.Push(new UnityEngine.Vector2(m_innerLineParamOffsetFromOne, 0));
        m_gridPts.Push(center + new UnityEngine.Vector3(m_outerLineOffset, 0, m_outerLineOffset));
        m_gridParams.Push(new UnityEngine.Vector2(1, 1));
        m_gridPts.Push(center + new UnityEngine.Vector3(m_outerLineOffset, 0, -m_outerLineOffset));
        m_gridParams.Push(new UnityEngine.Vector2(0, 1));
        m_gridPts.Push(center + new UnityEngine.Vector3(m_innerLineOffset, 0, -m_innerLineOffset));
        m_gridParams.Push(new UnityEngine.Vector2(m_innerLineParamOffsetFromZero, 0));
        // Skipped when the left neighbor is enabled, since that neighbor's right strip covers the
        // same band.
        if (!noLeft)
        {
            m_gridPts.Push(center + new UnityEngine.Vector3(-m_outerLineOffset, 0, m_outerLineOffset));
            m_gridParams.Push(new UnityEngine.Vector2(1, 0));
            m_gridPts.Push(center + new UnityEngine.Vector3(-m_innerLineOffset, 0, -m_innerLineOffset));
            m_gridParams.Push(new UnityEngine.Vector2(m_innerLineParamOffsetFromZero, 1));
            m_gridPts.Push(center + new UnityEngine.Vector3(-m_outerLineOffset, 0, -m_outerLineOffset));
            m_gridParams.Push(new UnityEngine.Vector2(0, 0));
            m_gridPts.Push(center + new UnityEngine.Vector3(-m_innerLineOffset, 0, m_innerLineOffset));
            m_gridParams.Push(new UnityEngine.Vector2(m_innerLineParamOffsetFromOne, 1));
            m_gridPts.Push(center + new UnityEngine.Vector3(-m_innerLineOffset, 0, -m_innerLineOffset));
            m_gridParams.Push(new UnityEngine.Vector2(m_innerLineParamOffsetFromZero, 1));
            m_gridPts.Push(center + new UnityEngine.Vector3(-m_outerLineOffset, 0, m_outerLineOffset));
            m_gridParams.Push(new UnityEngine.Vector2(1, 0));
        }
    }
}
