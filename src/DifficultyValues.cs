/*
 * Serializable enum of three difficulty keys numbered 0 to 2 in declared order.
 */
using System;

[Serializable]
public enum DifficultyValues
{
	WaveOffset,
	WaveScaling,
	PlayerLife,
}
