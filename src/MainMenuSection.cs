/*
 * Serializable enum of seven menu sections, with Title as the zero default value.
 */
using System;

[Serializable]
public enum MainMenuSection
{
	Title,
	Store,
	Levels,
	AbilitySelect,
	DifficultySelect,
	IAP,
	Objectives,
}
