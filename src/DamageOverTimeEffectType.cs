/*
 * Serializable enum whose None comes last, so it is 1, while FlameTower is default zero.
 */
using System;

[Serializable]
public enum DamageOverTimeEffectType
{
	FlameTower,
	None,
}
