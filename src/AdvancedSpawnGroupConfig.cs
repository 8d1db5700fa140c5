/*
 * Serializable holder for a per-group creep list and matching spawn delays.
 */
using System;

[Serializable]
public class AdvancedSpawnGroupConfig
{
	public bool m_useAdvancedConfig;
	public Creep[] m_creepPrefabs;
	public float[] m_spawnDelays;
}
