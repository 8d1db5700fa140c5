/*
 * Serializable record pairing a display name and a geometry object with a TowerType.
 */
using System;
using UnityEngine;

[Serializable]
public class TowerPreview
{
	public string m_name;
	public GameObject m_geometry;
	public TowerType m_type;
}
