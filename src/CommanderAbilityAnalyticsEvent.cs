/*
 * Serializable record holding one commander ability type, filled by its constructor.
 */
using System;
using UnityEngine;

[System.Serializable]
public class CommanderAbilityAnalyticsEvent {
	public CommanderAbilityType m_abilityType;

	public CommanderAbilityAnalyticsEvent(CommanderAbilityType abilityType){
		m_abilityType = abilityType;
	}
		
}
