using System;
using UnityEngine;

/// <summary>
/// The levels screen of the main menu: a button per map; picking one remembers it and opens the
/// difficulty select. RunLevel loads the chosen map's scene.
/// </summary>
[Serializable]
public class LevelList : MonoBehaviour
{
	public MainMenu m_mainMenu;
	public DifficultySelectMenu m_difficultySelectMenu;
	public LevelListItem[] m_levels;
	public UIButton m_backButton;

	public virtual void Awake()
	{
		for (int i = 0; i < m_levels.Length; i++)
		{
			int listIndex = i;
			m_levels[i].m_button.AddValueChangedDelegate(delegate(IUIObject button) { SelectLevel(listIndex); });
		}
	}

	public virtual void DisplayLevelList()
	{
		m_mainMenu.m_activeSection = MainMenuSection.Levels;
		gameObject.SetActiveRecursively(true);
	}

	public virtual void HideLevelList()
	{
		gameObject.SetActiveRecursively(false);
	}

	public virtual void SelectLevel(int listIndex)
	{
		PersistentData.GetInstance().SetMostRecentLevelIndex(listIndex);
		HideLevelList();
		m_difficultySelectMenu.DisplayDifficultySelect();
	}

	public virtual void BackButton()
	{
		HideLevelList();
		m_mainMenu.DisplayMainMenu();
	}

	/// <summary>
	/// Remembers the scene being loaded, and that the menu reopens on the difficulty select when
	/// the level is left, then loads the chosen map.
	/// </summary>
	public virtual void RunLevel()
	{
		PersistentData persistentData = PersistentData.GetInstance();
		LevelListItem level = m_levels[persistentData.GetMostRecentLevelIndex()];
		persistentData.SetSceneIndexToLoad(level.m_sceneIndex);
		persistentData.SetMainMenuSectionToLoad(MainMenuSection.DifficultySelect);
		Application.LoadLevel(level.m_sceneIndex);
	}
}
