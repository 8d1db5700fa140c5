/*
 * Serializable enum numbered by declared order, so Height320 is 3 despite being smallest.
 */
using System;

[Serializable]
public enum ResolutionState
{
	Height480,
	Height640,
	Height1100,
	Height320,
}
