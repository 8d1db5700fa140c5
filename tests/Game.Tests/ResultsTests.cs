/*
 * Plays or judges whole levels and checks what the results write into PersistentData: wins,
 * losses, best life, high score, tech points and objective completion or progress. ResultsTests
 * drive real levels through Level and Host. ObjectiveRuleTests set GameControl counters by hand
 * and call EvaluateObjectives directly, so each objective rule is checked without any play. Both
 * read their results back from the PersistentData singleton, keyed by level id and day index.
 */
using System;
using UnityEngine;
using Xunit;

public class ResultsTests
{
	[Fact]
	public void AWonLevelIsRecordedWithItsObjectivesAndDamageReport()
	{
		var level = Level.Start();
		PersistentData data = PersistentData.GetInstance();
		// Results are stored under the level picked here. Converting id 4 to its list index is
		// what lets the later reads with level id 4 and day index 2 find them.
		data.SetMostRecentLevelIndex(PersistentData.LevelIdToLevelListIndex(4));
		data.SetDayIndex(2);
		Level.Build(4, 7, "CategoryGuns", "Gun");
		Level.Build(2, 6, "CategoryGuns", "Gun");
		// The level runs briefly before Play is pressed, then for 60 simulated seconds, after
		// which the asserts expect it to be won.
		Host.Run(0.2f);
		Host.Press("PlayButton");
		// Level.Output collects what is written while the level plays, and the damage report lines
		// are checked in it below.
		string output = Level.Output(() => Host.Run(60));
		GameControl gc = level.GameControl;
		Assert.True(gc.m_levelWon);

		Assert.Equal((int)gc.m_score, data.GetHighScore(4, 2));
		Assert.Equal(gc.m_lives, data.GetBestLifeTotal(4, 2));
		Assert.Equal(1, data.GetNumWins(4, 2));
		Assert.Equal(0, data.GetNumLosses(4, 2));
		Assert.Equal((int)gc.m_techPointsEarned, data.GetTechPoints());
		Assert.True(data.GetTechPoints() > 0);
		Assert.True(data.GetObjectiveCompletion(ObjectiveId.NO_RESALE));
		Assert.True(data.GetObjectiveCompletion(ObjectiveId.KEEP_IT_SIMPLE));
		Assert.True(data.GetObjectiveCompletion(ObjectiveId.THE_BASICS));
		Assert.True(data.GetObjectiveCompletion(ObjectiveId.FOUR_FOR_FOUR));
		Assert.False(data.GetObjectiveCompletion(ObjectiveId.HOSPITALITY));
		// One win on day index 2 is expected to give THE_SECOND_DAY a progress of 0.1, compared to
		// three decimal places.
		Assert.Equal(0.1f, data.GetObjectiveProgress(ObjectiveId.THE_SECOND_DAY), 3);
		Assert.Contains("#0: Gun Tower.  Total: ", output);
		// The report must list the first Gun tower with a total other than zero, meaning it dealt
		// damage.
		Assert.DoesNotContain("#0: Gun Tower.  Total: 0 ", output);
	}

	[Fact]
	public void TheSameTowersHoldOffFewerCreepsOnALaterDay()
	{
		var lives = new int[2];
		var scores = new float[2];
		for (int i = 0; i < 2; i++)
		{
			// The first pass uses day index 0 and the second uses 4. The same two Gun towers are
			// built each time, so only the day differs between the runs.
			GameControl gc = Level.Start(before: data => data.SetDayIndex(4 * i)).GameControl;
			Level.Build(4, 7, "CategoryGuns", "Gun");
			Level.Build(2, 6, "CategoryGuns", "Gun");
			Host.Press("PlayButton");
			Host.Run(60);
			Assert.Equal(GameState.Ended, gc.m_gameState);
			lives[i] = gc.m_lives;
			scores[i] = gc.m_score;
		}
		// The later day must cost lives and score, which shows its waves are harder against the
		// same defence.
		Assert.True(lives[1] < lives[0]);
		Assert.True(scores[1] < scores[0]);
	}

	[Fact]
	public void ALostEndlessLevelCountsTheLossButKeepsNoBestLife()
	{
		// With a starting life of 2 in endless mode, the invaders are expected to end the run
		// within 20 seconds.
		Level.Start(before: saved => { saved.SetPlayerStartingLife(2); saved.SetEndlessMode(true); saved.SetDayIndex(4); }, seconds: 0.1f);
		PersistentData data = PersistentData.GetInstance();
		Host.Press("PlayButton");
		Host.Run(20);
		Assert.Equal(GameState.Ended, Scenes.Current.GameControl.m_gameState);
		int levelId = PersistentData.LevelListIndexToLevelId(data.GetMostRecentLevelIndex());
		// The loss is read under day index 5 even though day index 4 was set, and no best life is
		// kept for it.
		Assert.Equal(1, data.GetNumLosses(levelId, 5));
		Assert.Equal(0, data.GetNumWins(levelId, 5));
		Assert.Equal(0, data.GetBestLifeTotal(levelId, 5));
	}
}

public class ObjectiveRuleTests
{
	/// <summary>
	/// Starts a fresh level and lets setup set the GameControl counters. It then calls
	/// EvaluateObjectives with won, so the rules are judged without play, and the outcome lands in
	/// PersistentData, where Done reads it.
	/// </summary>
	static GameControl Judge(Action<GameControl> setup, bool won = true)
	{
		var level = Level.Start();
		setup(level.GameControl);
		level.GameControl.EvaluateObjectives(won);
		return level.GameControl;
	}

	static bool Done(int id) { return PersistentData.GetInstance().GetObjectiveCompletion(id); }

	[Fact]
	public void LifeAndCashLeftCountOnlyOnAWin()
	{
		Judge(gc => { gc.m_lives = 20; gc.m_availableResources = 6250; });
		Assert.True(Done(ObjectiveId.UNTOUCHABLE));
		Assert.False(Done(ObjectiveId.CLOSE_CALL));
		Assert.True(Done(ObjectiveId.SPARE_CHANGE) && Done(ObjectiveId.MADE_OF_MONEY));
		Assert.False(Done(ObjectiveId.RAINMAKER));
		// The loss with 1 life and 20000 resources completes neither CLOSE_CALL nor RAINMAKER. The
		// win just after it, with 1 life, does complete CLOSE_CALL, so the loss alone kept it
		// open.
		Judge(gc => { gc.m_lives = 1; gc.m_availableResources = 20000; }, false);
		Assert.False(Done(ObjectiveId.CLOSE_CALL) || Done(ObjectiveId.RAINMAKER));
		Judge(gc => gc.m_lives = 1);
		Assert.True(Done(ObjectiveId.CLOSE_CALL));
	}

	[Fact]
	public void TowerCountsUpgradesSalesAndTypesFollowWhatWasBuilt()
	{
		Judge(gc => { gc.m_towersBuilt = 9; gc.m_towersUpgraded = 1; gc.m_towerTypesBuilt.Add(TowerType.Holding); });
		Assert.True(Done(ObjectiveId.COMMANDERS_DOZEN));
		Assert.False(Done(ObjectiveId.EIGHT_IS_ENOUGH) || Done(ObjectiveId.KEEP_IT_SIMPLE));
		Assert.True(Done(ObjectiveId.HOLD_PLEASE) && Done(ObjectiveId.NO_RESALE));
		Assert.False(Done(ObjectiveId.FASTER_FORWARD) || Done(ObjectiveId.THE_BASICS));
		// NO_RESALE was done after the first call but reads false after this one, so a completion
		// from one Judge does not carry into the next.
		Judge(gc => { gc.m_towersSold = 1; gc.m_towerTypesBuilt.Add(TowerType.Gun); gc.m_towerTypesBuilt.Add(TowerType.Reaping); });
		Assert.False(Done(ObjectiveId.NO_RESALE) || Done(ObjectiveId.RAMPANT_REAPING) || Done(ObjectiveId.THE_BASICS));
		Assert.True(Done(ObjectiveId.FASTER_FORWARD));
		Assert.False(Done(ObjectiveId.TO_THE_LIMIT));
	}

	[Fact]
	public void PathAbilitiesScoreAndEndlessWavesAreJudged()
	{
		Judge(gc => { gc.m_pathAltered = true; gc.m_abilitiesUsed = 1; gc.m_score = 5000000; });
		Assert.False(Done(ObjectiveId.HOSPITALITY) || Done(ObjectiveId.NOTHING_SPECIAL) || Done(ObjectiveId.HALL_OF_FAMER));
		Assert.True(Done(ObjectiveId.CAPABLE_COMMANDER) && Done(ObjectiveId.STAR_PLAYER));
		// Endless mode is switched on inside setup, before EvaluateObjectives runs. A loss at wave
		// index 100 still completes THE_ENDLESS_DAY, while the higher score does not complete
		// HALL_OF_FAMER.
		Judge(gc => { PersistentData.GetInstance().SetEndlessMode(true); gc.m_score = 9000000; gc.m_currentWaveIndex = 100; }, false);
		Assert.True(Done(ObjectiveId.THE_ENDLESS_DAY));
		Assert.False(Done(ObjectiveId.HALL_OF_FAMER));
	}

	[Fact]
	public void DayAndTacticalObjectivesCountMapsOverEveryLevel()
	{
		Judge(gc =>
		{
			PersistentData data = PersistentData.GetInstance();
			// Level ids 0 to 9 each get a win record on day index 1, which makes THE_FIRST_DAY
			// complete with progress 1.
			for (int levelId = 0; levelId < 10; levelId++) data.SetNumWins(levelId, 1, 1);
			for (int levelId = 0; levelId < 4; levelId++) data.SetNumBossesKilled(levelId, 3, 5);
			// Four maps get 5 bosses on day index 3 and level 5 gets only 4. TACTICAL_MASTER is
			// then expected at a progress of 0.4 and still open.
			data.SetNumBossesKilled(5, 3, 4);
		});
		PersistentData pd = PersistentData.GetInstance();
		Assert.True(Done(ObjectiveId.THE_FIRST_DAY));
		Assert.Equal(1, pd.GetObjectiveProgress(ObjectiveId.THE_FIRST_DAY));
		Assert.False(Done(ObjectiveId.THE_SECOND_DAY));
		Assert.Equal(0.4f, pd.GetObjectiveProgress(ObjectiveId.TACTICAL_MASTER), 3);
		Assert.False(Done(ObjectiveId.TACTICAL_MASTER));
	}
}
