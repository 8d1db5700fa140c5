// Stands in for the PoolManager asset (PoolManager, SpawnPool): named pools that reuse despawned instances
// of a prefab rather than instantiating anew.
using System.Collections.Generic;
using UnityEngine;

public static class PoolManager
{
    /// <summary>The pools by name; a pool is made on first use of its name.</summary>
    public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
    static PoolManager() { Host.ResetHooks += () => Pools.Clear(); }
}

public class SpawnPoolsDict
{
    readonly Dictionary<string, SpawnPool> m_pools = new Dictionary<string, SpawnPool>();
    public SpawnPool this[string name]
    {
        get
        {
            SpawnPool pool;
            if (!m_pools.TryGetValue(name, out pool)) m_pools[name] = pool = new SpawnPool(name);
            return pool;
        }
    }
    public bool ContainsKey(string name) { return m_pools.ContainsKey(name); }
    internal void Clear() { m_pools.Clear(); }
}

public class SpawnPool
{
    public readonly string poolName;
    readonly Dictionary<Transform, Transform> m_prefabOf = new Dictionary<Transform, Transform>();
    readonly List<Transform> m_despawned = new List<Transform>();
    readonly List<KeyValuePair<Transform, float>> m_pendingDespawns = new List<KeyValuePair<Transform, float>>();

    public SpawnPool(string name) { poolName = name; }

    /// <summary>Instances handed out and not despawned.</summary>
    public int spawnedCount { get { int n = 0; foreach (Transform t in m_prefabOf.Keys) if (t != null && !m_despawned.Contains(t)) n++; return n; } }

    public Transform Spawn(Transform prefab) { return Spawn(prefab, prefab.position, prefab.rotation); }
    /// <summary>Reactivates a despawned instance of this prefab, or instantiates a new one.</summary>
    public Transform Spawn(Transform prefab, Vector3 position, Quaternion rotation)
    {
        Flush();
        m_despawned.RemoveAll(t => t == null);
        foreach (Transform t in m_despawned)
        {
            if (m_prefabOf[t] != prefab) continue;
            m_despawned.Remove(t);
            t.position = position;
            t.rotation = rotation;
            t.gameObject.SetActiveRecursively(true);
            return t;
        }
        Transform instance = (Transform)Object.Instantiate(prefab, position, rotation);
        m_prefabOf[instance] = prefab;
        return instance;
    }

    /// <summary>Deactivates the instance and keeps it for reuse.</summary>
    public void Despawn(Transform instance)
    {
        if (instance == null || m_despawned.Contains(instance)) return;
        if (!m_prefabOf.ContainsKey(instance)) { Object.Destroy(instance.gameObject); return; }
        instance.gameObject.SetActiveRecursively(false);
        m_despawned.Add(instance);
    }
    /// <summary>Despawns after the delay in game time (on the next Spawn or despawn call after it).</summary>
    public void Despawn(Transform instance, float seconds)
    {
        m_pendingDespawns.Add(new KeyValuePair<Transform, float>(instance, Time.time + seconds));
        DelayedDespawner.Ensure(this);
    }
    internal void Flush()
    {
        foreach (var p in m_pendingDespawns.ToArray())
            if (p.Value <= Time.time) { m_pendingDespawns.Remove(p); Despawn(p.Key); }
    }
    internal bool HasPending { get { return m_pendingDespawns.Count > 0; } }

    /// <summary>Carries delayed despawns out on time.</summary>
    class DelayedDespawner : MonoBehaviour
    {
        SpawnPool m_pool;
        internal static void Ensure(SpawnPool pool)
        {
            var go = new GameObject("PoolDespawner " + pool.poolName);
            go.AddComponent<DelayedDespawner>().m_pool = pool;
        }
        void Update()
        {
            m_pool.Flush();
            if (!m_pool.HasPending) Destroy(gameObject);
        }
    }
}
