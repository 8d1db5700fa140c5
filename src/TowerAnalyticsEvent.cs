/*
 * Serializable record of a tower type and level, filled by its constructor.
 */
using System;
using UnityEngine;

[System.Serializable]
public class TowerAnalyticsEvent {
	
	public TowerType m_towerType;
	public int m_towerLevel;

	public TowerAnalyticsEvent(TowerType towerType, int towerLevel){
		
		this.m_towerType = towerType;
		this.m_towerLevel = towerLevel;
		
	}
		
}
