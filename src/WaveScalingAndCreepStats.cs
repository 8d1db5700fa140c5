/*
 * Serializable data with constructor defaults. A wave scaling node pairs a wave index (default 1)
 * with a creep HP scale (default 1.0). The two override types each carry a base HP (default 10)
 * and a resource value (default 100), each switched on by its own flag.
 */
using System;
using UnityEngine;

[Serializable ()]
public class WaveScalingDifficultyNode
{
    public int m_waveIndex;
    public float m_creepHpScale;
    
    public WaveScalingDifficultyNode()
    {
        m_waveIndex = 1;
        m_creepHpScale = 1.0f;
    }
}

[Serializable ()]
public class WaveScalingDifficultyOverride
{
    public bool m_overrideCreepHp;
    public float m_creepBaseHp;
    public bool m_overrideResourceValue;
    public float m_resourceBaseValue;    
    
    public WaveScalingDifficultyOverride()
    {
        m_creepBaseHp = 10.0f;
        m_resourceBaseValue = 100; 
    }   
}

[Serializable ()]
public class CreepStatsOverride
{
    public bool m_overrideCreepHp;
    public float m_creepBaseHp;
    public bool m_overrideResourceValue;
    public float m_resourceBaseValue;
    
    public CreepStatsOverride()
    {
        m_creepBaseHp = 10.0f;
        m_resourceBaseValue = 100; 
    }
}
