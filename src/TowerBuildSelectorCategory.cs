/*
 * Pairs tower types with their buttons. When a category's UIButton is pressed, it swaps the
 * category list for that category's enabled tower buttons and then calls the optional tutorial
 * callback.
 */
using UnityEngine;

[System.Serializable]
public class TowerButtonType {
	public TowerType	m_type;
	public GameObject	m_button;
}
	
[System.Serializable]
public class TowerBuildSelectorCategory : MonoBehaviour {
	public TowerBuildSelector m_towerSelector;
	public HUD 			m_hud;
	public bool			m_available;
	public TutorialCallback m_tutorialCallback;
	public TowerCategory m_category;
	public TowerButtonType[] m_towerButtonTypes;
	
	void Awake() {
		m_tutorialCallback = null;
	}
	
	/// <summary>
	/// Start runs after Awake and registers the click handler on the sibling UIButton.
	/// </summary>
	void Start() {
		((UIButton)GetComponent(typeof(UIButton))).AddValueChangedDelegate( this.CategoryClicked );
	}
	
	public void CategoryClicked( IUIObject obj ) {
		m_towerSelector.ShowHideCategoryButtons(false);
		
		foreach( TowerButtonType type in m_towerButtonTypes ) {
			if( m_towerSelector.m_towerStatus[(int)type.m_type] == true )
				type.m_button.SetActiveRecursively(true);
		}
		
		if( null != m_tutorialCallback )
			m_tutorialCallback();
	}
}
