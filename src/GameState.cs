/*
 * Serializable enum of three states; InitialBuilding is zero and so the default value.
 */
using System;

[Serializable]
public enum GameState
{
	InitialBuilding,
	Spawning,
	Ended,
}
