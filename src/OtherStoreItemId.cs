/*
 * Serializable enum of six store item ids, numbered 0 to 5 by declared order.
 */
using System;

[Serializable]
public enum OtherStoreItemId
{
	MinorLifeBoost,
	MajorLifeBoost,
	TimeFreeze,
	EnergyBallAbility,
	MiniFreezeAbility,
	ResourceBonusAbility,
}
