/*
 * Scene references for one tower's rank display: a label, slots and bars.
 */
using UnityEngine;
using System;

[Serializable]
public class TechShopTowerRank : MonoBehaviour
{
	public GameObject m_label;
	public GameObject m_slots;
	public GameObject[] m_bars;
}
