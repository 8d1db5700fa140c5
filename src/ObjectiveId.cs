/*
 * Gives every objective a named integer constant, so code can refer to an objective by name
 * instead of a bare number.
 */
using System;

/// <summary>
/// The objective ids: distinct, from 1 up, in the order Objectives.GetObjective lists them. They index
/// PersistentData's objective completions (NUM_OBJECTIVES slots), so each stays below 100.
/// </summary>
public static class ObjectiveId
{
	/// <summary>
	/// Ids start at 1, not 0, and run without gaps; a new objective takes the next number, 31, so
	/// the slots of the existing ones don't move.
	/// </summary>
	public const int UNTOUCHABLE = 1;
	public const int CLOSE_CALL = 2;
	public const int CAPABLE_COMMANDER = 3;
	public const int STAR_PLAYER = 4;
	public const int HALL_OF_FAMER = 5;
	public const int SPARE_CHANGE = 6;
	public const int MADE_OF_MONEY = 7;
	public const int RAINMAKER = 8;
	public const int FOUR_FOR_FOUR = 9;
	public const int EIGHT_IS_ENOUGH = 10;
	public const int COMMANDERS_DOZEN = 11;
	public const int TO_THE_LIMIT = 12;
	public const int KEEP_IT_SIMPLE = 13;
	public const int NO_RESALE = 14;
	public const int ROCKET_POWERED = 15;
	public const int RAMPANT_REAPING = 16;
	public const int FASTER_FORWARD = 17;
	public const int THE_BASICS = 18;
	public const int HOLD_PLEASE = 19;
	public const int HOSPITALITY = 20;
	public const int NOTHING_SPECIAL = 21;
	public const int THE_ENDLESS_DAY = 22;
	public const int THE_FIRST_DAY = 23;
	public const int THE_SECOND_DAY = 24;
	public const int THE_THIRD_DAY = 25;
	public const int THE_FOURTH_DAY = 26;
	/// <summary>
	/// The four tactical ids are consecutive, 27 to 30; changing any of them moves that objective
	/// to a different completion slot.
	/// </summary>
	public const int TACTICAL_NOVICE = 27;
	public const int TACTICAL_ADEPT = 28;
	public const int TACTICAL_MASTER = 29;
	public const int TACTICAL_TITAN = 30;
}
