/*
 * Drives the day-selection screen for the level most recently chosen in the level list. On display
 * it restores the stored day for that level, or derives one from past wins, writes the day index
 * and endless flag to PersistentData, and then recolors every day button and refreshes the label
 * and stats. Index 0 to 4 are the story days and index 5 is endless mode. Play hides this screen
 * and opens ability select.
 */
using System;
using UnityEngine;

[Serializable]
public class DifficultySelectMenu : MonoBehaviour
{
	public MainMenu m_mainMenu;
	public LevelList m_levelsList;
	public AbilitySelectMenu m_abilitySelectMenu;
	public SpriteText m_levelLabel;
	public SpriteText m_difficultyLabel;
	public DifficultyButton[] m_difficultyButtons;
	public SpriteText m_statsText;
	public UIButton m_playButton;
	
	/// <summary>
	/// Indexed directly by m_difficultyIndex, so the order must match the buttons and the 0 to 5
	/// index range.
	/// </summary>
	[NonSerialized]
	public static string[] s_difficultyLabels =
	{
		"Prologue: The Scouting Party (Beginner)",
		"Day 1: The Invasion (Medium)",
		"Day 2: The Onslaught (Hard)",
		"Day 3: The Eye of the Storm (Expert)",
		"Day 4: The Reckoning (Insane)",
		"Epilogue: Endless Waves",
	};
	
	private int m_difficultyIndex;
	private int m_levelId;
	
	public virtual void DisplayDifficultySelect()
	{
		m_mainMenu.m_activeSection = MainMenuSection.DifficultySelect;
	
		// Restore the last selected day, or pick the day after the latest one won
		PersistentData persistentData = PersistentData.GetInstance();
		int levelListIndex = persistentData.GetMostRecentLevelIndex();
		m_levelId = PersistentData.LevelListIndexToLevelId(levelListIndex);
		// A result of -1 means no day has been stored yet for this level.
		m_difficultyIndex = persistentData.GetLastDayIndexForLevelId(m_levelId);
		
		if (-1 == m_difficultyIndex)
		{
			// Scans from day 4 down and picks the day after the highest one with a win. Wins on
			// day 2 but not above it give index 3, a win on day 4 gives 5 (endless), and no wins
			// leave -1, which becomes 0 below.
			for (int i = 4; i >= 0; --i)
			{
				if (persistentData.GetNumWins(m_levelId, i) != 0)
				{
					m_difficultyIndex = i + 1;
					break;
				}
			}
			
			if (-1 == m_difficultyIndex)
				m_difficultyIndex = 0;
			
			// Storing the derived index lets the next visit take the restore path directly.
			persistentData.SetLastDayIndexForLevelId(m_levelId, m_difficultyIndex);
		}
		
		// We can't select an index past the last day index, use the last if necessary
		persistentData.SetDayIndex(m_difficultyIndex <= 4 ? 
			m_difficultyIndex : 4);
		// Endless mode is stored as day index 4 plus the endless flag.
		persistentData.SetEndlessMode(5 == m_difficultyIndex);
	
		// Display object
		gameObject.SetActiveRecursively(true);
	
		// Make the bottom not visible since we don't need the image there
		m_mainMenu.m_bottomDecoration.active = false;
	
		// Display level name
		m_levelLabel.Text = m_levelsList.m_levels[levelListIndex].m_name;
	
		// Depends on m_levelId and m_difficultyIndex, which are set above.
		UpdateSelectedDay();
	}
	
	public virtual void HideDifficultySelect()
	{
		// Make the menu items not visible
		gameObject.SetActiveRecursively(false);
	}
	
	public virtual void BackToLevelsMenu()
	{
		HideDifficultySelect();
		m_mainMenu.DisplayLevelsMenu();
	}
	
	/// <summary>
	/// Expects 0 to 5; a larger index is clamped for the day index but would go past the end of
	/// s_difficultyLabels in UpdateSelectedDay.
	/// </summary>
	public virtual void SetDifficultyIndex(int index)
	{
		m_difficultyIndex = index;
		
		// Update persistent data
		PersistentData.GetInstance().SetDayIndex(index <= 4 ? 
			index : 4);
		PersistentData.GetInstance().SetEndlessMode(index > 4);
		PersistentData.GetInstance().SetLastDayIndexForLevelId(m_levelId, m_difficultyIndex);
	
		UpdateSelectedDay();
	}
	
	/// <summary>
	/// One parameterless handler per button, each passing its fixed index.
	/// </summary>
	public virtual void SelectPrologue() { SetDifficultyIndex(0);	}
	public virtual void SelectDayOne() { SetDifficultyIndex(1);	}
	public virtual void SelectDayTwo() { SetDifficultyIndex(2);	}
	public virtual void SelectDayThree() { SetDifficultyIndex(3);	}
	public virtual void SelectDayFour() { SetDifficultyIndex(4);	}
	public virtual void SelectEndless() { SetDifficultyIndex(5);	}

	public virtual void UpdateSelectedDay()
	{
		PersistentData persistentData = PersistentData.GetInstance();
		
		// Button i stands for difficulty index i. The first two are always unlocked, and any other
		// button needs a win on the day before it, so endless needs a win on day 4. The selected
		// entry is shown as selected even if it would otherwise be locked.
		for (int i = 0; i < m_difficultyButtons.Length; ++i)
		{
			LevelState state;
			if (i == m_difficultyIndex)
				state = LevelState.Selected;
			else if (i < 2 || persistentData.GetNumWins(m_levelId, i - 1) != 0)
				state = LevelState.Unlocked;
			else
				state = LevelState.Locked;
				
			Color color = new Color();
			switch (state)
			{
				case LevelState.Unlocked:
					color = HUD.s_enabledColor;
					m_difficultyButtons[i].m_button.controlIsEnabled = true;
					break;
				case LevelState.Selected:
					color = HUD.s_activatedColor;
					m_difficultyButtons[i].m_button.controlIsEnabled = true;
					break;
				case LevelState.Locked:
					color = HUD.s_disabledColor;		
					m_difficultyButtons[i].m_button.controlIsEnabled = false;	
					break;
			}
			m_difficultyButtons[i].m_button.SetColor(color);
			if (null != m_difficultyButtons[i].m_text)
				m_difficultyButtons[i].m_text.SetColor(color);
			if (null != m_difficultyButtons[i].m_symbol)
				m_difficultyButtons[i].m_symbol.SetColor(color);	
		}

		// In endless mode the titan count gets no " / 5" suffix, because that suffix is added
		// together with the best life line.
		m_difficultyLabel.Text = s_difficultyLabels[m_difficultyIndex];
		
		// Display day stats
		m_statsText.Text = ("High Score: " + persistentData.GetHighScore(m_levelId, m_difficultyIndex))
			+ "\nTitans Defeated: " + persistentData.GetNumBossesKilled(m_levelId, m_difficultyIndex);
		// Best Life Total isn't tracked on the epilogue
		if (m_difficultyIndex < 5)
			m_statsText.Text += " / 5\nBest Life Total: " + persistentData.GetBestLifeTotal(m_levelId, m_difficultyIndex);

	}
	
	/// <summary>
	/// Hides this screen before showing the ability select screen.
	/// </summary>
	public virtual void PlayButton() 
	{		
		HideDifficultySelect();
		
		// Jump to ability select
		m_abilitySelectMenu.DisplayAbilitySelect();
	}	
	
	// Main function for UnityScript conversion, do not use directly!
	public virtual void Main()
	{
	}	
}
