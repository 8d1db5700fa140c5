using System;
using UnityEngine;

/// <summary>
/// The main menu scene: the title screen with its play, objectives, options and store buttons, and
/// the screens it leads to. It opens on the section PersistentData says, so leaving a level comes back
/// to the difficulty select.
/// </summary>
[Serializable]
public class MainMenu : MonoBehaviour
{
	public GameObject m_titleScreen;
	public GameObject m_bottomDecoration;
	public LevelList m_levelList;
	public DifficultySelectMenu m_difficultySelectMenu;
	public AbilitySelectMenu m_abilitySelectMenu;
	public ObjectivesMenu m_objectivesMenu;
	public OptionsBox m_optionsBox;
	public AudioManager m_audioManager;
	public int m_techShopSceneIndex;
	[HideInInspector] public MainMenuSection m_activeSection = MainMenuSection.Title;

	public virtual void Start()
	{
		PersistentData persistentData = PersistentData.GetInstance();
		m_audioManager.Init();
		m_optionsBox.m_musicToggleButton.SetToggleState(persistentData.GetMusicEnabled() ? 0 : 1);
		m_optionsBox.m_soundToggleButton.SetToggleState(persistentData.GetSoundEnabled() ? 0 : 1);
		m_optionsBox.gameObject.SetActiveRecursively(false);
		m_levelList.HideLevelList();
		m_difficultySelectMenu.HideDifficultySelect();
		m_abilitySelectMenu.HideAbilitySelect();
		m_objectivesMenu.gameObject.SetActiveRecursively(false);
		MainMenuSection section = persistentData.GetMainMenuSectionToLoad();
		persistentData.SetMainMenuSectionToLoad(MainMenuSection.Title);
		switch (section)
		{
			case MainMenuSection.Levels:
				HideTitle();
				m_levelList.DisplayLevelList();
				break;
			case MainMenuSection.DifficultySelect:
				HideTitle();
				m_difficultySelectMenu.DisplayDifficultySelect();
				break;
			case MainMenuSection.AbilitySelect:
				HideTitle();
				m_abilitySelectMenu.DisplayAbilitySelect();
				break;
			case MainMenuSection.Objectives:
				HideTitle();
				m_objectivesMenu.DisplayObjectivesMenu();
				break;
			default:
				DisplayMainMenu();
				break;
		}
	}

	private void HideTitle()
	{
		m_titleScreen.SetActiveRecursively(false);
		m_optionsBox.gameObject.SetActiveRecursively(false);
	}

	public virtual void DisplayMainMenu()
	{
		m_activeSection = MainMenuSection.Title;
		m_titleScreen.SetActiveRecursively(true);
		m_bottomDecoration.active = true;
	}

	public virtual void DisplayLevelsMenu()
	{
		HideTitle();
		m_bottomDecoration.active = true;
		m_levelList.DisplayLevelList();
	}

	public virtual void PlayButton()
	{
		DisplayLevelsMenu();
	}

	public virtual void ObjectivesButton()
	{
		HideTitle();
		m_objectivesMenu.DisplayObjectivesMenu();
	}

	public virtual void StoreButton()
	{
		m_activeSection = MainMenuSection.Store;
		Application.LoadLevel(m_techShopSceneIndex);
	}

	public virtual void OptionsButton()
	{
		m_optionsBox.gameObject.SetActiveRecursively(!m_optionsBox.gameObject.activeSelf);
	}

	/// <summary>
	/// State 0 of a toggle is on; the tap has already moved the toggle to its new state.
	/// </summary>
	public virtual void MusicToggle()
	{
		m_audioManager.SetMusicEnabled(0 == m_optionsBox.m_musicToggleButton.StateNum);
	}

	public virtual void SoundToggle()
	{
		m_audioManager.SetSoundEnabled(0 == m_optionsBox.m_soundToggleButton.StateNum);
	}
}
