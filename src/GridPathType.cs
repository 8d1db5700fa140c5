/*
 * Serializable enum of two path kinds, with Major as 0 and Minor as 1.
 */
using System;

[Serializable]
public enum GridPathType
{
	Major,
	Minor,
}
