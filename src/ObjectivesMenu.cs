/*
 * Builds and runs the scrollable objectives screen of the main menu. Start first measures the
 * camera's pixels per world unit, then adds one list item per objective through AddObjective,
 * which reads completion and progress from PersistentData and fills in the item's labels and
 * icons. The scroll buttons move the list by a tenth and refresh which arrows show.
 * DisplayObjectivesMenu activates the screen, and BackToMainMenu hides it and hands control back
 * to MainMenu.
 */
using UnityEngine;
using System;

[System.Serializable]
public class ObjectivesMenu : MonoBehaviour 
{
	public MainMenu m_mainMenu;
	public SpriteText m_label;
	public UIButton m_scrollUpButton;
	public UIButton m_scrollDownButton;
	public UIScrollList m_objectivesList;
	public UIButton m_backButton;
	public UIButton m_gameCenterButton;
	
	public GameObject m_objectiveListItemPrefab;
	
	/// <summary>
	/// Pixels per world unit for the main camera. It stays 1.0 until Start sets it, and at 1.0
	/// AddObjective leaves label widths unchanged.
	/// </summary>
	private float m_uiWorldToPixelScale = 1.0f;
	
	/// <summary>
	/// Creates an item from the prefab inside the list and configures it. The description's
	/// maxWidth is divided by the pixel scale: with a scale of 76.8, a maxWidth of 384 becomes 5. A
	/// percentage label appears only when checkProgress is true, the objective is incomplete and
	/// its stored progress is non-zero.
	/// </summary>
	public virtual void AddObjective(Objective objective, bool checkProgress)
	{
		ObjectiveListItem item = (ObjectiveListItem)((IUIObject)m_objectivesList.CreateItem(m_objectiveListItemPrefab)).gameObject.GetComponent(typeof(ObjectiveListItem));
		item.m_descriptionLabel.maxWidth = item.m_descriptionLabel.maxWidth / m_uiWorldToPixelScale;
		item.m_isComplete = PersistentData.GetInstance().GetObjectiveCompletion(objective.m_id);
		
		item.m_completeIcon.gameObject.active = item.m_isComplete;
		item.m_incompleteIcon.gameObject.active = !item.m_isComplete;
		item.m_titleLabel.Text = objective.m_title;
		item.m_descriptionLabel.Text = objective.m_description;
		
		item.m_progressLabelEnabled = checkProgress && !item.m_isComplete;
		if(item.m_progressLabelEnabled) {
			float progressValue = PersistentData.GetInstance().GetObjectiveProgress(objective.m_id);
			if(GameControl.FloatsEqual(0, progressValue))
				item.m_progressLabelEnabled = false;
			else {
				// Progress is treated as a fraction and floored, not rounded, so 0.375 gives
				// "37%".
				item.m_progressLabel.Text = Mathf.FloorToInt(100 * PersistentData.GetInstance().GetObjectiveProgress(objective.m_id)) + "%";
				item.m_progressLabel.gameObject.active = true;
				item.m_progressLabelEnabled = true;
			}
					
		}
		
		if(!item.m_progressLabelEnabled)
			item.m_progressLabel.gameObject.active = false;
			
		item.m_initialized = true;
	}
	
	public virtual void Start()
	{
		// An orthographic camera shows 2 * orthographicSize world units vertically, so a 768-pixel
		// screen with size 5 gives 76.8. This must run before the AddObjective calls that divide
		// by it.
		m_uiWorldToPixelScale = ((float)Screen.height) / (2.0f * Camera.main.orthographicSize);
		AddObjective(Objectives.GetObjective(ObjectiveId.UNTOUCHABLE), false);
			AddObjective(Objectives.GetObjective(ObjectiveId.CLOSE_CALL), false);
			AddObjective(Objectives.GetObjective(ObjectiveId.CAPABLE_COMMANDER), false);
			AddObjective(Objectives.GetObjective(ObjectiveId.STAR_PLAYER), false);
			AddObjective(Objectives.GetObjective(ObjectiveId.HALL_OF_FAMER), false);
			AddObjective(Objectives.GetObjective(ObjectiveId.SPARE_CHANGE), false);
			AddObjective(Objectives.GetObjective(ObjectiveId.MADE_OF_MONEY), false);
			AddObjective(Objectives.GetObjective(ObjectiveId.RAINMAKER), false);
			
			AddObjective(Objectives.GetObjective(ObjectiveId.COMMANDERS_DOZEN), false);
			AddObjective(Objectives.GetObjective(ObjectiveId.EIGHT_IS_ENOUGH), false);
			AddObjective(Objectives.GetObjective(ObjectiveId.FOUR_FOR_FOUR), false);
			
			AddObjective(Objectives.GetObjective(ObjectiveId.TO_THE_LIMIT), false);
			AddObjective(Objectives.GetObjective(ObjectiveId.KEEP_IT_SIMPLE), false);
			AddObjective(Objectives.GetObjective(ObjectiveId.NO_RESALE), false);
			AddObjective(Objectives.GetObjective(ObjectiveId.ROCKET_POWERED), false);
			AddObjective(Objectives.GetObjective(ObjectiveId.RAMPANT_REAPING), false);
			AddObjective(Objectives.GetObjective(ObjectiveId.FASTER_FORWARD), false);
			AddObjective(Objectives.GetObjective(ObjectiveId.THE_BASICS), false);
			AddObjective(Objectives.GetObjective(ObjectiveId.HOLD_PLEASE), false);
			AddObjective(Objectives.GetObjective(ObjectiveId.HOSPITALITY), false);
			AddObjective(Objectives.GetObjective(ObjectiveId.NOTHING_SPECIAL), false);
			AddObjective(Objectives.GetObjective(ObjectiveId.THE_ENDLESS_DAY), false);
			
			// Only the map-count and titan objectives pass true, so only they can show a
			// percentage.
			AddObjective(Objectives.GetObjective(ObjectiveId.THE_FIRST_DAY), true);
			AddObjective(Objectives.GetObjective(ObjectiveId.THE_SECOND_DAY), true);
			AddObjective(Objectives.GetObjective(ObjectiveId.THE_THIRD_DAY), true);
			AddObjective(Objectives.GetObjective(ObjectiveId.THE_FOURTH_DAY), true);
			AddObjective(Objectives.GetObjective(ObjectiveId.TACTICAL_NOVICE), true);
			AddObjective(Objectives.GetObjective(ObjectiveId.TACTICAL_ADEPT), true);
			AddObjective(Objectives.GetObjective(ObjectiveId.TACTICAL_MASTER), true);
			AddObjective(Objectives.GetObjective(ObjectiveId.TACTICAL_TITAN), true);
		
		m_objectivesList.RepositionItems();
		
	}
	
	public virtual void ScrollDownButton()
	{
		// Steps by a tenth of the full range and clamps to 0..1, so from 0.95 the list moves to
		// 1.0, not 1.05.
		m_objectivesList.ScrollListTo(Mathf.Clamp01(m_objectivesList.ScrollPosition + 0.1f));
		UpdateScrollArrows();	
	}
	
	public virtual void ScrollUpButton()
	{
		m_objectivesList.ScrollListTo(Mathf.Clamp01(m_objectivesList.ScrollPosition - 0.1f));
		UpdateScrollArrows();
	}
	
	public virtual void GameCenterButton()
	{
		ScoreManager.ShowAchievements();	
	}
	
	public virtual void UpdateScrollArrows()
	{
		// The tests are written as negations, so a NaN position also takes this first branch.
		// Below 0.01 only the down arrow shows, above 0.99 only the up arrow shows, and otherwise
		// both show.
		if(!(m_objectivesList.ScrollPosition >= .01f)) {
			m_scrollUpButton.gameObject.active = false;
			m_scrollDownButton.gameObject.active = true;	
		}
		else if(!(m_objectivesList.ScrollPosition <= .99f)) {
			m_scrollUpButton.gameObject.active = true;
			m_scrollDownButton.gameObject.active = false;
		}
		else {
			m_scrollUpButton.gameObject.active = true;
			m_scrollDownButton.gameObject.active = true;
		}
	}
	
	public virtual void DisplayObjectivesMenu()
	{
		m_mainMenu.m_activeSection = MainMenuSection.Objectives;
		gameObject.active = true;
		m_label.gameObject.active = true;
		m_backButton.gameObject.SetActiveRecursively(true);
		m_objectivesList.gameObject.active = true;
		
		// The achievements button, which calls GameCenterButton, appears only when ScoreManager
		// reports that scoring is available.
		m_gameCenterButton.gameObject.active = ScoreManager.IsScoringAvailable();
		
		m_mainMenu.m_bottomDecoration.gameObject.active = false;
		UpdateScrollArrows();
	}
	
	public virtual void BackToMainMenu()
	{
		gameObject.SetActiveRecursively(false);
		m_mainMenu.DisplayMainMenu();
	}
}
