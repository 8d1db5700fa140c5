/*
 * Manages the tower build menu: the category buttons, the back and background buttons, the info
 * dialog and per-type availability flags. Category and build buttons read these flags before
 * showing tower buttons.
 */
using UnityEngine;

[System.Serializable]
public class TowerBuildSelector : MonoBehaviour {
	public bool					m_categoriesVisible = false;
	public TowerBuildSelectorCategory[] m_towerCategories;
	public TowerInfoDialog 		m_towerInfoDialog;
	public UIButton				m_backgroundButton;
	public UIButton				m_backButton;
	public bool[]				m_towerStatus;
	
	public TowerBuildSelector() {
		// Holds one flag per TowerType, indexed by its int value from 0 to 8. All flags start
		// false, so no tower button shows until SetTowerAvailable enables it.
		m_towerStatus = new bool[9];
	}
	
	public void ShowHideCategoryButtons( bool show ) {
		m_categoriesVisible = show;
		
		foreach( TowerBuildSelectorCategory category in m_towerCategories ) {
			if( category.m_available == true )
				category.gameObject.active = show;
		}
	}
	
	public void ShowHide( bool show ) {
		if( show == false ) {
			gameObject.SetActiveRecursively(false);
			m_categoriesVisible = false;
		} else {
			// Activates only this object, not its hierarchy, so tower buttons stay hidden while
			// the categories and the back and background buttons reappear.
			gameObject.active = true;
			ShowHideCategoryButtons( true );
			m_backButton.gameObject.active = true;
			m_backgroundButton.gameObject.active = true;
		}
	}
	
	public void BackButton() {
		if( m_categoriesVisible == true )
			((BackgroundButton)m_backgroundButton.GetComponent(typeof(BackgroundButton))).ClearMenus();
		else {
			ShowHide( false );
			ShowHide( true );
		}
	}
	
	public void SetTowerAvailable(TowerType type, bool available) {
		m_towerStatus[(int)type] = available;
	}
	
	public void SetTowerCategoryAvailable(TowerCategory category, bool available) {
		m_towerCategories[(int)category].m_available = available;
	}
}
