/*
 * Serializable enum without flags, so Both is its own value 2, not Ground combined with Air.
 */
using System;

[Serializable]
public enum TowerAttackAltitude
{
	Ground,
	Air,
	Both,
}
