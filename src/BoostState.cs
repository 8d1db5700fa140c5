/*
 * Serializable enum of boost levels where None, value zero, is also the default.
 */
using System;

[Serializable]
public enum BoostState
{
	None,
	Minor,
	Major,
}
