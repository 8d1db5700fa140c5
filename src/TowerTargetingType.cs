/*
 * Serializable enum of three targeting modes, numbered 0 to 2 in declared order.
 */
using System;

[Serializable]
public enum TowerTargetingType
{
	Targeted,
	RadiusEffect,
	Resource,
}
