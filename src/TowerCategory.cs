/*
 * Serializable enum of three categories, with Artillery as the zero default value.
 */
using System;

[Serializable]
public enum TowerCategory
{
	Artillery,
	Guns,
	Utility,
}
