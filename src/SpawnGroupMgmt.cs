/// <summary>
/// Serializable data holders with no behavior. Regular-mode settings combine wave scaling node
/// lists, base HP scaling values, spawn waves and lists of wave differences; general settings give
/// an initial delay (3 s default) and a wave interval (5 s default).
/// </summary>
[System.Serializable]
public class SpawnWaveDiff
{
    public int m_waveIndex;
    public SpawnWave m_spawnWave;
}

[System.Serializable]
public class WaveScalingNodeList
{
    public WaveScalingDifficultyNode[] m_waveScalingNodes;
}

[System.Serializable]
public class SpawnWaveDiffList
{
    public SpawnWaveDiff[] m_differences;
}

[System.Serializable]
public class GeneralSettings
{
    public float m_initialDelaySeconds = 3.0f;
    public float m_waveIntervalSeconds = 5.0f;     
}

[System.Serializable]
public class RegularModeSettings
{
    public WaveScalingNodeList[] m_waveScaling;
    public float[] m_baseHpScaling;
    public SpawnWave[] m_spawnWaves;    
    public SpawnWaveDiffList[] m_spawnWaveDifferences;        
}
