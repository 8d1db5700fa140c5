/*
 * Serializable holder of four Transform prefab references, with no logic of its own.
 */
using UnityEngine;

[System.Serializable]
public class CommanderAbilityPrefabs {
	public Transform m_energyBallPrefab;
	public Transform m_droppedBombPrefab;
	public Transform m_timeFreezePrefab;
	public Transform m_miniFreezePrefab;
}
