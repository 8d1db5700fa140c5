/*
 * Walks the menus from the boot scene: choosing level, day and abilities, entering the level and
 * returning, then the objectives list, music and sound options, difficulty fields, life boosts,
 * day unlocking and ability slots. StartMenu boots for 0.3 seconds and requires the menu scene to
 * be loaded. Tests call Save.NextRun before reading PersistentData to check that a choice was
 * kept.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests
{
	static void StartMenu()
	{
		Level.Start(Scenes.Boot, seconds: 0.3f);
		Assert.Equal(Scenes.Menu, Application.loadedLevel);
	}

	static string Text(string name) { return Host.Find(name).GetComponent<SpriteText>().Text; }

	[Fact]
	public void TheMenuLeadsThroughLevelDayAndAbilitiesIntoTheLevelAndBack()
	{
		StartMenu();
		Assert.True(Host.Press("PlayButton"));
		// After Play the main section is left, so the options button can no longer be found.
		Assert.Null(Host.Find("OptionsButton"));
		Assert.True(Host.Press("Level1Button"));
		Assert.Equal(1, PersistentData.GetInstance().GetMostRecentLevelIndex());
		Assert.Equal("Tutorial: The Basics", Text("LevelName"));
		Assert.True(Host.Press("Day1Button"));
		Assert.Equal(1, PersistentData.GetInstance().GetDayIndex());
		Assert.True(Host.Press("DifficultyPlayButton"));
		Assert.True(Host.Press("BombButton"));
		Assert.Equal((int)CommanderAbilityType.None, PersistentData.GetInstance().GetCommanderAbilityOne());
		Assert.True(Host.Press("BombButton"));
		Assert.True(Host.Press("AbilityPlayButton"));
		Host.Run(0.3f);
		Assert.Equal(Scenes.Tutorial1, Application.loadedLevel);
		Assert.NotNull(GameControl.GetGameControlInstance());
		Assert.True(Host.Press("MainMenuButton"));
		Host.Run(0.3f);
		Assert.Equal(Scenes.Menu, Application.loadedLevel);
		// Returning from the level reopens the difficulty section on the day chosen before.
		Assert.Equal(MainMenuSection.DifficultySelect, Scenes.CurrentMenu.m_activeSection);
		Assert.Equal("Day 1: The Invasion (Medium)", Text("DayName"));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void TheObjectivesScreenListsEveryObjectiveWithItsState()
	{
		StartMenu();
		PersistentData.GetInstance().SetObjectiveCompletion(ObjectiveId.CLOSE_CALL, true);
		PersistentData.GetInstance().SetObjectiveProgress(ObjectiveId.THE_THIRD_DAY, 0.456f);
		Assert.True(Host.Press("ObjectivesButton"));
		Host.Run(0.1f);
		UIScrollList list = Scenes.CurrentMenu.m_objectivesMenu.m_objectivesList;
		// All 30 objectives are listed; Close Call shows only its complete icon, and The Fourth
		// Day, with no progress set, hides its progress label.
		Assert.Equal(30, list.Count);
		var items = Enumerable.Range(0, list.Count).Select(i => list.GetItem(i).gameObject.GetComponent<ObjectiveListItem>()).ToList();
		ObjectiveListItem closeCall = items.Single(i => i.m_titleLabel.Text == "Close Call");
		Assert.True(closeCall.m_isComplete && closeCall.m_completeIcon.gameObject.active && !closeCall.m_incompleteIcon.gameObject.active);
		// Progress 0.456 shows as 45%, not 46%, so the percentage is cut off rather than rounded.
		Assert.Equal("45%", items.Single(i => i.m_titleLabel.Text == "The Third Day").m_progressLabel.Text);
		Assert.False(items.Single(i => i.m_titleLabel.Text == "The Fourth Day").m_progressLabel.gameObject.active);
		Assert.True(Host.Press("ScrollDownButton"));
		// After scrolling down, the scroll-up button exists.
		Assert.True(Host.Find("ScrollUpButton") != null);
		Assert.True(Host.Press("ObjectivesBackButton"));
		Assert.NotNull(Host.Find("OptionsButton"));
	}

	[Fact]
	public void OptionsSwitchMusicAndSoundAndTheChoiceIsSaved()
	{
		StartMenu();
		Assert.True(Host.Press("OptionsButton"));
		Assert.True(Host.Press("MusicToggle"));
		Assert.True(Host.Press("SoundToggle"));
		// The audio manager turns music off right away; after Save.NextRun both choices read back
		// as off, and the reloaded menu shows the music toggle in state 1.
		Assert.False(Scenes.CurrentMenu.m_audioManager.IsMusicEnabled());
		Save.NextRun();
		Assert.False(PersistentData.GetInstance().GetMusicEnabled());
		Assert.False(PersistentData.GetInstance().GetSoundEnabled());
		Host.LoadScene(Scenes.Menu);
		Host.Run(0.1f);
		Assert.Equal(1, Scenes.CurrentMenu.m_optionsBox.m_musicToggleButton.StateNum);
		Assert.True(Host.Press("OptionsButton"));
		Assert.True(Host.Press("MusicToggle"));
		// Toggling music again saves it as on.
		Assert.True(PersistentData.GetInstance().GetMusicEnabled());
	}

	[Fact]
	public void DifficultyFieldsAreCommittedAndReadBack()
	{
		StartMenu();
		Host.Press("PlayButton");
		Host.Press("Level0Button");
		Host.Run(0.1f);
		// The life field starts at 20, offset 3 and life 35 are saved, and the difficulty reads
		// 0.3 after the non-numeric scaling text.
		Assert.Equal("20", Host.Find("PlayerLifeField").GetComponent<UITextField>().Text);
		Assert.True(Host.TypeText("WaveOffsetField", "3"));
		Assert.True(Host.TypeText("PlayerLifeField", "35"));
		Assert.True(Host.TypeText("WaveScalingField", "not a number"));
		Save.NextRun();
		Assert.Equal(3, PersistentData.GetInstance().GetWaveScalingOffset());
		Assert.Equal(35, PersistentData.GetInstance().GetPlayerStartingLife());
		Assert.Equal(0.3f, PersistentData.GetInstance().GetDifficultyLevel(), 3);
	}

	[Fact]
	public void ChoosingOneLifeBoostAfterTheOtherLeavesOneBoostUsed()
	{
		StartMenu();
		PersistentData data = PersistentData.GetInstance();
		data.SetMinorLifeBoostCount(1);
		data.SetMajorLifeBoostCount(1);
		Host.Press("PlayButton");
		Host.Press("Level0Button");
		Host.Press("DifficultyPlayButton");
		// Only one boost can be used at a time: choosing minor after major marks only minor as
		// used, and choosing major again moves the mark back.
		Assert.True(Host.Press("MajorBoostButton"));
		Assert.True(Host.Press("MinorBoostButton"));
		Assert.False(data.GetMajorLifeBoostUsed());
		Assert.True(data.GetMinorLifeBoostUsed());
		Assert.True(Host.Press("MajorBoostButton"));
		Assert.True(data.GetMajorLifeBoostUsed());
		Assert.False(data.GetMinorLifeBoostUsed());
		Host.Press("AbilityPlayButton");
		Host.Run(0.2f);
		// The level starts with 30 lives, and only the major count drops, from 1 to 0, so only the
		// boost that was used is spent.
		Assert.Equal(30, GameControl.GetGameControlInstance().m_lives);
		Assert.Equal(1, data.GetMinorLifeBoostCount());
		Assert.Equal(0, data.GetMajorLifeBoostCount());
	}
}

public class MenuRuleTests
{
	[Fact]
	public void DaysUnlockWhenThePreviousDayIsWonAndStatsFollowTheDay()
	{
		int levelId = PersistentData.LevelListIndexToLevelId(0);
		Level.Start(Scenes.Boot, saved =>
		{
			// One win is stored for day index 2 and stats for index 3, which is the day then
			// picked and shown; index 5 gets only a high score.
			saved.SetNumWins(levelId, 2, 1);
			saved.SetHighScore(levelId, 3, 1234);
			saved.SetNumBossesKilled(levelId, 3, 4);
			saved.SetBestLifeTotal(levelId, 3, 17);
			saved.SetHighScore(levelId, 5, 999);
		}, 0.3f);
		PersistentData data = PersistentData.GetInstance();
		Host.Press("PlayButton");
		Host.Press("Level0Button");
		// With nothing chosen before, the day after the last one won is picked.
		Assert.Equal("Day 3: The Eye of the Storm (Expert)", Host.Find("DayName").GetComponent<SpriteText>().Text);
		Assert.Equal("High Score: 1234\nTitans Defeated: 4 / 5\nBest Life Total: 17", Host.Find("DayStats").GetComponent<SpriteText>().Text);
		DifficultyButton[] days = Scenes.CurrentMenu.m_difficultySelectMenu.m_difficultyButtons;
		// Day 3 is open because day 2 was won; day 2 stays locked while day 1 is not won.
		Assert.True(days[0].m_button.controlIsEnabled && days[1].m_button.controlIsEnabled && days[3].m_button.controlIsEnabled);
		Assert.False(days[2].m_button.controlIsEnabled || days[4].m_button.controlIsEnabled || days[5].m_button.controlIsEnabled);
		// A win on day index 4 enables the last button, and Day5Button turns on endless mode at
		// day index 4, whose stats show no titan total and no life line.
		data.SetNumWins(levelId, 4, 1);
		Assert.True(Host.Press("Day1Button"));
		Assert.True(days[5].m_button.controlIsEnabled);
		Assert.True(Host.Press("Day5Button"));
		Assert.True(data.GetEndlessMode());
		Assert.Equal(4, data.GetDayIndex());
		Assert.Equal("High Score: 999\nTitans Defeated: 0", Host.Find("DayStats").GetComponent<SpriteText>().Text);
	}

	[Fact]
	public void LockedAbilitiesAreDisabledAndTwoChosenAbilitiesFillTheSlots()
	{
		Level.Start(Scenes.Boot, saved =>
		{
			// The saved ability one is EnergyBall, which is still locked, while MiniFreeze is
			// unlocked; on the ability screen slot one reads None and the energy ball button
			// cannot be pressed.
			saved.SetCommanderAbilityOne((int)CommanderAbilityType.EnergyBall);
			saved.SetCommanderMiniFreezeUnlocked(true);
		}, 0.3f);
		PersistentData data = PersistentData.GetInstance();
		Host.Press("PlayButton");
		Host.Press("Level0Button");
		Host.Press("DifficultyPlayButton");
		Assert.Equal((int)CommanderAbilityType.None, data.GetCommanderAbilityOne());
		Assert.False(Host.Press("EnergyBallButton"));
		Assert.True(Host.Find("EnergyBallLock") != null);
		Assert.True(Host.Press("BombButton"));
		Assert.True(Host.Press("MiniFreezeButton"));
		Assert.Equal((int)CommanderAbilityType.BombDrop, data.GetCommanderAbilityOne());
		Assert.Equal((int)CommanderAbilityType.MiniFreeze, data.GetCommanderAbilityTwo());
		// With both slots filled, a third ability cannot be pressed, and pressing Bomb again
		// clears slot one.
		Assert.False(Host.Press("ResourceBonusButton"));
		Assert.True(Host.Press("BombButton"));
		Assert.Equal((int)CommanderAbilityType.None, data.GetCommanderAbilityOne());
	}
}
