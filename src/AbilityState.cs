/*
 * Serializable enum of three states, numbered implicitly from zero in declared order.
 */
using System;

[Serializable]
public enum AbilityState
{
	Charging,
	Ready,
	Activated,
}
