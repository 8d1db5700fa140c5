/*
 * Serializable enum whose None comes last as 6, so the default zero is Beam.
 */
using System;

[Serializable]
public enum WeaponType
{
	Beam,
	Missile,
	Projectile,
	Shockwave,
	LineEffect,
	InstantDamage,
	None,
}
