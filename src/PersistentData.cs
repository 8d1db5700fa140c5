/*
 * Stores the game's saved settings, progress and statistics in six array files, and also holds a
 * few in-memory values that pass between scenes, all on one shared instance returned by
 * GetInstance. Each public getter or setter maps a named value to a fixed slot in one of the
 * arrays, so the index constants define the layout of the save files. The first access to an array
 * reads its file through DataStorage. A null result becomes a fresh array of defaults, and a
 * general-data array shorter than expected is padded with defaults; in both cases the array is
 * written straight back. A setter that changes a value rewrites that whole file at once, while
 * setting a value equal to the current one writes nothing.
 */
using UnityEngine;                                                                                                                            
using System;

/// <summary>
/// A ScriptableObject, so GetInstance builds it with ScriptableObject.CreateInstance. Its instance
/// fields are the session-only scene values plus the six lazily loaded arrays and their load
/// states.
/// </summary>
[Serializable]public class PersistentData: ScriptableObject
{
	/// <summary>
	/// Load state kept per array. Every accessor checks for Unloaded and reads the file before
	/// indexing. Each read and write method below leaves the state at Clean.
	/// </summary>
	public enum SaveFileState{
		Unloaded,
		Clean,
		Dirty
	}

	// INPUT
	// Non-public instance and class variables are recognized as serialized by Unity so they end up saved in a save file even if they're not public.
	// To work around this all static (class) variables have the NonSerialized attribute on them.
	
	[NonSerialized] private static int GENERAL_DATA_INT_INDEX_WAVE_SCALING_OFFSET = 0;
	/// <summary>
	/// Slot numbers in the general int file; they are persisted positions, so renumbering one makes
	/// existing saves return a different value for it.
	/// </summary>
	[NonSerialized] private static int GENERAL_DATA_INT_INDEX_PLAYER_STARTING_LIFE = 1;
	[NonSerialized] private static int GENERAL_DATA_INT_INDEX_TECH_POINTS = 2;
	[NonSerialized] private static int GENERAL_DATA_INT_INDEX_COMMANDER_ABILITY_ONE = 3;
	[NonSerialized] private static int GENERAL_DATA_INT_INDEX_COMMANDER_ABILITY_TWO = 4;
	[NonSerialized] private static int GENERAL_DATA_INT_INDEX_MINOR_LIFE_BOOST_COUNT = 5;
	[NonSerialized] private static int GENERAL_DATA_INT_INDEX_MAJOR_LIFE_BOOST_COUNT = 6;
	[NonSerialized] private static int GENERAL_DATA_INT_INDEX_TIME_FREEZE_COUNT = 7;
	[NonSerialized] private static int GENERAL_DATA_INT_INDEX_MOST_RECENT_LEVEL_INDEX = 8;
	/// <summary>
	/// MAX is the last slot, so the int array holds MAX + 1 = 9 entries. ReadGeneralDataIntFile
	/// pads any shorter file up to this size and assigns defaults only to the slots it lists.
	/// </summary>
	[NonSerialized] private static int GENERAL_DATA_INT_INDEX_MAX = GENERAL_DATA_INT_INDEX_MOST_RECENT_LEVEL_INDEX;

	/// <summary>
	/// Slot 0 holds difficulty and slots 1 to 8 hold partial objective progress;
	/// GetGeneralDataFloatIndexFromObjectiveId maps objective ids onto those eight slots.
	/// </summary>
	[NonSerialized] private static int GENERAL_DATA_FLOAT_INDEX_DIFFICULTY = 0;
	[NonSerialized] private static int GENERAL_DATA_FLOAT_INDEX_OBJECTIVE_PROGRESS_THE_FIRST_DAY = 1;
	[NonSerialized] private static int GENERAL_DATA_FLOAT_INDEX_OBJECTIVE_PROGRESS_THE_SECOND_DAY = 2;
	[NonSerialized] private static int GENERAL_DATA_FLOAT_INDEX_OBJECTIVE_PROGRESS_THE_THIRD_DAY = 3;
	[NonSerialized] private static int GENERAL_DATA_FLOAT_INDEX_OBJECTIVE_PROGRESS_THE_FOURTH_DAY = 4;
	[NonSerialized] private static int GENERAL_DATA_FLOAT_INDEX_OBJECTIVE_PROGRESS_TACTICAL_NOVICE = 5;
	[NonSerialized] private static int GENERAL_DATA_FLOAT_INDEX_OBJECTIVE_PROGRESS_TACTICAL_ADEPT = 6;
	[NonSerialized] private static int GENERAL_DATA_FLOAT_INDEX_OBJECTIVE_PROGRESS_TACTICAL_MASTER = 7;
	[NonSerialized] private static int GENERAL_DATA_FLOAT_INDEX_OBJECTIVE_PROGRESS_TACTICAL_TITAN = 8;
	/// <summary>
	/// With MAX at 8 the float array holds 9 entries.
	/// </summary>
	[NonSerialized] private static int GENERAL_DATA_FLOAT_INDEX_MAX = GENERAL_DATA_FLOAT_INDEX_OBJECTIVE_PROGRESS_TACTICAL_TITAN;

	[NonSerialized] private static int GENERAL_DATA_BOOLEAN_INDEX_MUSIC_ENABLED = 0;
	[NonSerialized] private static int GENERAL_DATA_BOOLEAN_INDEX_SOUND_ENABLED = 1;
	[NonSerialized] private static int GENERAL_DATA_BOOLEAN_INDEX_ADS_REMOVED = 2;
	[NonSerialized] private static int GENERAL_DATA_BOOLEAN_INDEX_FACEBOOK_POINTS_GIVEN = 3;
	[NonSerialized] private static int GENERAL_DATA_BOOLEAN_INDEX_TWITTER_POINTS_GIVEN = 4;
	[NonSerialized] private static int GENERAL_DATA_BOOLEAN_INDEX_MENU_MUSIC_ENABLED = 5;
	/// <summary>
	/// With MAX at 5 the boolean array holds 6 entries, from the music flag through the menu music
	/// flag.
	/// </summary>
	[NonSerialized] private static int GENERAL_DATA_BOOLEAN_INDEX_MAX = GENERAL_DATA_BOOLEAN_INDEX_MENU_MUSIC_ENABLED;
	
	/// <summary>
	/// Offsets inside one day's block of NUM_STATS_PER_DAY (10) stats; only offsets 0 to 4 are
	/// named here.
	/// </summary>
	[NonSerialized] private static int STATS_INDEX_HIGH_SCORE = 0;
	[NonSerialized] private static int STATS_INDEX_BEST_LIFE_TOTAL = 1;
	[NonSerialized] private static int STATS_INDEX_NUM_BOSSES_KILLED = 2;
	[NonSerialized] private static int STATS_INDEX_NUM_WINS = 3;
	[NonSerialized] private static int STATS_INDEX_NUM_LOSSES = 4;

	/// <summary>
	/// These three slots sit inside the first NUM_GENERAL_TECH_UPGRADES (20) entries of the tech
	/// file and store 1 for unlocked, 0 otherwise.
	/// </summary>
	[NonSerialized] private static int TECH_UPGRADES_INDEX_ENERGY_BALL_ABILITY_UNLOCKED = 0;
	[NonSerialized] private static int TECH_UPGRADES_INDEX_MINI_FREEZE_ABILITY_UNLOCKED = 1;
	[NonSerialized] private static int TECH_UPGRADES_INDEX_RESOURCE_BONUS_ABILITY_UNLOCKED = 2;

	/// <summary>
	/// Sizes for the fixed-length files. The stats file is laid out for 32 level blocks, separately
	/// from the 12 levels GetNumLevels reports.
	/// </summary>
	[NonSerialized] private static int NUM_LEVELS = 32;
	[NonSerialized] private static int NUM_DAYS = 7;
	[NonSerialized] private static int NUM_OBJECTIVES = 100;
	[NonSerialized] private static int NUM_TOWERS = 12;
	[NonSerialized] private static int NUM_GENERAL_TECH_UPGRADES = 20;
	[NonSerialized] private static int NUM_TECH_UPGRADES_PER_TOWER = 5;
	[NonSerialized] private static int NUM_GENERAL_STATS = 20;
	[NonSerialized] private static int NUM_STATS_PER_DAY = 10;
	/// <summary>
	/// 7 days times 10 stats gives 70 ints per level in the stats file.
	/// </summary>
	[NonSerialized] private static int STATS_LEVEL_BLOCK_SIZE = NUM_DAYS * NUM_STATS_PER_DAY;
	
	/// <summary>
	/// Each name is the DataStorage file for one array; the read methods treat a null result for a
	/// name as having no saved data and build defaults.
	/// </summary>
	[NonSerialized] private static string GENERAL_DATA_INT_FILE_NAME = "generalDataInts.fcx";
	[NonSerialized] private static string GENERAL_DATA_FLOAT_FILE_NAME = "generalDataFloats.fcx";
	[NonSerialized] private static string GENERAL_DATA_BOOLEAN_FILE_NAME = "generalDataBooleans.fcx";
	[NonSerialized] private static string OBJECTIVE_COMPLETIONS_FILE_NAME = "objectiveCompletions.fcx";
	[NonSerialized] private static string TECH_UPGRADES_FILE_NAME = "techUpgrades.fcx";
	[NonSerialized] private static string GAME_STATS_FILE_NAME = "gameStats.fcx";
	/// <summary>
	/// Single shared instance, created on the first GetInstance call.
	/// </summary>
	[NonSerialized] private static PersistentData s_persistentDataInstance;

	//variables that don't belong to the game itself but allow us to communicate between scenes
	int m_currentDayIndex;
	bool m_endlessMode;
	bool m_minorLifeBoostUsed;
	bool m_majorLifeBoostUsed;
	int m_sceneIndexToLoad;
	MainMenuSection m_mainMenuSectionToLoad = MainMenuSection.Title;
	bool m_addLoadingDelay;
	/// <summary>
	/// Last day index per level id, sized to the 12 ids that LevelIdToLevelListIndex maps. A value
	/// of -1 means no day is recorded; ids outside 0 to 11 throw IndexOutOfRangeException.
	/// </summary>
	int[] m_lastLevelDayIndex = new int[12];
	
	//INPUT END

	//lazily loaded files
	int[] m_generalDataInts; //one for each of the above
	/// <summary>
	/// Each array stays null while its paired state is Unloaded; the private Get and Set helpers
	/// rely on that check to trigger the first read.
	/// </summary>
	SaveFileState m_generalDataIntsState;
	float[] m_generalDataFloats; //one for each of the above
	SaveFileState m_generalDataFloatsState;
	bool[] m_generalDataBooleans; //one for each of the above
	SaveFileState m_generalDataBooleansState;
	bool[] m_objectiveCompletions; //one for each objective
	SaveFileState m_objectiveCompletionsState;
	/// <summary>
	/// 20 general slots followed by 12 towers times 5 tiers, 80 ints in total.
	/// </summary>
	int[] m_techUpgrades; //twenty general ones plus a block for each tower
	SaveFileState m_techUpgradesState;
	/// <summary>
	/// 20 general stats followed by 32 levels times 70 day stats, 2260 ints in total.
	/// </summary>
	int[] m_gameStats; //{Levelindex * days[stats[..]]} + fewGeneral
	SaveFileState m_gameStatsState;

	/// <summary>
	/// Marks all six arrays Unloaded so that the first access to each one reads it from disk.
	/// </summary>
	public PersistentData()
	{
		InitializeFileStates();
	}
	
	/// <summary>
	/// Creates the instance on first use and then returns the same object. Unity's overloaded ==
	/// also reports a destroyed object as null, so a destroyed instance is replaced with a new one,
	/// and its session values start over.
	/// </summary>
	public static PersistentData GetInstance()
	{
		if(s_persistentDataInstance == null)
		{
			s_persistentDataInstance = (PersistentData)ScriptableObject.CreateInstance(typeof(PersistentData));
			// A new instance's int array holds zeros, so every level's entry is set to -1, the "no
			// day recorded" marker, to match ResetLastDayIndicesForLevelIds.
			for(int i = 0; i < 12; i++)
			{
				s_persistentDataInstance.m_lastLevelDayIndex[i] = -1;
			}
		}

		return s_persistentDataInstance;
	}

	/// <summary>
	/// Fixed one-to-one mapping between level ids 0 to 11 and positions in the level list; any
	/// other id returns -1. For example, id 4 maps to 11, and LevelListIndexToLevelId(11) returns
	/// 4.
	/// </summary>
	public static int LevelIdToLevelListIndex(int levelId)
	{
		int unityIndex = -1;
		switch(levelId)
		{
		case 0:
			unityIndex = 0;
			break;
		case 1:
			unityIndex = 1;
			break;
		case 2:
			unityIndex = 6;
			break;
		case 3:
			unityIndex = 3;
			break;
		case 4:
			unityIndex = 11;
			break;
		case 5:
			unityIndex = 9;
			break;
		case 6:
			unityIndex = 2;
			break;
		case 7:
			unityIndex = 4;
			break;
		case 8:
			unityIndex = 7;
			break;
		case 9:
			unityIndex = 10;
			break;
		case 10:
			unityIndex = 8;
			break;
		case 11:
			unityIndex = 5;
			break;
		}
		return unityIndex;
	}

	/// <summary>
	/// Exact inverse of LevelIdToLevelListIndex, so a round trip through both returns the starting
	/// value for 0 to 11.
	/// </summary>
	public static int LevelListIndexToLevelId(int unityIndex)
	{
		int levelId = -1; //if the list index doesn't match anything we did something wrong
		switch(unityIndex)
		{
		case 0:
			levelId = 0;
			break;
		case 1:
			levelId = 1;
			break;
		case 6:
			levelId = 2;
			break;
		case 3:
			levelId = 3;
			break;
		case 11:
			levelId = 4;
			break;
		case 9:
			levelId = 5;
			break;
		case 2:
			levelId = 6;
			break;
		case 4:
			levelId = 7;
			break;
		case 7:
			levelId = 8;
			break;
		case 10:
			levelId = 9;
			break;
		case 8:
			levelId = 10;
			break;
		case 5:
			levelId = 11;
			break;
		}
		return levelId;
	}

	public static int GetNumLevels()
	{
		// Matches the 12 cases in both mapping switches and the length of m_lastLevelDayIndex.
		return 12;
	}

	/// <summary>
	/// Resets the load states only and leaves the arrays as they are. After this call the next
	/// access to any array reads its file again, replacing what is in memory.
	/// </summary>
	public virtual void InitializeFileStates()
	{
		m_generalDataIntsState = SaveFileState.Unloaded;
		m_generalDataFloatsState = SaveFileState.Unloaded;
		m_generalDataBooleansState = SaveFileState.Unloaded;
		m_objectiveCompletionsState = SaveFileState.Unloaded;
		m_techUpgradesState = SaveFileState.Unloaded;
		m_gameStatsState = SaveFileState.Unloaded;
	}

	//Exposed variables that don't belong to the game itself but allow us to communicate between scenes
	public virtual int GetDayIndex()
	{
		// These scene-passing values live only in fields of the shared instance; no file is read
		// or written for them, and they are lost if the instance is recreated.
		return m_currentDayIndex;
	}
	
	public virtual void SetDayIndex(int dayIndex)
	{
		m_currentDayIndex = dayIndex;
	}
	
	public virtual bool GetEndlessMode()
	{
		return m_endlessMode;
	}
	
	public virtual void SetEndlessMode(bool endlessMode)
	{
		m_endlessMode = endlessMode;
	}
	
	public virtual bool GetMinorLifeBoostUsed()
	{
		return m_minorLifeBoostUsed;
	}
	
	public virtual void SetMinorLifeBoostUsed(bool boostUsed)
	{
		m_minorLifeBoostUsed = boostUsed;
	}
	
	public virtual bool GetMajorLifeBoostUsed()
	{
		return m_majorLifeBoostUsed;
	}
	
	public virtual void SetMajorLifeBoostUsed(bool boostUsed)
	{
		m_majorLifeBoostUsed = boostUsed;
	}
	
	public virtual int GetSceneIndexToLoad()
	{
		return m_sceneIndexToLoad;
	}
	
	public virtual void SetSceneIndexToLoad(int index)
	{
		m_sceneIndexToLoad = index;
	}
	
	public virtual MainMenuSection GetMainMenuSectionToLoad()
	{
		return m_mainMenuSectionToLoad;
	}
	
	public virtual void SetMainMenuSectionToLoad(MainMenuSection section)
	{
		m_mainMenuSectionToLoad = section;
	}
	
	public virtual bool GetAddLoadingDelay()
	{
		return m_addLoadingDelay;
	}
	
	public virtual void SetAddLoadingDelay(bool addLoadingDelay)
	{
		m_addLoadingDelay = addLoadingDelay;
	}
	
	public virtual void SetLastDayIndexForLevelId(int level, int day)
	{
		// level indexes the 12-entry array directly, so it must be a level id from 0 to 11.
		m_lastLevelDayIndex[level] = day;
	}
	
	public virtual int GetLastDayIndexForLevelId(int level)
	{
		return m_lastLevelDayIndex[level];
	}

	public virtual void ResetLastDayIndicesForLevelIds()
	{
		// Restores every level to -1, the same state GetInstance gives a new instance.
		for(int i = 0; i < 12; i++)
		{
			m_lastLevelDayIndex[i] = -1;
		}
	}





	// The getters and setters beyond here are part of the public interface.
	// Changing which index a GetBlah/SetBlah pair uses changes what is read from existing save files, so these should generally not be changed.
	public virtual int GetTechPoints()
	{
		// Reads int slot 2, which loading the file a first time sets to 0.
		return GetGeneralDataInt(GENERAL_DATA_INT_INDEX_TECH_POINTS);
	}

	public virtual void SetTechPoints(int numPoints)
	{
		// SetGeneralDataInt writes the int file only when numPoints differs from the stored value.
		SetGeneralDataInt(GENERAL_DATA_INT_INDEX_TECH_POINTS, numPoints);
	}

	public virtual int GetMinorLifeBoostCount()
	{
		// Minor boosts default to 0 when the int file is first created or padded.
		return GetGeneralDataInt(GENERAL_DATA_INT_INDEX_MINOR_LIFE_BOOST_COUNT);
	}
	
	public virtual void SetMinorLifeBoostCount(int count)
	{
		SetGeneralDataInt(GENERAL_DATA_INT_INDEX_MINOR_LIFE_BOOST_COUNT, count);
	}
	
	public virtual int GetMajorLifeBoostCount()
	{
		return GetGeneralDataInt(GENERAL_DATA_INT_INDEX_MAJOR_LIFE_BOOST_COUNT);
	}
	
	public virtual void SetMajorLifeBoostCount(int count)
	{
		SetGeneralDataInt(GENERAL_DATA_INT_INDEX_MAJOR_LIFE_BOOST_COUNT, count);
	}
	
	public virtual int GetTimeFreezeCount()
	{
		return GetGeneralDataInt(GENERAL_DATA_INT_INDEX_TIME_FREEZE_COUNT);
	}
	
	public virtual void SetTimeFreezeCount(int count)
	{
		SetGeneralDataInt(GENERAL_DATA_INT_INDEX_TIME_FREEZE_COUNT, count);
	}

	public virtual int GetMostRecentLevelIndex()
	{
		// Slot 8 defaults to 0. The setter's parameter is named count but is stored here
		// unchanged.
		return GetGeneralDataInt(GENERAL_DATA_INT_INDEX_MOST_RECENT_LEVEL_INDEX);
	}
	
	public virtual void SetMostRecentLevelIndex(int count)
	{
		SetGeneralDataInt(GENERAL_DATA_INT_INDEX_MOST_RECENT_LEVEL_INDEX, count);
	}

	public virtual bool GetCommanderEnergyBallUnlocked()
	{
		// Only a stored value of exactly 1 reads as unlocked; 0 or any other number reads as
		// false.
		return GetTechUpgradesInt(TECH_UPGRADES_INDEX_ENERGY_BALL_ABILITY_UNLOCKED) == 1 ? true : false;
	}

	public virtual void SetCommanderEnergyBallUnlocked(bool isUnlocked)
	{
		// Stores 1 or 0 so that the matching getter's comparison with 1 holds.
		SetTechUpgradesInt(TECH_UPGRADES_INDEX_ENERGY_BALL_ABILITY_UNLOCKED, isUnlocked ? 1 : 0);
	}

	public virtual bool GetCommanderMiniFreezeUnlocked()
	{
		return GetTechUpgradesInt(TECH_UPGRADES_INDEX_MINI_FREEZE_ABILITY_UNLOCKED) == 1 ? true : false;
	}
	
	public virtual void SetCommanderMiniFreezeUnlocked(bool isUnlocked)
	{
		SetTechUpgradesInt(TECH_UPGRADES_INDEX_MINI_FREEZE_ABILITY_UNLOCKED, isUnlocked ? 1 : 0);
	}
	
	public virtual bool GetCommanderResourceBonusUnlocked()
	{
		return GetTechUpgradesInt(TECH_UPGRADES_INDEX_RESOURCE_BONUS_ABILITY_UNLOCKED) == 1 ? true : false;
	}
	
	public virtual void SetCommanderResourceBonusUnlocked(bool isUnlocked)
	{
		SetTechUpgradesInt(TECH_UPGRADES_INDEX_RESOURCE_BONUS_ABILITY_UNLOCKED, isUnlocked ? 1 : 0);
	}

	public virtual int GetCommanderAbilityOne()
	{
		// Commander ability one defaults to 1 and ability two to 0 in ReadGeneralDataIntFile.
		return GetGeneralDataInt(GENERAL_DATA_INT_INDEX_COMMANDER_ABILITY_ONE);
	}
	
	public virtual void SetCommanderAbilityOne(int abilityId)
	{
		SetGeneralDataInt(GENERAL_DATA_INT_INDEX_COMMANDER_ABILITY_ONE, abilityId);
	}
	
	public virtual int GetCommanderAbilityTwo()
	{
		return GetGeneralDataInt(GENERAL_DATA_INT_INDEX_COMMANDER_ABILITY_TWO);
	}
	
	public virtual void SetCommanderAbilityTwo(int abilityId)
	{
		SetGeneralDataInt(GENERAL_DATA_INT_INDEX_COMMANDER_ABILITY_TWO, abilityId);
	}

	public virtual int GetHighScore(int levelId, int dayIndex)
	{
		// levelId and dayIndex select a block in the stats array through GetGameStat, so levelId
		// must be 0 to 31 and dayIndex 0 to 6 to stay inside the block layout.
		return GetGameStat(levelId, dayIndex, STATS_INDEX_HIGH_SCORE);
	}
	
	public virtual void SetHighScore(int levelId, int dayIndex, int score)
	{
		// Stores the score as given; the caller decides whether it beats the previous value.
		SetGameStat(levelId, dayIndex, STATS_INDEX_HIGH_SCORE, score);
	}
	
	public virtual int GetBestLifeTotal(int levelId, int dayIndex)
	{
		return GetGameStat(levelId, dayIndex, STATS_INDEX_BEST_LIFE_TOTAL);
	}
	
	public virtual void SetBestLifeTotal(int levelId, int dayIndex, int lifeTotal)
	{
		SetGameStat(levelId, dayIndex, STATS_INDEX_BEST_LIFE_TOTAL, lifeTotal);
	}




	public virtual int GetNumBossesKilled(int levelId, int dayIndex)
	{
		return GetGameStat(levelId, dayIndex, STATS_INDEX_NUM_BOSSES_KILLED);
	}
	
	public virtual void SetNumBossesKilled(int levelId, int dayIndex, int numBossesKilled)
	{
		SetGameStat(levelId, dayIndex, STATS_INDEX_NUM_BOSSES_KILLED, numBossesKilled);
	}
	


	public virtual int GetNumWins(int levelId, int dayIndex)
	{
		return GetGameStat(levelId, dayIndex, STATS_INDEX_NUM_WINS);
	}
	
	public virtual void SetNumWins(int levelId, int dayIndex, int numVictories)
	{
		SetGameStat(levelId, dayIndex, STATS_INDEX_NUM_WINS, numVictories);
	}
	



	public virtual int GetNumLosses(int levelId, int dayIndex)
	{
		return GetGameStat(levelId, dayIndex, STATS_INDEX_NUM_LOSSES);
	}
	
	public virtual void SetNumLosses(int levelId, int dayIndex, int numLosses)
	{
		SetGameStat(levelId, dayIndex, STATS_INDEX_NUM_LOSSES, numLosses);
	}
	





	public virtual bool GetObjectiveCompletion(int objectiveId)
	{
		// objectiveId indexes the completion array directly, so it must fall within the array read
		// from the file, which holds 100 entries when newly created.
		return GetObjectiveCompletionsBoolean(objectiveId);
	}
	
	public virtual void SetObjectiveCompletion(int objectiveId, bool isComplete)
	{
		SetObjectiveCompletionsBoolean(objectiveId, isComplete);
	}





	public virtual float GetObjectiveProgress(int objectiveId)
	{
		// Only eight objectives have a float slot for partial progress. Any other id is logged and
		// reads as 0, so callers cannot tell it apart from "no progress yet".
		int index = GetGeneralDataFloatIndexFromObjectiveId(objectiveId);
		if(-1 == index)
		{
			Debug.Log("ERROR: Requested objective progress for an objective that cannot have partial progress (objectiveId: " + objectiveId + ")");
			return 0.0f;
		}
		else
		{
			return GetGeneralDataFloat(index);
		}
		
		
	}
	
	public virtual void SetObjectiveProgress(int objectiveId, float progress)
	{
		// For an id without a progress slot the value is dropped after the log message, and no
		// file is written.
		int index = GetGeneralDataFloatIndexFromObjectiveId(objectiveId);
		if(-1 == index)
		{
			Debug.Log("ERROR: Trying to set objective progress for an objective that cannot have partial progress (objectiveId: " + objectiveId + ")");
		}
		else
		{
			SetGeneralDataFloat(index, progress);
		}		
	}






	public virtual bool GetMusicEnabled()
	{
		// Music, sound and menu music default to true; the ads-removed and points-given flags
		// default to false.
		return GetGeneralDataBoolean(GENERAL_DATA_BOOLEAN_INDEX_MUSIC_ENABLED);
	}
	
	public virtual void SetMusicEnabled(bool enabled)
	{
		SetGeneralDataBoolean(GENERAL_DATA_BOOLEAN_INDEX_MUSIC_ENABLED, enabled);
	}
	
	public virtual bool GetSoundEnabled()
	{
		return GetGeneralDataBoolean(GENERAL_DATA_BOOLEAN_INDEX_SOUND_ENABLED);
	}
	
	public virtual void SetSoundEnabled(bool enabled)
	{
		SetGeneralDataBoolean(GENERAL_DATA_BOOLEAN_INDEX_SOUND_ENABLED, enabled);
	}

	public virtual bool GetMenuMusicEnabled()
	{
		return GetGeneralDataBoolean(GENERAL_DATA_BOOLEAN_INDEX_MENU_MUSIC_ENABLED);
	}
	
	public virtual void SetMenuMusicEnabled(bool enabled)
	{
		SetGeneralDataBoolean(GENERAL_DATA_BOOLEAN_INDEX_MENU_MUSIC_ENABLED, enabled);
	}
	
	public virtual bool GetAdsRemoved()
	{
		return GetGeneralDataBoolean(GENERAL_DATA_BOOLEAN_INDEX_ADS_REMOVED);
	}
	
	public virtual void SetAdsRemoved(bool removed)
	{
		SetGeneralDataBoolean(GENERAL_DATA_BOOLEAN_INDEX_ADS_REMOVED, removed);
	}
	
	public virtual bool GetFacebookPointsGiven()
	{
		return GetGeneralDataBoolean(GENERAL_DATA_BOOLEAN_INDEX_FACEBOOK_POINTS_GIVEN);
	}
	
	public virtual void SetFacebookPointsGiven(bool pointsGiven)
	{
		SetGeneralDataBoolean(GENERAL_DATA_BOOLEAN_INDEX_FACEBOOK_POINTS_GIVEN, pointsGiven);
	}
	
	public virtual bool GetTwitterPointsGiven()
	{
		return GetGeneralDataBoolean(GENERAL_DATA_BOOLEAN_INDEX_TWITTER_POINTS_GIVEN);
	}
	
	public virtual void SetTwitterPointsGiven(bool pointsGiven)
	{
		SetGeneralDataBoolean(GENERAL_DATA_BOOLEAN_INDEX_TWITTER_POINTS_GIVEN, pointsGiven);
	}







	public virtual int GetTowerTechLevel(int towerType, int upgradeTier)
	{
		// Index is 20 + towerType * 5 + upgradeTier; for example, tower 3, tier 2 gives 20 + 15 +
		// 2 = 37. upgradeTier must stay within 0 to 4 or it lands in the next tower's block.
		return GetTechUpgradesInt(NUM_GENERAL_TECH_UPGRADES + towerType * NUM_TECH_UPGRADES_PER_TOWER + upgradeTier);
	}
	
	public virtual void SetTowerTechLevel(int towerType, int upgradeTier, int level)
	{
		SetTechUpgradesInt(NUM_GENERAL_TECH_UPGRADES + towerType * NUM_TECH_UPGRADES_PER_TOWER + upgradeTier, level);
	}
	
	public virtual float GetDifficultyLevel()
	{
		// Slot 0 of the float file, which defaults to 0.3.
		return GetGeneralDataFloat(GENERAL_DATA_FLOAT_INDEX_DIFFICULTY);
	}
	
	public virtual float SetDifficultyLevel(float difficulty)
	{
		SetGeneralDataFloat(GENERAL_DATA_FLOAT_INDEX_DIFFICULTY, difficulty);
		// The difficulty is stored before this return, so the returned value carries no
		// information.
		return 0.0f; //This is just for callers that expect a return value.
	}

	public virtual int GetPlayerStartingLife()
	{
		// Starting life defaults to 20. The setter's parameter is named offset but is stored as
		// the starting life.
		return GetGeneralDataInt(GENERAL_DATA_INT_INDEX_PLAYER_STARTING_LIFE);
	}
	
	public virtual void SetPlayerStartingLife(int offset)
	{
		SetGeneralDataInt(GENERAL_DATA_INT_INDEX_PLAYER_STARTING_LIFE, offset);
	}

	public virtual int GetWaveScalingOffset()
	{
		// Wave scaling offset defaults to 0.
		return GetGeneralDataInt(GENERAL_DATA_INT_INDEX_WAVE_SCALING_OFFSET);
	}
	
	public virtual void SetWaveScalingOffset(int offset)
	{
		SetGeneralDataInt(GENERAL_DATA_INT_INDEX_WAVE_SCALING_OFFSET, offset);
	}






	//private stuff
	private int GetGeneralDataInt(int index)
	{
		// The first access reads the file; afterward the state is Clean and the cached array is
		// used without touching the disk.
		if(SaveFileState.Unloaded == m_generalDataIntsState)
		{
			ReadGeneralDataIntFile();
		}
		
		return m_generalDataInts[index];
	}
	
	private void SetGeneralDataInt(int index, int value)
	{
		if(SaveFileState.Unloaded == m_generalDataIntsState)
		{
			ReadGeneralDataIntFile();
		}
		
		// Setting an unchanged value returns early, so the disk is written only when the stored
		// value actually changes.
		if(m_generalDataInts[index] == value)
		{
			return;
		}
		
		m_generalDataInts[index] = value;
		// Each change rewrites the whole int file at once, so a run of several setter calls causes
		// several full writes.
		WriteGeneralDataIntFile();
	}
	
	private bool GetGeneralDataBoolean(int index)
	{
		if(SaveFileState.Unloaded == m_generalDataBooleansState)
		{
			ReadGeneralDataBooleanFile();
		}
		
		// index comes from the boolean slot constants, which stay within the 6-entry array that
		// ReadGeneralDataBooleanFile guarantees.
		return m_generalDataBooleans[index];
	}
	
	private void SetGeneralDataBoolean(int index, bool value)
	{
		if(SaveFileState.Unloaded == m_generalDataBooleansState)
		{
			ReadGeneralDataBooleanFile();
		}
		
		if(m_generalDataBooleans[index] == value)
		{
			return;
		}
		
		m_generalDataBooleans[index] = value;
		WriteGeneralDataBooleanFile();
	}
	
	private float GetGeneralDataFloat(int index)
	{
		if(SaveFileState.Unloaded == m_generalDataFloatsState)
		{
			ReadGeneralDataFloatFile();
		}
		
		return m_generalDataFloats[index];
	}
	
	private void SetGeneralDataFloat(int index, float value)
	{
		if(SaveFileState.Unloaded == m_generalDataFloatsState)
		{
			ReadGeneralDataFloatFile();
		}
		
		// Floats are compared with exact equality, so any difference, however small, triggers a
		// full rewrite of the float file.
		if(m_generalDataFloats[index] == value)
		{
			return;
		}
		
		m_generalDataFloats[index] = value;
		WriteGeneralDataFloatFile();
	}
	
	private bool GetObjectiveCompletionsBoolean(int index)
	{
		if(SaveFileState.Unloaded == m_objectiveCompletionsState)
		{
			ReadObjectiveCompletionsFile();
		}
		
		// The completion array is not padded when read, so its length is whatever the stored file
		// holds.
		return m_objectiveCompletions[index];
	}
	
	private void SetObjectiveCompletionsBoolean(int index, bool value)
	{
		if(SaveFileState.Unloaded == m_objectiveCompletionsState)
		{
			ReadObjectiveCompletionsFile();
		}
		
		if(m_objectiveCompletions[index] == value)
		{
			return;
		}
		
		m_objectiveCompletions[index] = value;
		WriteObjectiveCompletionsFile();
	}

	/// <summary>
	/// Maps the eight ObjectiveId values that support partial progress to float slots 1 to 8. Every
	/// other id returns -1, which both progress accessors check for.
	/// </summary>
	private int GetGeneralDataFloatIndexFromObjectiveId(int objectiveId)
	{
		if(objectiveId == ObjectiveId.THE_FIRST_DAY)
			return GENERAL_DATA_FLOAT_INDEX_OBJECTIVE_PROGRESS_THE_FIRST_DAY;
		if(objectiveId == ObjectiveId.THE_SECOND_DAY)
			return GENERAL_DATA_FLOAT_INDEX_OBJECTIVE_PROGRESS_THE_SECOND_DAY;
		if(objectiveId == ObjectiveId.THE_THIRD_DAY)
			return GENERAL_DATA_FLOAT_INDEX_OBJECTIVE_PROGRESS_THE_THIRD_DAY;
		if(objectiveId == ObjectiveId.THE_FOURTH_DAY)
			return GENERAL_DATA_FLOAT_INDEX_OBJECTIVE_PROGRESS_THE_FOURTH_DAY;
		if(objectiveId == ObjectiveId.TACTICAL_NOVICE)
			return GENERAL_DATA_FLOAT_INDEX_OBJECTIVE_PROGRESS_TACTICAL_NOVICE;
		if(objectiveId == ObjectiveId.TACTICAL_ADEPT)
			return GENERAL_DATA_FLOAT_INDEX_OBJECTIVE_PROGRESS_TACTICAL_ADEPT;
		if(objectiveId == ObjectiveId.TACTICAL_MASTER)
			return GENERAL_DATA_FLOAT_INDEX_OBJECTIVE_PROGRESS_TACTICAL_MASTER;
		if(objectiveId == ObjectiveId.TACTICAL_TITAN)
			return GENERAL_DATA_FLOAT_INDEX_OBJECTIVE_PROGRESS_TACTICAL_TITAN;
		return -1;
	}
	
	private int GetTechUpgradesInt(int index)
	{
		if(SaveFileState.Unloaded == m_techUpgradesState)
		{
			ReadTechUpgradesFile();
		}
		
		// Indices 0 to 19 are the general upgrades and 20 to 79 are the tower tiers in a newly
		// created file.
		return m_techUpgrades[index];
	}
	
	private void SetTechUpgradesInt(int index, int value)
	{
		if(SaveFileState.Unloaded == m_techUpgradesState)
		{
			ReadTechUpgradesFile();
		}
		
		if(m_techUpgrades[index] == value)
		{
			return;
		}
		
		m_techUpgrades[index] = value;
		// Rewrites all 80 entries of the tech file whenever a single value changes.
		WriteTechUpgradesFile();
	}
	
	private int GetGameStatsInt(int index)
	{
		if(SaveFileState.Unloaded == m_gameStatsState)
		{
			ReadGameStatsFile();
		}
		
		// The index is already flattened by GetGameStat; this helper only loads the file and reads
		// the array.
		return m_gameStats[index];
	}
	
	private void SetGameStatsInt(int index, int value)
	{
		if(SaveFileState.Unloaded == m_gameStatsState)
		{
			ReadGameStatsFile();
		}
		
		if(m_gameStats[index] == value)
		{
			return;
		}
		
		m_gameStats[index] = value;
		WriteGameStatsFile();
	}
	
	private int GetGameStat(int levelId, int dayIndex, int statIndex)
	{
		// Index is 20 + levelId * 70 + dayIndex * 10 + statIndex. For example, level 2, day 3,
		// stat 1 gives 20 + 140 + 30 + 1 = 191.
		return GetGameStatsInt(NUM_GENERAL_STATS + levelId * STATS_LEVEL_BLOCK_SIZE + dayIndex * NUM_STATS_PER_DAY + statIndex);
	}
	
	private void SetGameStat(int levelId, int dayIndex, int statIndex, int value)
	{
		// Uses the same formula as GetGameStat, so a value written for a level, day and stat is
		// read back from the same slot.
		SetGameStatsInt(NUM_GENERAL_STATS + levelId * STATS_LEVEL_BLOCK_SIZE + dayIndex * NUM_STATS_PER_DAY + statIndex, value);
	}
	
	private void ReadGeneralDataIntFile()
	{
		// The state is set to Clean right away, so the padding and write-back below run only once
		// per load.
		m_generalDataInts = DataStorage.ReadIntArrayFile(GENERAL_DATA_INT_FILE_NAME);
		m_generalDataIntsState = SaveFileState.Clean;
		
		// A value of -1 means the array read from the file is already long enough and no defaults
		// are applied; otherwise the value is the first slot that needs a default.
		int setOtherValuesStartingIndex = -1;
		if(null == m_generalDataInts)
		{
			// A null result from DataStorage gives a new array with every slot set to its default
			// below.
			m_generalDataInts = new int[GENERAL_DATA_INT_INDEX_MAX + 1];
			setOtherValuesStartingIndex = 0;
		}
		else if(GENERAL_DATA_INT_INDEX_MAX >= m_generalDataInts.Length)
		{
			// A short file is copied into a full-size array, and only the slots past its old
			// length get defaults. For example, a file of 6 ints keeps slots 0 to 5, and slots 6,
			// 7 and 8 become 0, 10 and 0.
			int[] tempGeneralDataInts = new int[GENERAL_DATA_INT_INDEX_MAX + 1];
			for(int i = 0; i < m_generalDataInts.Length; i++)
			{
				tempGeneralDataInts[i] = m_generalDataInts[i];
			}
			setOtherValuesStartingIndex = m_generalDataInts.Length;
			m_generalDataInts = tempGeneralDataInts;
		}
		
		// Each check below applies one slot's default only when that slot is at or after the
		// starting index, so saved values are never overwritten.
		if(setOtherValuesStartingIndex >= 0)
		{
			if(setOtherValuesStartingIndex <= GENERAL_DATA_INT_INDEX_WAVE_SCALING_OFFSET)
			{
				m_generalDataInts[GENERAL_DATA_INT_INDEX_WAVE_SCALING_OFFSET] = 0;
			}
			if(setOtherValuesStartingIndex <= GENERAL_DATA_INT_INDEX_PLAYER_STARTING_LIFE)
			{
				// Default player starting life.
				m_generalDataInts[GENERAL_DATA_INT_INDEX_PLAYER_STARTING_LIFE] = 20;
			}
			if(setOtherValuesStartingIndex <= GENERAL_DATA_INT_INDEX_TECH_POINTS)
			{
				m_generalDataInts[GENERAL_DATA_INT_INDEX_TECH_POINTS] = 0;
			}
			if(setOtherValuesStartingIndex <= GENERAL_DATA_INT_INDEX_COMMANDER_ABILITY_ONE)
			{
				m_generalDataInts[GENERAL_DATA_INT_INDEX_COMMANDER_ABILITY_ONE] = 1;
			}
			if(setOtherValuesStartingIndex <= GENERAL_DATA_INT_INDEX_COMMANDER_ABILITY_TWO)
			{
				m_generalDataInts[GENERAL_DATA_INT_INDEX_COMMANDER_ABILITY_TWO] = 0;
			}
			if(setOtherValuesStartingIndex <= GENERAL_DATA_INT_INDEX_MINOR_LIFE_BOOST_COUNT)
			{
				m_generalDataInts[GENERAL_DATA_INT_INDEX_MINOR_LIFE_BOOST_COUNT] = 0;
			}
			if(setOtherValuesStartingIndex <= GENERAL_DATA_INT_INDEX_MAJOR_LIFE_BOOST_COUNT)
			{
				m_generalDataInts[GENERAL_DATA_INT_INDEX_MAJOR_LIFE_BOOST_COUNT] = 0;
			}
			if(setOtherValuesStartingIndex <= GENERAL_DATA_INT_INDEX_TIME_FREEZE_COUNT)
			{
				// Default time freeze count.
				m_generalDataInts[GENERAL_DATA_INT_INDEX_TIME_FREEZE_COUNT] = 10;
			}
			if(setOtherValuesStartingIndex <= GENERAL_DATA_INT_INDEX_MOST_RECENT_LEVEL_INDEX)
			{
				m_generalDataInts[GENERAL_DATA_INT_INDEX_MOST_RECENT_LEVEL_INDEX] = 0;
			}
			// Saves the new or padded array right away, so the next read finds the full length and
			// skips padding.
			WriteGeneralDataIntFile();
		}
	}
	
	private void WriteGeneralDataIntFile()
	{
		DataStorage.WriteIntArrayFile(GENERAL_DATA_INT_FILE_NAME, m_generalDataInts);
		m_generalDataIntsState = SaveFileState.Clean;
	}
	
	private void ReadGeneralDataFloatFile()
	{
		m_generalDataFloats = DataStorage.ReadFloatArrayFile(GENERAL_DATA_FLOAT_FILE_NAME);
		m_generalDataFloatsState = SaveFileState.Clean;
		
		int setOtherValuesStartingIndex = -1;
		if(null == m_generalDataFloats)
		{
			// Follows the same null, short and long-enough rules as the int file.
			m_generalDataFloats = new float[GENERAL_DATA_FLOAT_INDEX_MAX + 1];
			setOtherValuesStartingIndex = 0;
		}
		else if(GENERAL_DATA_FLOAT_INDEX_MAX >= m_generalDataFloats.Length)
		{
			float[] tempGeneralDataFloats = new float[GENERAL_DATA_FLOAT_INDEX_MAX + 1];
			for(int i = 0; i < m_generalDataFloats.Length; i++)
			{
				tempGeneralDataFloats[i] = m_generalDataFloats[i];
			}
			// For example, a stored file of 5 floats keeps slots 0 to 4, and slots 5 to 8 (the
			// tactical objective progress values) start at 0.
			setOtherValuesStartingIndex = m_generalDataFloats.Length;
			m_generalDataFloats = tempGeneralDataFloats;
		}
		
		if(setOtherValuesStartingIndex >= 0)
		{
			if(setOtherValuesStartingIndex <= GENERAL_DATA_FLOAT_INDEX_DIFFICULTY)
			{
				// Default difficulty.
				m_generalDataFloats[GENERAL_DATA_FLOAT_INDEX_DIFFICULTY] = 0.3f;
			}
			if(setOtherValuesStartingIndex <= GENERAL_DATA_FLOAT_INDEX_OBJECTIVE_PROGRESS_THE_FIRST_DAY)
			{
				m_generalDataFloats[GENERAL_DATA_FLOAT_INDEX_OBJECTIVE_PROGRESS_THE_FIRST_DAY] = 0.0f;
			}
			if(setOtherValuesStartingIndex <= GENERAL_DATA_FLOAT_INDEX_OBJECTIVE_PROGRESS_THE_SECOND_DAY)
			{
				m_generalDataFloats[GENERAL_DATA_FLOAT_INDEX_OBJECTIVE_PROGRESS_THE_SECOND_DAY] = 0.0f;
			}
			if(setOtherValuesStartingIndex <= GENERAL_DATA_FLOAT_INDEX_OBJECTIVE_PROGRESS_THE_THIRD_DAY)
			{
				m_generalDataFloats[GENERAL_DATA_FLOAT_INDEX_OBJECTIVE_PROGRESS_THE_THIRD_DAY] = 0.0f;
			}
			if(setOtherValuesStartingIndex <= GENERAL_DATA_FLOAT_INDEX_OBJECTIVE_PROGRESS_THE_FOURTH_DAY)
			{
				m_generalDataFloats[GENERAL_DATA_FLOAT_INDEX_OBJECTIVE_PROGRESS_THE_FOURTH_DAY] = 0.0f;
			}
			if(setOtherValuesStartingIndex <= GENERAL_DATA_FLOAT_INDEX_OBJECTIVE_PROGRESS_TACTICAL_NOVICE)
			{
				m_generalDataFloats[GENERAL_DATA_FLOAT_INDEX_OBJECTIVE_PROGRESS_TACTICAL_NOVICE] = 0.0f;
			}
			if(setOtherValuesStartingIndex <= GENERAL_DATA_FLOAT_INDEX_OBJECTIVE_PROGRESS_TACTICAL_ADEPT)
			{
				m_generalDataFloats[GENERAL_DATA_FLOAT_INDEX_OBJECTIVE_PROGRESS_TACTICAL_ADEPT] = 0.0f;
			}
			if(setOtherValuesStartingIndex <= GENERAL_DATA_FLOAT_INDEX_OBJECTIVE_PROGRESS_TACTICAL_MASTER)
			{
				m_generalDataFloats[GENERAL_DATA_FLOAT_INDEX_OBJECTIVE_PROGRESS_TACTICAL_MASTER] = 0.0f;
			}
			if(setOtherValuesStartingIndex <= GENERAL_DATA_FLOAT_INDEX_OBJECTIVE_PROGRESS_TACTICAL_TITAN)
			{
				m_generalDataFloats[GENERAL_DATA_FLOAT_INDEX_OBJECTIVE_PROGRESS_TACTICAL_TITAN] = 0.0f;
			}
			// Persists the padded floats so later loads are already full size.
			WriteGeneralDataFloatFile();
		}
	}
	
	private void WriteGeneralDataFloatFile()
	{
		DataStorage.WriteFloatArrayFile(GENERAL_DATA_FLOAT_FILE_NAME, m_generalDataFloats);
		m_generalDataFloatsState = SaveFileState.Clean;
	}
	
	private void ReadGeneralDataBooleanFile()
	{
		m_generalDataBooleans = DataStorage.ReadBooleanArrayFile(GENERAL_DATA_BOOLEAN_FILE_NAME);
		m_generalDataBooleansState = SaveFileState.Clean;
		
		int setOtherValuesStartingIndex = -1;
		if(null == m_generalDataBooleans)
		{
			// Follows the same padding scheme as the int and float files, with 6 slots.
			m_generalDataBooleans = new bool[GENERAL_DATA_BOOLEAN_INDEX_MAX + 1];
			setOtherValuesStartingIndex = 0;
		}
		else if(GENERAL_DATA_BOOLEAN_INDEX_MAX >= m_generalDataBooleans.Length)
		{
			bool[] tempGeneralDataBooleans = new bool[GENERAL_DATA_BOOLEAN_INDEX_MAX + 1];
			for(int i = 0; i < m_generalDataBooleans.Length; i++)
			{
				tempGeneralDataBooleans[i] = m_generalDataBooleans[i];
			}
			setOtherValuesStartingIndex = m_generalDataBooleans.Length;
			m_generalDataBooleans = tempGeneralDataBooleans;
		}
		
		if(setOtherValuesStartingIndex >= 0)
		{
			if(setOtherValuesStartingIndex <= GENERAL_DATA_BOOLEAN_INDEX_MUSIC_ENABLED)
			{
				// Music is on by default.
				m_generalDataBooleans[GENERAL_DATA_BOOLEAN_INDEX_MUSIC_ENABLED] = true;
			}
			if(setOtherValuesStartingIndex <= GENERAL_DATA_BOOLEAN_INDEX_SOUND_ENABLED)
			{
				m_generalDataBooleans[GENERAL_DATA_BOOLEAN_INDEX_SOUND_ENABLED] = true;
			}
			if(setOtherValuesStartingIndex <= GENERAL_DATA_BOOLEAN_INDEX_ADS_REMOVED)
			{
				m_generalDataBooleans[GENERAL_DATA_BOOLEAN_INDEX_ADS_REMOVED] = false;
			}
			if(setOtherValuesStartingIndex <= GENERAL_DATA_BOOLEAN_INDEX_FACEBOOK_POINTS_GIVEN)
			{
				m_generalDataBooleans[GENERAL_DATA_BOOLEAN_INDEX_FACEBOOK_POINTS_GIVEN] = false;
			}
			if(setOtherValuesStartingIndex <= GENERAL_DATA_BOOLEAN_INDEX_TWITTER_POINTS_GIVEN)
			{
				m_generalDataBooleans[GENERAL_DATA_BOOLEAN_INDEX_TWITTER_POINTS_GIVEN] = false;
			}
			if(setOtherValuesStartingIndex <= GENERAL_DATA_BOOLEAN_INDEX_MENU_MUSIC_ENABLED)
			{
				// Menu music is on by default.
				m_generalDataBooleans[GENERAL_DATA_BOOLEAN_INDEX_MENU_MUSIC_ENABLED] = true;
			}
			// Saves the new or padded flags right away.
			WriteGeneralDataBooleanFile();
		}
	}
	
	private void WriteGeneralDataBooleanFile()
	{
		DataStorage.WriteBooleanArrayFile(GENERAL_DATA_BOOLEAN_FILE_NAME, m_generalDataBooleans);
		m_generalDataBooleansState = SaveFileState.Clean;
	}
	
	private void ReadObjectiveCompletionsFile()
	{
		m_objectiveCompletions = DataStorage.ReadBooleanArrayFile(OBJECTIVE_COMPLETIONS_FILE_NAME);
		m_objectiveCompletionsState = SaveFileState.Clean;
		
		// A null result creates 100 false entries and saves them. A non-null result is kept at
		// whatever length it was read, without padding.
		if(null == m_objectiveCompletions)
		{
			m_objectiveCompletions = new bool[NUM_OBJECTIVES];
			for(int i = 0; i < NUM_OBJECTIVES; i++)
			{
				m_objectiveCompletions[i] = false;
			}
			// Saving right away means later loads find the file.
			WriteObjectiveCompletionsFile();
		}
	}
	
	private void WriteObjectiveCompletionsFile()
	{
		DataStorage.WriteBooleanArrayFile(OBJECTIVE_COMPLETIONS_FILE_NAME, m_objectiveCompletions);
		m_objectiveCompletionsState = SaveFileState.Clean;
	}
	
	private void ReadTechUpgradesFile()
	{
		m_techUpgrades = DataStorage.ReadIntArrayFile(TECH_UPGRADES_FILE_NAME);
		m_techUpgradesState = SaveFileState.Clean;
		
		if(null == m_techUpgrades)
		{
			// 20 general slots plus 12 towers times 5 tiers gives 80 entries, all starting at 0,
			// meaning locked or level 0.
			int arraySize = NUM_GENERAL_TECH_UPGRADES + NUM_TOWERS * NUM_TECH_UPGRADES_PER_TOWER;
			m_techUpgrades = new int[arraySize];
			for(int i = 0; i < arraySize; i++)
			{
				m_techUpgrades[i] = 0;
			}
			// Saves the zeroed array right away; like the completion file, a non-null result is
			// used at the length it was read.
			WriteTechUpgradesFile();
		}
	}
	
	private void WriteTechUpgradesFile()
	{
		DataStorage.WriteIntArrayFile(TECH_UPGRADES_FILE_NAME, m_techUpgrades);
		m_techUpgradesState = SaveFileState.Clean;
	}
	
	private void ReadGameStatsFile()
	{
		m_gameStats = DataStorage.ReadIntArrayFile(GAME_STATS_FILE_NAME);
		m_gameStatsState = SaveFileState.Clean;
		
		if(null == m_gameStats)
		{
			// 20 + 32 * 7 * 10 = 2260 zeroed stats, matching the range the GetGameStat index
			// formula can reach for levels 0 to 31 and days 0 to 6.
			int arraySize = NUM_GENERAL_STATS + NUM_LEVELS * NUM_DAYS * NUM_STATS_PER_DAY;
			m_gameStats = new int[arraySize];
			for(int i = 0; i < arraySize; i++)
			{
				m_gameStats[i] = 0;
			}
			// Saves the zeroed stats file right away, so later loads read it from disk.
			WriteGameStatsFile();
		}
	}
	
	private void WriteGameStatsFile()
	{
		// Writes all 2260 entries on every stat change, then marks the array Clean.
		DataStorage.WriteIntArrayFile(GAME_STATS_FILE_NAME, m_gameStats);
		m_gameStatsState = SaveFileState.Clean;
	}
}
