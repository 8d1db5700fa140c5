/*
 * Serializable enum where Unlocked, not Locked, is zero and thus the default value.
 */
using System;

[Serializable]
public enum LevelState
{
	Unlocked,
	Selected,
	Locked,
}
