/*
 * Serializable enum of ten attack kinds, numbered 0 to 9 in declared order.
 */
using System;

[Serializable]
public enum TowerAttackType
{
	ArcLightning,
	Bullet,
	FlameThrower,
	HoldingBeam,
	Mortar,
	PulseLaser,
	ReapingBolt,
	Rocket,
	Shockwave,
	ChaoticReapingBolt,
}
