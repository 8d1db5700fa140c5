/*
 * Serializable enum whose None is last at value 10, while Comm is default zero.
 */
using System;

[Serializable]
public enum TowerType
{
	Comm,
	Disruption,
	Flame,
	Gun,
	Holding,
	Mortar,
	Reaping,
	Rocket,
	Skywatch,
	DisruptionLightning,
	None,
}
