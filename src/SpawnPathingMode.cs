/*
 * Serializable enum of two modes, with FixedPath as the zero default value.
 */
using System;

[Serializable]
public enum SpawnPathingMode
{
	FixedPath,
	DynamicPath,
}
