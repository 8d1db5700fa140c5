/*
 * Maps an objective id to a newly built Objective holding that id, a display title and a
 * description. The score and cash thresholds live in public static fields and are joined into the
 * descriptions at call time, so changing a field changes the text of every later lookup.
 * ObjectivesMenu builds its list by calling GetObjective once per id. An id that matches no branch
 * is logged and yields a placeholder rather than null.
 */
using UnityEngine;
using System;

[System.Serializable]
public class Objectives : MonoBehaviour 
{
	/// <summary>
	/// Score thresholds for the three score objectives, rising in equal steps of 2500000. They are
	/// printed without separators, so the first reads as "a score of 2500000 or higher".
	/// </summary>
	public static int CAPABLE_COMMANDER_SCORE = 2500000;
	public static int STAR_PLAYER_SCORE = 5000000;
	public static int HALL_OF_FAMER_SCORE = 7500000;
	
	/// <summary>
	/// Cash thresholds for the three cash objectives, printed after a dollar sign with no
	/// separators, e.g. "$6250 or more cash remaining".
	/// </summary>
	public static int SPARE_CHANGE_RESOURCES = 2500;
	public static int MADE_OF_MONEY_RESOURCES = 6250;
	public static int RAINMAKER_RESOURCES = 10000;
	
	/// <summary>
	/// Returns a new Objective on every call, so callers never share an instance. The branches are
	/// tested top to bottom and the first ObjectiveId equal to objectiveId wins. If two ObjectiveId
	/// values were equal, the later branch could never be reached.
	/// </summary>
	public static Objective GetObjective(int objectiveId)
	{
		// Starts null, but every branch, including the fallback, assigns it, so the method never
		// returns null.
		Objective retval = null;
		
		// Each branch passes objectiveId through rather than a literal, so for a known id the
		// returned Objective always carries the id that was asked for.
		if(ObjectiveId.UNTOUCHABLE == objectiveId)
			retval = new Objective(objectiveId, "Untouchable", "Beat a map with at least 20 life remaining");
		else if(ObjectiveId.CLOSE_CALL == objectiveId)
			retval = new Objective(objectiveId, "Close Call", "Beat a map with 1 life remaining");
		else if(ObjectiveId.CAPABLE_COMMANDER == objectiveId)
			retval = new Objective(objectiveId, "Capable Commander", "Finish a map in regular mode (non-Endless) with a score of " + CAPABLE_COMMANDER_SCORE + " or higher");
		else if(ObjectiveId.STAR_PLAYER == objectiveId)
			retval = new Objective(objectiveId, "Star Player", "Finish a map in regular mode (non-Endless) with a score of " + STAR_PLAYER_SCORE + " or higher");
		else if(ObjectiveId.HALL_OF_FAMER == objectiveId)
			retval = new Objective(objectiveId, "Hall of Famer", "Finish a map in regular mode (non-Endless) with a score of " + HALL_OF_FAMER_SCORE + " or higher");
		else if(ObjectiveId.SPARE_CHANGE == objectiveId)
			retval = new Objective(objectiveId, "Spare Change", "Beat a map with $" + SPARE_CHANGE_RESOURCES + " or more cash remaining");
		else if(ObjectiveId.MADE_OF_MONEY == objectiveId)
			retval = new Objective(objectiveId, "Made of Money", "Beat a map with $" + MADE_OF_MONEY_RESOURCES + " or more cash remaining");
		else if(ObjectiveId.RAINMAKER == objectiveId)
			retval = new Objective(objectiveId, "Rainmaker", "Beat a map with $" + RAINMAKER_RESOURCES + " or more cash remaining");
		else if(ObjectiveId.FOUR_FOR_FOUR == objectiveId)
			retval = new Objective(objectiveId, "Four for Four", "Beat a map with 4 or fewer towers built");
		else if(ObjectiveId.EIGHT_IS_ENOUGH == objectiveId)
			retval = new Objective(objectiveId, "Eight is Enough", "Beat a map with 8 or fewer towers built");
		else if(ObjectiveId.COMMANDERS_DOZEN == objectiveId)
			retval = new Objective(objectiveId, "Commander's Dozen", "Beat a map with 12 or fewer towers built");
		else if(ObjectiveId.TO_THE_LIMIT == objectiveId)
			retval = new Objective(objectiveId, "To The Limit", "Beat a map with all towers upgraded to level 3");
		else if(ObjectiveId.KEEP_IT_SIMPLE == objectiveId)
			retval = new Objective(objectiveId, "Keep It Simple", "Beat a map without upgrading any towers");
		else if(ObjectiveId.NO_RESALE == objectiveId)
			retval = new Objective(objectiveId, "No Resale", "Beat a map without selling any towers");
		else if(ObjectiveId.ROCKET_POWERED == objectiveId)
			retval = new Objective(objectiveId, "Rocket Powered", "Beat a map using only Rocket Towers");
		else if(ObjectiveId.RAMPANT_REAPING == objectiveId)
			retval = new Objective(objectiveId, "Rampant Reaping", "Beat a map using only Reaping Towers");
		else if(ObjectiveId.FASTER_FORWARD == objectiveId)
			retval = new Objective(objectiveId, "Faster Forward", "Beat a map without using any slowing towers");
		else if(ObjectiveId.THE_BASICS == objectiveId)
			retval = new Objective(objectiveId, "The Basics", "Beat a map using only Gun and Skywatch Towers");
		else if(ObjectiveId.HOLD_PLEASE == objectiveId)
			retval = new Objective(objectiveId, "Hold Please", "Beat a map using only Holding Towers");
		else if(ObjectiveId.HOSPITALITY == objectiveId)
			retval = new Objective(objectiveId, "Hospitality", "Beat a map without altering the invaders' paths");
		else if(ObjectiveId.NOTHING_SPECIAL == objectiveId)
			retval = new Objective(objectiveId, "Nothing Special", "Beat a map without using any Commander Abilities");
		else if(ObjectiveId.THE_ENDLESS_DAY == objectiveId)
			retval = new Objective(objectiveId, "The Endless Day", "Advance to wave 100 or beyond in Endless Waves mode");
		else if( ObjectiveId.THE_FIRST_DAY == objectiveId)
			retval = new Objective(objectiveId, "The First Day", "Beat 10 different maps on Day 1: The Invasion");
		else if( ObjectiveId.THE_SECOND_DAY == objectiveId)
			retval = new Objective(objectiveId, "The Second Day", "Beat 10 different maps on Day 2: The Onslaught");
		else if(ObjectiveId.THE_THIRD_DAY == objectiveId)
			retval = new Objective(objectiveId, "The Third Day", "Beat 10 different maps on Day 3: The Eye of the Storm");
		else if(ObjectiveId.THE_FOURTH_DAY == objectiveId)
			retval = new Objective(objectiveId, "The Fourth Day", "Beat 10 different maps on Day 4: The Reckoning");
		else if(ObjectiveId.TACTICAL_NOVICE == objectiveId)
			retval = new Objective(objectiveId, "Tactical Novice", "Defeat 5 out of 5 titans in 10 different maps on Day 1: The Invasion");
		else if( ObjectiveId.TACTICAL_ADEPT == objectiveId)
			retval = new Objective(objectiveId, "Tactical Adept", "Defeat 5 out of 5 titans in 10 different maps on Day 2: The Onslaught");
		else if(ObjectiveId.TACTICAL_MASTER == objectiveId)
			retval = new Objective(objectiveId, "Tactical Master", "Defeat 5 out of 5 titans in 10 different maps on Day 3: The Eye of the Storm");
		else if(ObjectiveId.TACTICAL_TITAN == objectiveId)
			retval = new Objective(objectiveId, "Tactical Titan", "Defeat 5 out of 5 titans in 10 different maps on Day 4: The Reckoning");
		else {
			// Unknown ids are logged and mapped to id 0 with an empty title and description.
			// ObjectivesMenu would then show an entry with blank labels instead of failing.
			Debug.Log("Unknown objective requested");
			retval = new Objective(0, "", "");
		}
		
		return retval;
	}
}
