// Stands in for the A* Pathfinding Project (AstarPath, Seeker, Pathfinding.GridGraph, Node, NNInfo, Path,
// MultiTargetPath, OnPathDelegate): a grid graph of square nodes, 4-connected, scanned for obstacle
// colliders and searched with A*; path requests are answered on AstarPath's next Update, as the real
// library answers them asynchronously. IsTowerLocationValid is the game's own addition to AstarPath.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
    public delegate void OnPathDelegate(Path p);

    public class Node
    {
        public bool walkable = true;
        public Vector3 position;
        internal int m_x, m_z;
        internal GridGraph m_graph;
    }

    public struct NNInfo
    {
        public Node node;
        public Vector3 clampedPosition;
        public static explicit operator Node(NNInfo info) { return info.node; }
    }

    public class NNConstraint { }

    public class NavGraph
    {
        public Node[] nodes = new Node[0];
        public virtual void Scan() { }
        public virtual NNInfo GetNearest(Vector3 position) { return new NNInfo(); }
    }

    /// <summary>width x depth square nodes of nodeSize, centred on center; node (x, z) sits at
    /// center + ((x + 0.5) * nodeSize - width * nodeSize / 2, 0, (z + 0.5) * nodeSize - depth * nodeSize / 2).</summary>
    public class GridGraph : NavGraph
    {
        public int width = 10, depth = 10;
        public float nodeSize = 1;
        public Vector3 center;
        /// <summary>Layers whose colliders make the nodes they touch unwalkable when the graph is scanned.</summary>
        public int collisionMask;

        public override void Scan()
        {
            nodes = new Node[width * depth];
            for (int z = 0; z < depth; z++)
                for (int x = 0; x < width; x++)
                    nodes[z * width + x] = new Node
                    {
                        m_x = x, m_z = z, m_graph = this,
                        position = center + new Vector3((x + 0.5f) * nodeSize - width * nodeSize / 2, 0, (z + 0.5f) * nodeSize - depth * nodeSize / 2)
                    };
            if (collisionMask != 0)
                foreach (Node n in nodes) n.walkable = Physics.OverlapSphere(n.position, nodeSize * 0.4f, collisionMask).Length == 0;
        }
        public Node GetNode(int x, int z) { return x < 0 || z < 0 || x >= width || z >= depth ? null : nodes[z * width + x]; }

        /// <summary>The node whose square holds the position (clamped onto the grid).</summary>
        public override NNInfo GetNearest(Vector3 position)
        {
            if (nodes.Length == 0) return new NNInfo();
            float fx = (position.x - center.x + width * nodeSize / 2) / nodeSize, fz = (position.z - center.z + depth * nodeSize / 2) / nodeSize;
            Node n = GetNode(Mathf.Clamp(Mathf.FloorToInt(fx), 0, width - 1), Mathf.Clamp(Mathf.FloorToInt(fz), 0, depth - 1));
            return new NNInfo { node = n, clampedPosition = n.position };
        }

        /// <summary>The walkable node nearest to the position, or null when none is walkable.</summary>
        internal Node NearestWalkable(Vector3 position)
        {
            Node best = null;
            float bestDist = float.MaxValue;
            foreach (Node n in nodes)
            {
                if (!n.walkable) continue;
                float d = (n.position - position).sqrMagnitude;
                if (d < bestDist - 1e-6f) { bestDist = d; best = n; }
            }
            return best;
        }

        internal IEnumerable<Node> Neighbours(Node n)
        {
            Node[] around = { GetNode(n.m_x + 1, n.m_z), GetNode(n.m_x - 1, n.m_z), GetNode(n.m_x, n.m_z + 1), GetNode(n.m_x, n.m_z - 1) };
            foreach (Node m in around) if (m != null && m.walkable) yield return m;
        }

        /// <summary>A* from start to the nearest of the goals; the node list, or null when no goal can be reached.</summary>
        internal List<Node> Search(Node start, ICollection<Node> goals)
        {
            if (start == null || goals.Count == 0) return null;
            Func<Node, int> h = n => { int best = int.MaxValue; foreach (Node g in goals) best = Math.Min(best, Math.Abs(g.m_x - n.m_x) + Math.Abs(g.m_z - n.m_z)); return best; };
            var cost = new Dictionary<Node, int> { [start] = 0 };
            var from = new Dictionary<Node, Node>();
            var open = new PriorityQueue<Node, (int, int, int)>();
            int order = 0;
            open.Enqueue(start, (h(start), 0, order++));
            var closed = new HashSet<Node>();
            while (open.Count > 0)
            {
                Node n = open.Dequeue();
                if (!closed.Add(n)) continue;
                if (goals.Contains(n))
                {
                    var path = new List<Node> { n };
                    while (from.ContainsKey(n)) { n = from[n]; path.Add(n); }
                    path.Reverse();
                    return path;
                }
                foreach (Node m in Neighbours(n))
                {
                    int c = cost[n] + 1;
                    int old;
                    if (closed.Contains(m) || (cost.TryGetValue(m, out old) && old <= c)) continue;
                    cost[m] = c;
                    from[m] = n;
                    open.Enqueue(m, (c + h(m), -c, order++));
                }
            }
            return null;
        }
    }

    public class AstarData
    {
        public NavGraph[] graphs = new NavGraph[] { new GridGraph() };
    }

    public class Path
    {
        public Vector3[] vectorPath;
        public List<Node> path;
        public bool error;
        public string errorLog = "";
        internal Vector3 m_start;
        internal Vector3[] m_ends;
        internal OnPathDelegate m_callback;

        internal virtual void Calculate(GridGraph graph)
        {
            var goals = new List<Node>();
            foreach (Vector3 e in m_ends) { Node g = graph.NearestWalkable(e); if (g != null) goals.Add(g); }
            path = graph.Search(graph.NearestWalkable(m_start), goals);
            if (path == null) Fail("No open path to the target");
            else vectorPath = ToVectors(path);
        }
        internal void Fail(string why) { error = true; errorLog += why; vectorPath = new Vector3[0]; }
        internal static Vector3[] ToVectors(List<Node> nodes) { return nodes.ConvertAll(n => n.position).ToArray(); }
    }

    /// <summary>With pathsForAll, one path per target (null where it can't be reached); vectorPath is the shortest.</summary>
    public class MultiTargetPath : Path
    {
        public Vector3[][] vectorPaths;
        public bool pathsForAll;

        internal override void Calculate(GridGraph graph)
        {
            if (!pathsForAll) { base.Calculate(graph); vectorPaths = new[] { vectorPath }; return; }
            Node start = graph.NearestWalkable(m_start);
            vectorPaths = new Vector3[m_ends.Length][];
            for (int i = 0; i < m_ends.Length; i++)
            {
                Node g = graph.NearestWalkable(m_ends[i]);
                List<Node> p = g == null ? null : graph.Search(start, new List<Node> { g });
                vectorPaths[i] = p == null ? null : ToVectors(p);
                if (p != null && (path == null || p.Count < path.Count)) path = p;
            }
            if (path == null) Fail("No open path to any target");
            else vectorPath = ToVectors(path);
        }
    }
}

public class AstarPath : MonoBehaviour
{
    public static AstarPath active;
    public Pathfinding.AstarData astarData = new Pathfinding.AstarData();
    readonly List<KeyValuePair<Seeker, Pathfinding.Path>> m_queue = new List<KeyValuePair<Seeker, Pathfinding.Path>>();

    public virtual void Awake()
    {
        active = this;
        foreach (Pathfinding.NavGraph g in astarData.graphs) g.Scan();
    }
    public virtual void OnDestroy() { if (active == this) active = null; }

    Pathfinding.GridGraph Grid { get { return (Pathfinding.GridGraph)astarData.graphs[0]; } }

    public Pathfinding.NNInfo GetNearest(Vector3 position, Pathfinding.NNConstraint constraint, Pathfinding.Node hint)
    {
        return astarData.graphs[0].GetNearest(position);
    }

    /// <summary>The game's own check: true when, with this node blocked, every spawn node still reaches an exit node.</summary>
    public bool IsTowerLocationValid(Pathfinding.Node node, List<Pathfinding.Node> spawnNodes, List<Pathfinding.Node> exitNodes)
    {
        bool was = node.walkable;
        node.walkable = false;
        try
        {
            foreach (Pathfinding.Node s in spawnNodes)
                if (!s.walkable || Grid.Search(s, exitNodes.FindAll(e => e.walkable)) == null) return false;
            return true;
        }
        finally { node.walkable = was; }
    }

    internal void Queue(Seeker seeker, Pathfinding.Path p)
    {
        m_queue.RemoveAll(q => q.Key == seeker);
        m_queue.Add(new KeyValuePair<Seeker, Pathfinding.Path>(seeker, p));
    }

    /// <summary>Answers the requests made since the last frame.</summary>
    public virtual void Update()
    {
        var batch = m_queue.ToArray();
        m_queue.Clear();
        foreach (var q in batch)
        {
            if (q.Key == null) continue;
            q.Value.Calculate(Grid);
            q.Value.m_callback?.Invoke(q.Value);
        }
    }
}

/// <summary>Asks AstarPath for paths; a new request from the same seeker replaces one not yet answered.</summary>
public class Seeker : MonoBehaviour
{
    public Pathfinding.Path StartPath(Vector3 start, Vector3 end, Pathfinding.OnPathDelegate callback, int graphMask)
    {
        var p = new Pathfinding.Path { m_start = start, m_ends = new[] { end }, m_callback = callback };
        AstarPath.active.Queue(this, p);
        return p;
    }
    public Pathfinding.MultiTargetPath StartMultiTargetPath(Vector3 start, Vector3[] endPoints, bool pathsForAll, Pathfinding.OnPathDelegate callback, int graphMask)
    {
        var p = new Pathfinding.MultiTargetPath { m_start = start, m_ends = (Vector3[])endPoints.Clone(), pathsForAll = pathsForAll, m_callback = callback };
        AstarPath.active.Queue(this, p);
        return p;
    }
}
