/*
 * Spawns one group of creeps for a wave as a coroutine. After an optional initial delay, it takes
 * creeps one at a time from a pool, places them on its spawn path, and waits on fixed-update time
 * between spawns. When the last creep is out, it marks itself complete and notifies its wave.
 * Simple mode repeats one prefab at a fixed interval; advanced mode spawns a list of prefabs, each
 * with its own delay. All waits go through one resume-time field, so FreezeSpawning can push the
 * current wait later, and the query methods answer for whichever mode is active.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class SpawnGroup : MonoBehaviour
{
    public Creep m_creepPrefab;
    public int m_numberOfCreeps = 10;
    public float m_timeBetweenSpawns = 1.5f;
    public float m_initialDelayTime;
    public SpawnPath m_spawnPath;
    public AdvancedSpawnGroupConfig m_advancedGroupConfig;
    public SpawnGroup[] m_alternativeGroups;
    
    /// <summary>
    /// Set false when spawning starts and true by SpawnComplete. The wave reads it to decide
    /// whether every group has finished.
    /// </summary>
    [HideInInspector] public bool m_isComplete;
    [HideInInspector] public SpawnWave m_spawnWave;
            
    /// <summary>
    /// Fixed-time moment the current wait ends. Only one wait runs at a time because Spawn waits
    /// for each one in turn.
    /// </summary>
    private float m_resumeTime;
    
    public IEnumerator Spawn(SpawnWave spawnWave, int waveNumber, bool isTrophyWave)
    {
        m_spawnWave = spawnWave;
        m_isComplete = false;
        int numCreepsSpawned = 0;
        WaveScalingDifficultyNode waveScalingNode = spawnWave.m_gameControl.m_waveScalingNode;
        bool useAdvancedConfig = m_advancedGroupConfig.m_useAdvancedConfig;
        // In advanced mode, entry 0 of the delay list is the initial delay and entry n is the wait
        // after the nth spawn. The list therefore needs at least as many entries as there are
        // prefabs.
        float initialDelayTime = useAdvancedConfig ? m_advancedGroupConfig.m_spawnDelays[0] : m_initialDelayTime;
        
        if (initialDelayTime != 0)
            yield return StartCoroutine(WaitForFixedSeconds(initialDelayTime));
            
        if (useAdvancedConfig)
        {
            Creep[] spawnGroupPrefabs = m_advancedGroupConfig.m_creepPrefabs;
            int numCreeps = spawnGroupPrefabs.Length;
            while (numCreepsSpawned < numCreeps)
            {
                SpawnUnit(spawnGroupPrefabs[numCreepsSpawned], waveScalingNode, waveNumber, isTrophyWave);
                ++numCreepsSpawned;
                
                // Breaking here skips a trailing wait, so the group completes right after its last
                // creep. For example, with 3 prefabs and delays [2, 1, 0.5]: wait 2, spawn, wait
                // 1, spawn, wait 0.5, spawn, complete.
                if (numCreepsSpawned >= numCreeps)
                    break;
                    
                yield return StartCoroutine(WaitForFixedSeconds(m_advancedGroupConfig.m_spawnDelays[numCreepsSpawned]));
            } 
        }
        else        
        {                   
            // With zero creeps the loop never runs, and the group completes straight after the
            // initial delay.
            while (numCreepsSpawned < m_numberOfCreeps)
            {
                SpawnUnit(m_creepPrefab, waveScalingNode, waveNumber, isTrophyWave);
                ++numCreepsSpawned;
                
                if (numCreepsSpawned >= m_numberOfCreeps)
                    break;
                    
                yield return StartCoroutine(WaitForFixedSeconds(m_timeBetweenSpawns));
            }
        }
        
        SpawnComplete();
    }
    
    public IEnumerator WaitForFixedSeconds(float waitTime)
    {
        // Stored in the field rather than a local so FreezeSpawning can extend a wait already in
        // progress. The condition is checked again after every fixed update.
        m_resumeTime = Time.fixedTime + waitTime;
        while (Time.fixedTime < m_resumeTime)
            yield return new WaitForFixedUpdate();
    }
    
    public void SpawnUnit(Creep creepPrefab, WaveScalingDifficultyNode waveScalingNode, int waveNumber, bool isTrophyWave)
    {
        Transform spawnTransform = m_spawnPath.GetSpawnTransform();
        var pool = PoolManager.Pools["Creeps"];
        Creep creep = pool.Spawn(creepPrefab.transform, spawnTransform.position, spawnTransform.rotation).GetComponent<Creep>();
        // Unity runs a started coroutine up to its first yield at once, so Initialize begins
        // before the attributes are updated. The coroutine is owned by this group's component.
        StartCoroutine(creep.Initialize(m_spawnPath, waveNumber, isTrophyWave));
        creep.UpdateAttributes(creepPrefab, this, waveScalingNode, waveNumber);        
        m_spawnWave.m_gameControl.AddActiveCreep(creep);
    }   
    
    public void SpawnComplete()
    {
        // The flag must be set before notifying, because the wave checks every group's flag,
        // including this one.
        m_isComplete = true;
        m_spawnWave.OnSpawnGroupComplete();
    }
    
    public bool ContainsBoss()
    {
        if (!m_advancedGroupConfig.m_useAdvancedConfig)
            return m_creepPrefab.m_isBoss;
            
        // Any boss prefab in the list makes the group count as containing a boss; an empty list
        // gives false.
        for (int i = 0; i < m_advancedGroupConfig.m_creepPrefabs.Length; ++i)
        {
            if (m_advancedGroupConfig.m_creepPrefabs[i].m_isBoss)
                return true;
        }
        
        return false;
    }
    
    public int GetNumCreeps()
    {
        if (!m_advancedGroupConfig.m_useAdvancedConfig)
            return m_numberOfCreeps;
            
        return m_advancedGroupConfig.m_creepPrefabs.Length;
    }
    
    public string GetCreepDisplayName()
    {
        if (m_advancedGroupConfig.m_useAdvancedConfig)
        {
            if (m_advancedGroupConfig.m_creepPrefabs.Length == 0)
            {
                Debug.Log("Error: AdvancedGroupConfig contains no creep prefabs!");
                return null;
            }
            else
                return m_advancedGroupConfig.m_creepPrefabs[0].m_displayName;
        }
        else
            return m_creepPrefab.m_displayName; 
    }
    
    /// <summary>
    /// This only affects a wait that is already running. The next wait overwrites the resume time,
    /// so a freeze issued between waits has no effect.
    /// </summary>
    public void FreezeSpawning(float freezeDuration)
    {
        m_resumeTime += freezeDuration;
    }
    
    public SpawnGroup ChooseAlternativeGroup()
    {
        if (null == m_alternativeGroups || m_alternativeGroups.Length == 0)
            return this;

        // The int overload of Random.Range excludes its maximum, so each listed group is equally
        // likely. This group is a candidate only if it appears in the list.
        return m_alternativeGroups[UnityEngine.Random.Range(0, m_alternativeGroups.Length)];        
    }
}
