/*
 * Inspector component holding the spawn paths, flight path renderers, and the general and
 * regular-mode spawn settings.
 */
using UnityEngine;

[System.Serializable]
public class SpawnManager : MonoBehaviour
{
    public SpawnPath[] m_spawnPaths;
    public MeshRenderer[] m_flightPathMeshRenderers;
    public GeneralSettings m_generalSettings;
    public RegularModeSettings m_regularModeSettings;                             
}
