/*
 * Runs one wave. Spawn starts every group's coroutine at once, so the groups run in parallel, and
 * each group reports back through OnSpawnGroupComplete. The game control is told once the last
 * group finishes. The other methods combine results over the groups (boss presence, creep count,
 * display name, path use) or forward a freeze to them.
 */
using UnityEngine;

[System.Serializable]
public class SpawnWave : MonoBehaviour
{
    public SpawnGroup[] m_spawnGroups;
    public bool m_overrideWaveDelay;
    public float m_waveDelaySeconds = 20;
    public float m_extraDelayBeforeNextWave;
    public bool m_cancelPreviousWaveExtraDelay;
    public CreepStatsOverride m_creepStatsOverride;
    
    [HideInInspector] public GameControl m_gameControl;
    
    public void Spawn(GameControl gameControl, int waveNumber, bool isTrophyWave)
    {
        // Set before the groups start, because each group reads the game control through this
        // wave.
        m_gameControl = gameControl;
        
        foreach (SpawnGroup spawnGroup in m_spawnGroups)
            StartCoroutine(spawnGroup.Spawn(this, waveNumber, isTrophyWave));
    }

    /// <summary>
    /// Each group calls this after setting its own flag, and any group still running causes an
    /// early return. The game control therefore hears only from the call that finds every group
    /// done. With no groups, Spawn starts nothing and this is never called.
    /// </summary>
    public void OnSpawnGroupComplete()
    {
        foreach (SpawnGroup spawnGroup in m_spawnGroups)
        {
            if (!spawnGroup.m_isComplete)
                return;
        }
        
        m_gameControl.OnSpawnWaveComplete();
    }
    
    public bool UsesSpawnPath(SpawnPath spawnPath)
    {
        for (int i = 0; i < m_spawnGroups.Length; ++i)
        {
            if (m_spawnGroups[i].m_spawnPath == spawnPath)
                return true;
        }
        
        return false;
    }
    
    public bool ContainsBoss()
    {
        for (int i = 0; i < m_spawnGroups.Length; ++i)
        {
            if (m_spawnGroups[i].ContainsBoss())
                return true;
        }
        
        return false;
    }
    
    public int GetNumCreeps()
    {
        int totalCreeps = 0;
        for (int i = 0; i < m_spawnGroups.Length; ++i)
            totalCreeps += m_spawnGroups[i].GetNumCreeps();
        
        return totalCreeps;
    }
    
    public string GetCreepDisplayName()
    {
        if (m_spawnGroups.Length == 0)
        {
            Debug.Log("Error: SpawnWave contains no SpawnGroups!");
            return null;
        }
        else
            return m_spawnGroups[0].GetCreepDisplayName();
    }
    
    public void FreezeSpawning(float freezeDuration)
    {
        // Finished groups are skipped; only groups still spawning get their current wait extended.
        foreach (SpawnGroup spawnGroup in m_spawnGroups)
            if (!spawnGroup.m_isComplete)
                spawnGroup.FreezeSpawning(freezeDuration);
    }
}
