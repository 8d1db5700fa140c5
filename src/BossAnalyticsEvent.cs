/*
 * Serializable record holding a boss name and whether that boss escaped, filled by its
 * constructor.
 */
using System;
using UnityEngine;

[System.Serializable]
public class BossAnalyticsEvent {
	
	public string m_bossName;
	public bool m_escaped;

	public BossAnalyticsEvent(string bossName, bool escaped){
		
		this.m_bossName = bossName;
		this.m_escaped = escaped;
		
	}
		
}
