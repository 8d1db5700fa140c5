/*
 * Serializable enum of five abilities plus None, which holds the default zero.
 */
using System;

[Serializable]
public enum CommanderAbilityType
{
	None,
	BombDrop,
	EnergyBall,
	ResourceBonus,
	TimeFreeze,
	MiniFreeze,
}
