/*
 * Holds two inspector-assigned transforms and has no logic of its own.
 */
using UnityEngine;

[System.Serializable]
public class PortalShip : MonoBehaviour
{
	public Transform m_portal;
	
	public Transform m_orientationFix;
}
