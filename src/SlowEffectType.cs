/*
 * Serializable enum of four effect sources, with None last at value 4.
 */
using System;

[Serializable]
public enum SlowEffectType
{
	DisruptionTower,
	HoldingTower,
	RocketStun,
	TimeFreeze,
	None,
}
